/// <summary>
/// One row of GuildGuardianData.
/// </summary>
public class GuildGuardianElement
{
	public int mob_no;
	public int items;
	public string name;
	public int id;
}
