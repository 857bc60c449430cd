/// <summary>
/// One row of MyRoomShopItemData.
/// </summary>
public class MyRoomShopItemElement
{
	public int item_id;
	public int purchase_price;
	public int item_element;
	public string jpName;
}
