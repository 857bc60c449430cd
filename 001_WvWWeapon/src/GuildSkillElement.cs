/// <summary>
/// One row of GuildSkillData.
/// </summary>
public class GuildSkillElement
{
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
