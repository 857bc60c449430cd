/// <summary>
/// An application to an official PvP team.
/// </summary>
public struct OfficialPvpAppData
{
	public int char_no;
}
