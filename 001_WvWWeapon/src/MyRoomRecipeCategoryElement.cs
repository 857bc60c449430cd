/// <summary>
/// One row of MyRoomRecipeCategoryData.
/// </summary>
public class MyRoomRecipeCategoryElement
{
	/// <summary>
	/// Room recipe categories.
	/// </summary>
	public enum CATEGORY
	{
		MATERIAL = 0,
		CURRENCY,
	}

	public int id;
	public string name;
}
