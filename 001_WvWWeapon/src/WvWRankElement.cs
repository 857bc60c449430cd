/// <summary>
/// One row of WvWRankData.
/// </summary>
public class WvWRankElement
{
	public int RankId;
	public string Name;
}
