/// <summary>
/// A menu entry of a WvW object.
/// </summary>
public struct WvWObjectMenuInfo
{
	public WvWForceInfo[] force_infoS;
	public System.DateTime occupy_start_time;
	public bool is_dead;
	public int mhp;
	public int hp;
	public int add_mhp;
	public int add_def;
	public int add_mdef;
	/// <summary>
	/// Summon crystal stock is kept as one separate counter per level, lv1 to lv3, not as an array.
	/// </summary>
	public int lv1_summon_crystal_stock;
	public int lv2_summon_crystal_stock;
	public int lv3_summon_crystal_stock;
	public System.DateTime charge_time;
	public int add_defmdef_lv;
	/// <summary>
	/// Defence boost stock follows the same one-counter-per-level layout.
	/// </summary>
	public int lv1_add_defmdef_stock;
	public int lv2_add_defmdef_stock;
	public int lv3_add_defmdef_stock;
}
