/// <summary>
/// One row of GuildGuardianInfoListData.
/// </summary>
public class GuildGuardianInfoListElement
{
	public int id;
	public int atk;
	public int matk;
	public int hp;
	public int def;
	public int mdef;
	public int cri;
	public int cost_gp;
	public float scale;
	public float y_correction;
}
