/// <summary>
/// One row of GuildRoomFarmLevelUpData.
/// </summary>
public class GuildRoomFarmLevelUpElement
{
	public int id;
	public int level;
	public int exp;
}
