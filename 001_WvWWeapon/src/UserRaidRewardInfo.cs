/// <summary>
/// A reward of a user raid.
/// </summary>
public struct UserRaidRewardInfo
{
	public int add_exp;
	public int add_jexp;
	public int add_money;
	public int reward_rank;
	public UserRaidItemInfo[] item_infoS;
}
