/// <summary>
/// A party row of the technical battle ranking.
/// </summary>
public struct TechnicalBattleRankingMulti
{
	public struct Info
	{
		public int character_no;
		public int job_no;
		public int level;
		public string name;
	}

	public int score;
	public Info[] memberS;
}
