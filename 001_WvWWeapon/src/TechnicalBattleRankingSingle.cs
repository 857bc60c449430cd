/// <summary>
/// A single-player row of the technical battle ranking.
/// </summary>
public struct TechnicalBattleRankingSingle
{
	public int score;
	public int character_no;
	public int job_no;
	public int level;
	public string name;
}
