/// <summary>
/// The guardian the guild has just hired.
/// </summary>
public struct GuardianGetData
{
	public long uid;
	public int mob_no;
}
