/// <summary>
/// One row of GuildRoomSeedLotteryData.
/// </summary>
public class GuildRoomSeedLotteryElement
{
	public int id;
}
