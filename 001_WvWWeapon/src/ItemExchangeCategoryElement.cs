/// <summary>
/// One row of ItemExchangeCategoryData.
/// </summary>
public class ItemExchangeCategoryElement
{
	public int id;
	public string ui_title_name;
	public string category_name;
	/// <summary>The exchange shop (NPC shop number) the category belongs to.</summary>
	public int shop_no;
}
