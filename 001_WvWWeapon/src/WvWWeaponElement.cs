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
	/// <summary>Monster of the built weapon for the RED, BLUE and gamma teams, in that order.</summary>
	public int[] mob_nos = new int[0];

	/// <summary>The weapon's monster for the team (a GameConstants.TeamType); 0 for a team with none.</summary>
	public int GetMobNo(int team)
	{
		int index = team - (int)GameConstants.TeamType.RED;
		return (index >= 0 && index < mob_nos.Length) ? mob_nos[index] : 0;
	}
}
