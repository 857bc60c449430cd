/// <summary>
/// One row of AttackCollisionGroupData.
/// </summary>
public class AttackCollisionGroupElement
{
	public int hit_area_no;
	public int base_position;
	public bool IsSpecifiedDirectionByUser;
	public int direction_type;
	public int position_type;
	public float position_z;
	public float position_x;
	public float position_y;
	public float move_speed;
	public int move_type;
	public int move_type_opt;
}
