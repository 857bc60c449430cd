/// <summary>
/// One row of WvWWeaponData.
/// </summary>
public class WvWWeaponElement
{
	public int id;
	public float minCameraDistance;
	public float maxCameraDistance;
	public float defaultCameraDistance;
}
