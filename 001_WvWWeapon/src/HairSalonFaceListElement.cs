/// <summary>
/// One row of HairSalonFaceListData.
/// </summary>
public class HairSalonFaceListElement
{
	public int id;
}
