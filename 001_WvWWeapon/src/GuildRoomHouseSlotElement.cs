/// <summary>
/// One row of GuildRoomHouseSlotData.
/// </summary>
public class GuildRoomHouseSlotElement
{
	public int id;
	/// <summary>Guild points that open the slot.</summary>
	public int guild_point;
}
