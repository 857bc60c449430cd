/// <summary>
/// One row of GuildRankUpData: the wording shown when a guild reaches guild_lv and the guild skills
/// it unlocks there.
/// </summary>
public class GuildRankUpElement
{
	public int id;
	public int guild_lv;
	public string wording;
	public int[] skill_nos;
}
