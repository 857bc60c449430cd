/// <summary>
/// A guild guardian facility and the experience delivered to it.
/// </summary>
public struct FacilityData
{
	public int facility_no;
	public long exp;
}
