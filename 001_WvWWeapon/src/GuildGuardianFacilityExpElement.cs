/// <summary>
/// One row of GuildGuardianFacilityExpData: the experience one piece of a material gives a
/// facility of one type.
/// </summary>
public class GuildGuardianFacilityExpElement
{
	public int item_no;
	public int type;
	public int exp;

	/// <summary>The experience one piece gives a facility of the given type; 0 for another type.</summary>
	public int GetExp(int facility_type)
	{
		return facility_type == type ? exp : 0;
	}
}
