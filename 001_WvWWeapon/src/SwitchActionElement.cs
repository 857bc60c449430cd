/// <summary>
/// One row of SwitchActionData.
/// </summary>
public class SwitchActionElement
{
	public int id;
	public int clear_condition;
	public int action_position;
	public int action_value;
	public int clear_value;
	public float angle;
	public int action_type;
	public bool loop;
	public int switch_condition;
	public int map_no;
}
