/// <summary>
/// One row of GuildRankUpData.
/// </summary>
public class GuildRankUpElement
{
	public int id;
}
