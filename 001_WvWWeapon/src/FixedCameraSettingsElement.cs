/// <summary>
/// One row of FixedCameraSettingsData.
/// </summary>
public class FixedCameraSettingsElement
{
	public int id;
	/// <summary>
	/// This is the key that the lookups in FixedCameraSettingsData match on; the first matching row
	/// wins.
	/// </summary>
	public int field_no;
	public float distance;
	public float rotate_x_min;
	public float rotate_x_max;
	public float distance_min;
	public float distance_max;
	public float rotate_x;
	public float run_speed;
}
