/// <summary>
/// One row of AchievementData.
/// </summary>
public class AchievementElement
{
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
	public int rewardItems;
}
