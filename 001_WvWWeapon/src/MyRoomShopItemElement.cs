/// <summary>
/// One row of MyRoomShopItemData.
/// </summary>
public class MyRoomShopItemElement
{
	public int id;
	public int category;
	public int item_id;
	public int purchase_price;

	/// <summary>
	/// The item sold.
	/// </summary>
	public ItemElement item_element
	{
		get { return GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id); }
	}
}
