/// <summary>
/// One row of HairSalonSkinColorListData.
/// </summary>
public class HairSalonSkinColorListElement
{
	public int id;
}
