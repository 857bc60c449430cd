/// <summary>
/// A cleared mission.
/// </summary>
public struct MissionClearInfo
{
	public int mission_no;
	public int best_clear_time_ms;
}
