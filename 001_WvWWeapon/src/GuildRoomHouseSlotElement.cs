/// <summary>
/// One row of GuildRoomHouseSlotData.
/// </summary>
public class GuildRoomHouseSlotElement
{
	public int id;
}
