/// <summary>
/// An application to join the alliance, from the guild named, and its answer (1 accepted,
/// -1 refused, 0 none yet).
/// </summary>
public struct AllianceApp
{
	public int guild_no;
	public string guild_name;
	public int res;
}
