/// <summary>
/// One row of ItemExchangeLineupData.
/// </summary>
public class ItemExchangeLineupElement
{
	public int item_id;
	public int cost_item_count;
	public int id;
	public int cost_item_id;
	/// <summary>The ItemExchangeCategoryData row the item is listed under.</summary>
	public int category_id;
}
