/// <summary>
/// One row of GuildRoomFacilityLevelUpData.
/// </summary>
public class GuildRoomFacilityLevelUpElement
{
	public int id;
	public int section_count;
}
