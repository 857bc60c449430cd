/// <summary>
/// Accepts items whose monster_type is greater than zero.
/// </summary>
public class ItemFindRuleMonsterType : ItemFindRule
{
	public ItemFindRuleMonsterType()
	{
	}

	public bool IsOK( FullItemInfo item )
	{
		return item.monster_type > 0;
	}
}
