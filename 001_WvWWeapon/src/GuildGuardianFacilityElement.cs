/// <summary>
/// One row of GuildGuardianFacilityData.
/// </summary>
public class GuildGuardianFacilityElement
{
	public int no;
	/// <summary>
	/// Facility type; GuildGuardianFacilityData groups rows by it, and GuildGuardianFacilityExpData
	/// matches materials to it.
	/// </summary>
	public int type;
	public int exp_long;
	public int value;
	public string name;
	public string text;
	public int check_skill_lv;
	public int facility_no;
	public int rank;
	public int check_skill_type;
}
