/// <summary>
/// One row of GuildRoomHouseLevelUpData.
/// </summary>
public class GuildRoomHouseLevelUpElement
{
	public int id;
	public int level;
	/// <summary>Most guild points one piece may use at this level.</summary>
	public int use_gp_max;
	public int exp;
	public int floor_obj_max;
	public int stone_max;
	public int wood_max;
}
