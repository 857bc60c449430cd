/// <summary>
/// A guild row of the technical battle ranking.
/// </summary>
public struct TechnicalBattleRankingGuild
{
	public int score;
	public int guild_no;
	public string guild_name;
}
