/// <summary>
/// One row of GuildGuardianFacilityExpData.
/// </summary>
public class GuildGuardianFacilityExpElement
{
	public int item_no;
}
