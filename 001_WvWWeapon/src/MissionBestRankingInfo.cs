/// <summary>
/// A best-time row of a mission ranking.
/// </summary>
public struct MissionBestRankingInfo
{
	public int mission_no;
	public int best_clear_time_ms;
}
