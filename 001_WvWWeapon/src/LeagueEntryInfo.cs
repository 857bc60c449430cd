/// <summary>
/// An entry of the league list.
/// </summary>
public struct LeagueEntryInfo
{
	public int entry_rule;
	public int rank;
	public int cur_join_num;
	public int max_join_num;
}
