/// <summary>
/// A character waiting in a guild league entry.
/// </summary>
public struct LeagueGvEntryReadyChrInfo
{
	public int character_no;
	public string name;
	public int level;
	public int job_no;
}
