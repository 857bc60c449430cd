/// <summary>
/// The result of a technical battle.
/// </summary>
public struct TechnicalBattleResult
{
	public struct RewardItem
	{
		public int id;
		public int cnt;
	}

	public int kill_count;
	public long past_time_ms;
	public int best_score;
	public int reward_exp;
	public int reward_jexp;
	public int reward_money;
	public RewardItem[] reward_itemS;
	public QuestCampaignReward addCampaignReward;
}
