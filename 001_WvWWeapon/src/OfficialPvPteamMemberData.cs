/// <summary>
/// A member of an official PvP team.
/// </summary>
public struct OfficialPvPteamMemberData
{
	public int char_no;
	public string charName;
	public int level;
	public int featureNo;
}
