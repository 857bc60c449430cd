/// <summary>
/// One row of WvWObjectData.
/// </summary>
public class WvWObjectElement
{
	public int id;
	public int pos;
	public int addAttr;
	public bool isInstallationWeapon;
	public int mobNos;
	public float rot;
	public bool passFlg;
}
