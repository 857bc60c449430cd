/// <summary>
/// An application to join the alliance, from the guild named.
/// </summary>
public struct AllianceApp
{
	public int guild_no;
	public string guild_name;
}
