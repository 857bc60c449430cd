/// <summary>
/// One row of GuildRankUpData: the wording shown when a guild is raised from guild_lv (the level-up
/// result looks it up by the level before the raise) and the guild skills that the raise unlocks.
/// </summary>
public class GuildRankUpElement
{
	public int id;
	public int guild_lv;
	public string wording;
	public int[] skill_nos;
}
