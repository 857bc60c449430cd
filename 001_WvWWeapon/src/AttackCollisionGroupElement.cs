/// <summary>
/// One row of AttackCollisionGroupData: where one hit area of a hit group starts, how it turns and
/// how it moves. A group is every row with the same group_no.
/// </summary>
public class AttackCollisionGroupElement
{
	public int group_no;
	public int hit_area_no;
	public int base_position;
	public bool IsSpecifiedDirectionByUser;
	public int direction_type;
	public int position_type;
	public float position_z;
	public float position_x;
	public float position_y;
	public float angle_x;
	public float angle_y;
	public float angle_z;
	public float move_speed;
	public int move_type;
	/// <summary>The bone followed by move type 5.</summary>
	public string move_type_opt;

	/// <summary>The start offset from the base position, in the owner's local space.</summary>
	public UnityEngine.Vector3 getPosition()
	{
		return new UnityEngine.Vector3(position_x, position_y, position_z);
	}

	/// <summary>The start rotation added to the owner's, in Euler angles.</summary>
	public UnityEngine.Vector3 getAngle()
	{
		return new UnityEngine.Vector3(angle_x, angle_y, angle_z);
	}
}
