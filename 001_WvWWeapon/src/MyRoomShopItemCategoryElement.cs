using System;

/// <summary>
/// One row of MyRoomShopItemCategoryData.
/// </summary>
public class MyRoomShopItemCategoryElement
{
	public int id;
	public string name;
	/// <summary>Housing level the category opens at.</summary>
	public int level;
	public DateTime? start_date;
	public DateTime? end_date;
}
