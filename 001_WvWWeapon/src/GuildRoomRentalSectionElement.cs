/// <summary>
/// One row of GuildRoomRentalSectionData.
/// </summary>
public class GuildRoomRentalSectionElement
{
	public int id;
	/// <summary>Guild points that open the section.</summary>
	public int guild_point;
}
