/// <summary>
/// A move made while a motion plays: when it starts, how long and how fast, and its direction.
/// </summary>
public class MotionMoveElement
{
	public string mot_anim_name;
	public float move_start_time;
	public float move_move_time;
	public float move_speed;
	public float move_horizontal_angle;
	public float move_vertical_angle;
}
