/// <summary>
/// One row of AchievementData.
/// </summary>
public class AchievementElement
{
	/// <summary>
	/// An item given for the achievement, and how many.
	/// </summary>
	public struct RewardItemInfo
	{
		public int item_no;
		public int item_num;
	}

	/// <summary>
	/// A reward other than money, exp, coins, tickets and items.
	/// </summary>
	public enum EtcRewardType
	{
		eNone = 0,
		eTimeLimitedResource = 1,
	}

	public int achive_no;
	public string categoryName;
	/// <summary>The goal values; value[0] is the count to reach.</summary>
	public int[] value = new int[0];
	/// <summary>0 shown, 1 hidden once its reward is taken, 2 never shown.</summary>
	public byte hide;
	public string google_achieve_id;
	public string name;
	public string description;
	public int achieveComplete;
	/// <summary>The buff granted on clear, "KEY amount hours" (KEY: TITLE, EBUF1, ECRE1), or empty.</summary>
	public string buff = string.Empty;
	public bool isPermitLocale;
	public int kind;
	public RewardItemInfo[] rewardItems = new RewardItemInfo[0];
	public int reward_money;
	public int reward_exp;
	public int reward_jexp;
	public int reward_shop_coin;
	public int reward_gacha_ticket;
	public EtcRewardType etcRewardType;
	public int etcRewardId;
	public int etcRewardCount;
	public System.DateTime startDate = System.DateTime.MinValue;
	public System.DateTime endDate = System.DateTime.MaxValue;

	/// <summary>
	/// Whether the achievement is offered at that time: from its start up to, not including, its
	/// end.
	/// </summary>
	public bool isDuringPeriod(System.DateTime now)
	{
		return startDate <= now && now < endDate;
	}
}
