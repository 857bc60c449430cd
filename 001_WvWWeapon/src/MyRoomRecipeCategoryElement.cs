/// <summary>
/// One row of MyRoomRecipeCategoryData.
/// </summary>
public class MyRoomRecipeCategoryElement
{
	public int id;
	public string name;
}
