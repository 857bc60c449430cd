/// <summary>
/// A party row of a mission's total ranking.
/// </summary>
public struct MissionTotalRankingParty
{
	public struct Info
	{
		public int job_no;
		public int level;
		public int character_no;
		public string name;
	}

	public int clear_time_ms;
	public Info[] memberS;
}
