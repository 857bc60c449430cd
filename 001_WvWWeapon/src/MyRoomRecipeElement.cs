/// <summary>
/// One row of MyRoomRecipeData.
/// </summary>
public class MyRoomRecipeElement
{
	public int id;
	public string create_item_name;
	public int material_items;
	public int material_item_count;
}
