/// <summary>
/// One row of the total-point ranking event.
/// </summary>
public struct TotalPointRankingEventRanking
{
	public int accountNo;
	public int characterNo;
	public string characterName;
	public int rankingPoint;
	public int rankingRank;
}
