using System;

/// <summary>
/// One room recipe: what it makes and the materials it takes.
/// </summary>
public class MyRoomRecipeElement
{
	/// <summary>
	/// A material item and how many.
	/// </summary>
	public class MaterialInfo
	{
		public int item_id;
		public int item_amount;

		public MaterialInfo(int item_id, int item_amount)
		{
			this.item_id = item_id;
			this.item_amount = item_amount;
		}
	}

	public int id;
	public string create_item_name;
	/// <summary>MyRoomRecipeCategoryData id.</summary>
	public int category;
	/// <summary>The furniture item made.</summary>
	public int create_item;
	public TimeSpan create_time;
	public int cost;
	/// <summary>Housing level the recipe opens at.</summary>
	public int level;
	public MaterialInfo[] material_items = new MaterialInfo[0];
	public int material_item_count;
}
