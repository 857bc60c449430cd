/// <summary>
/// A single-player row of a mission's total ranking.
/// </summary>
public struct MissionTotalRankingSingle
{
	public int clear_time_ms;
	public int job_no;
	public int level;
	public int character_no;
	public string name;
}
