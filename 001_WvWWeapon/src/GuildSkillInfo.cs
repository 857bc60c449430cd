/// <summary>
/// A learned guild skill.
/// </summary>
public struct GuildSkillInfo
{
	public int skill_no;
	public System.DateTime enable_time;
}
