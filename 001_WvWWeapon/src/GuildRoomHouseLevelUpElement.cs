/// <summary>
/// One row of GuildRoomHouseLevelUpData.
/// </summary>
public class GuildRoomHouseLevelUpElement
{
	public int id;
	public int level;
	public bool use_gp_max;
	public int exp;
	public int floor_obj_max;
}
