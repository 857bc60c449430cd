/// <summary>
/// One row of GuildRoomRentalSectionData.
/// </summary>
public class GuildRoomRentalSectionElement
{
	public int id;
}
