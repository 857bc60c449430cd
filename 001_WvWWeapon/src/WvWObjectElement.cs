/// <summary>
/// One row of WvWObjectData.
/// </summary>
public class WvWObjectElement
{
	public int id;
	public int pos;
	public int addAttr;
	public bool isInstallationWeapon;
	/// <summary>Monster of the object by side, indexed by WvWForceType (neutral, invaded).</summary>
	public int[] mobNos;
	public float rot;
	public bool passFlg;
	/// <summary>Field the object stands on, and whether it is the field's obelisk.</summary>
	public int fieldNo;
	public bool isObelisk;
}
