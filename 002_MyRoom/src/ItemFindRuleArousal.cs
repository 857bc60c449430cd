/// <summary>
/// Accepts an item only when its arousal_count is present and positive.
/// </summary>
public class ItemFindRuleArousal : ItemFindRule
{
	public ItemFindRuleArousal()
	{
	}

	public bool IsOK( FullItemInfo item )
	{
		return item.arousal_count != null && item.arousal_count.Value > 0;
	}
}
