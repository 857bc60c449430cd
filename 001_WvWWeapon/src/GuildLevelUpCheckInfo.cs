/// <summary>
/// A condition for the next guild level and how far the guild is.
/// </summary>
public struct GuildLevelUpCheckInfo
{
	public GuildLevelUpCondType condType;
	public int member_cnt;
	public int[] skillarray;
	public int skill_learn_cnt;
	public string wordingTitle;
}
