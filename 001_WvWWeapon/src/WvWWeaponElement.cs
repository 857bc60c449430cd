/// <summary>
/// One row of WvWWeaponData.
/// </summary>
public class WvWWeaponElement
{
	public int id;
	public float minCameraDistance;
	public float maxCameraDistance;
	public float defaultCameraDistance;
	public float minCameraHegiht;
	public float maxCameraHegiht;
	public float rotateXSpeed;
	public float rotateXLowerLimit;
	public float rotateXUpperLimit;
	public float rotateYSpeed;
	public float rotateYLowerLimit;
	public float rotateYUpperLimit;
	public int boardingEmotionID;
	public int weaponSkillTableId;
}
