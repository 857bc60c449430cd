/// <summary>
/// A guild's details as the guild info reply sends them.
/// </summary>
public struct GuildInfo
{
	public bool enable;
	public int guild_no;
	public string name;
	public short lv;
	public int exp;
	public int leader_no;
	public string message;
	public int garage_lv;
	public int extend_member_lv;
	public int ability_power_lv;
	public int ability_guard_lv;
	public int ability_dex_lv;
	public int ability_int_lv;
	public int ability_men_lv;
	public int ability_mhp_lv;
	public int ability_msp_lv;
	public int ability_facility_lv;
	public int ability_gardian_lv;
	public long deliveryPoint;
	public long guild_inspection;
	public long create_date;
}
