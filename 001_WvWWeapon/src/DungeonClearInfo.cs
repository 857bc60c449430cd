/// <summary>
/// A cleared dungeon mission and its best time.
/// </summary>
public struct DungeonClearInfo
{
	public int mission_no;
	public int best_clear_time_ms;
}
