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

	public int achive_no;
	public string categoryName;
	public int value;
	public bool hide;
	public int google_achieve_id;
	public string name;
	public int achieveComplete;
	public int buff;
	public bool isPermitLocale;
	public int kind;
	public RewardItemInfo[] rewardItems = new RewardItemInfo[0];
}
