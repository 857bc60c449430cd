using UnityEngine;

/// <summary>
/// One row of SwitchActionData: a switch area on a map and the action it fires.
/// </summary>
public class SwitchActionElement
{
	public int id;
	/// <summary>0 none, 1 cleared when switch clear_value fires, 2 cleared after clear_value seconds.</summary>
	public int clear_condition;
	/// <summary>Where the action happens; null for its default place.</summary>
	public Vector3? action_position;
	/// <summary>What the action uses: the text, effect, NPC number, sound or BGM name.</summary>
	public string action_value;
	public int clear_value;
	/// <summary>Y angle of the action; null to keep the default.</summary>
	public float? angle;
	public int action_type;
	public bool loop;
	public int switch_condition;
	public int map_no;
	/// <summary>Opposite corners of the switch area.</summary>
	public Vector3 area_left_bottom;
	public Vector3 area_right_top;

	public void GetSwitchArea(out Vector3 left_bottom, out Vector3 right_top)
	{
		left_bottom = area_left_bottom;
		right_top = area_right_top;
	}
}
