/// <summary>
/// One row of CollectBookItemData.
/// </summary>
public class CollectBookItemElement
{
	public int itemUniqueNo;
	public string cat1_name;
	public string cat2_name;
	public int itemNo;
}
