/// <summary>
/// One row of GuildRoomFacilityData.
/// </summary>
public class GuildRoomFacilityElement
{
	public int id;
	public string name;
	public bool is_permanent_open;
	/// <summary>GuildRoomFarmLevelUpData table giving the facility's level from its experience.</summary>
	public int level_up_table;
	public string description;
	public int type;
	public int cost;
	public int min_rental_day;
	public int max_rental_day;
	/// <summary>GuildRoomFacilityLevelUpData tables giving the extra sections of each farm kind.</summary>
	public int section_id_field;
	public int section_id_fish;
	public int section_id_tree;
	public int section_id_mine;

	/// <summary>
	/// The level reached with exp (null below the first level).
	/// </summary>
	public GuildRoomFarmLevelUpElement GetLevelUpTableInExp(int exp)
	{
		return GlobalResources.GLOBAL_RESOURCES.guildRoomFarmLevelUpData.FindInExp(level_up_table, exp);
	}

	/// <summary>
	/// The row of a level (null past the last).
	/// </summary>
	public GuildRoomFarmLevelUpElement GetLevelUpTableInLevel(int level)
	{
		return GlobalResources.GLOBAL_RESOURCES.guildRoomFarmLevelUpData.FindInLevel(level_up_table, level);
	}
}
