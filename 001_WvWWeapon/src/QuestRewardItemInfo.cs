/// <summary>
/// One reward item of a quest: the item, how many, and the chance in percent that it is given.
/// </summary>
public struct QuestRewardItemInfo
{
	public int id;
	public int num;
	public float rate;
}
