/// <summary>
/// One row of GuildSkillData.
/// </summary>
public class GuildSkillElement
{
	/// <summary>
	/// The skill_type codes: a passive skill works all the time, an active one for a while once used.
	/// </summary>
	public enum SkillType
	{
		PASSIVE = 0,
		ACTIVE = 1,
	}

	/// <summary>
	/// The effect_kind codes whose level the guild info carries, in the order the guild info
	/// packet reads them; other kinds are learned skills looked up in the learned list.
	/// </summary>
	public enum SkillKind
	{
		GARAGE = 1,
		EXTEND = 2,
		POWER = 3,
		GUARD = 4,
		DEX = 5,
		INT = 6,
		MEN = 7,
		MHP = 8,
		MSP = 9,
		FACILITY = 10,
		GARDIAN = 11,
	}

	public int skill_no;
	public string skill_name;
	public int effect_kind;
	public int use_cost_point;
	public int skill_type;
	public int effect_value;
	public string icon_path;
	public int cost_point;
	public int available_loguin_num;
	public string skill_description;
	public int learn_guild_lv;
	public int effect_level;
}
