/// <summary>
/// One row of FurnitureData.
/// </summary>
public class FurnitureElement
{
	public int id;
	public string name;
	public int placement_category;
	public int preview_element;
	public string resource_path;
	public int type_category;
	public int grid;
	public int grid_category;
	public string description;
	public bool on_pedestal;
	public int uid;
	public int furniture_element;
	public bool is_pattern;
	public string icon_name;
	public UnityEngine.Vector3 collider_center;
	public UnityEngine.Vector3 collider_size;
	public UnityEngine.Vector3 marker_position;
	public float name_height;
	public int sale_gp;
}
