/// <summary>
/// A best-score row of the technical battle.
/// </summary>
public struct TechnicalBattleBestRankingInfo
{
	public int id;
	public int min_score;
	public int max_score;
}
