/// <summary>
/// One row of HairSalonColorListData.
/// </summary>
public class HairSalonColorListElement
{
	public int id;
}
