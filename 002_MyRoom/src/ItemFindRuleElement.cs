/// <summary>
/// Accepts items whose element_item_no modulo 10 is positive: 31 passes, 30 fails.
/// </summary>
public class ItemFindRuleElement : ItemFindRule
{
	public ItemFindRuleElement()
	{
	}

	public bool IsOK( FullItemInfo item )
	{
		return item.element_item_no % 10 > 0;
	}
}
