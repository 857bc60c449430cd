/// <summary>
/// One row of GuildRoomFacilityLevelUpData.
/// </summary>
public class GuildRoomFacilityLevelUpElement
{
	public int id;
	public int exp;
	public int section_count;
}
