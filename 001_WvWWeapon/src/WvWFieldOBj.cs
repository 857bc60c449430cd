/// <summary>
/// An object on a WvW field.
/// </summary>
public struct WvWFieldOBj
{
	public int id;
	public int damege;
	public int field_no;
	public int mhp;
}
