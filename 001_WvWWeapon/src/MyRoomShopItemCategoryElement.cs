/// <summary>
/// One row of MyRoomShopItemCategoryData.
/// </summary>
public class MyRoomShopItemCategoryElement
{
	public int id;
}
