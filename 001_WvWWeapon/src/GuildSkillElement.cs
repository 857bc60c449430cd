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

	public int skill_no;
	public string skill_name;
	public int effect_kind;
	public bool use_cost_point;
	public int skill_type;
	public int effect_value;
	public string icon_path;
	public int cost_point;
	public int available_loguin_num;
	public string skill_description;
	public int learn_guild_lv;
	public int effect_level;
}
