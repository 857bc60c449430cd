/// <summary>
/// A guild row of a mission's total ranking.
/// </summary>
public struct MissionTotalRankingGuild
{
	public int clear_time_ms;
	public int guild_no;
	public string name;
}
