/// <summary>
/// The item a world quest gives to a rank, and how many.
/// </summary>
public class WorldQuestRankingRewardInfo
{
	public int rank;
	public int itemID;
	public int num;
}
