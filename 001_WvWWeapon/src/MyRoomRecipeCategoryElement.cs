using System;

/// <summary>
/// One row of MyRoomRecipeCategoryData.
/// </summary>
public class MyRoomRecipeCategoryElement
{
	public int id;
	public string name;
	public CATEGORY category;
	/// <summary>Housing level the category opens at.</summary>
	public int level;
	/// <summary>An item the player must hold to see the category (0: none).</summary>
	public int key_item_id;
	public DateTime? start_date;
	public DateTime? end_date;
	/// <summary>
	/// Room recipe categories.
	/// </summary>
	public enum CATEGORY
	{
		MATERIAL = 0,
		CURRENCY,
	}
}
