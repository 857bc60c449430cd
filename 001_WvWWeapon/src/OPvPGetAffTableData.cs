/// <summary>
/// The team's standing in the official tournament: entries left and whether it has played its
/// first final (0 when not yet).
/// </summary>
public struct OPvPGetAffTableData
{
	public int possTimes;
	public int final_flg;
}
