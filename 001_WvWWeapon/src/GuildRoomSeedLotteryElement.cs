/// <summary>
/// One row of GuildRoomSeedLotteryData.
/// </summary>
public class GuildRoomSeedLotteryElement
{
	public int id;
	/// <summary>Minutes to the earliest catch.</summary>
	public int shortest_time;
	/// <summary>Minutes to the latest catch.</summary>
	public int longest_time;
}
