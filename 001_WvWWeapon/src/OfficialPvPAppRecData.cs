/// <summary>
/// The answer to the character's team application: who answered and how (0 none yet, 1 taken,
/// -1 or 2 refused).
/// </summary>
public struct OfficialPvPAppRecData
{
	public string charName;
	public int rec;
}
