/// <summary>
/// One row of WvWRankData.
/// </summary>
public class WvWRankElement
{
	public int RankId;
	public string Name;
	/// <summary>What getting the rank takes: the rank held before it, kills, cores and obelisks destroyed, minutes played and crystals paid.</summary>
	public int RankCondition;
	public int DefeatPlayerCount;
	public int DestroyCoreCount;
	public int DestroyObeliskCount;
	public int PlayTime;
	public int CostCrystal;
}
