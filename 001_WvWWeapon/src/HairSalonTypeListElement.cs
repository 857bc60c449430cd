/// <summary>
/// One row of HairSalonTypeListData.
/// </summary>
public class HairSalonTypeListElement
{
	public int id;
}
