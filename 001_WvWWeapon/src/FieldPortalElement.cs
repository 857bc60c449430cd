/// <summary>
/// One row of FieldPortalData.
/// </summary>
public class FieldPortalElement
{
	/// <summary>
	/// Declared in the order FieldPortalData.create reads them from each row. A new column has to
	/// be read at its place in the row, not just declared here.
	/// </summary>
	public int to_field_no;
	public int to_spwan_no;
	public UnityEngine.Vector3 position;
	public int portal_id;
	public int field_no;
	public UnityEngine.Vector3 to_position;
	/// <summary>
	/// The row stores the end date before the start date.
	/// </summary>
	public System.DateTime dispEndDate;
	public System.DateTime dispStartDate;
	public bool isDispTimeLimit;
	public string effect_file_name;
	public string no_release_effect_file_name;
	public float collided_dist;
	public int unlock_quest_id1;
	public int unlock_quest_id2;
	public float disp_name_tall;
	public string disp_name;
	public bool is_minimap_enable;
	public int portal_effect;
}
