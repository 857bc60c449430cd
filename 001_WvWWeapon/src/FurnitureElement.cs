/// <summary>
/// One row of FurnitureData.
/// </summary>
public class FurnitureElement
{
	public int id;
	public string name;
	public byte placement_category;
	public int preview_setting_id;
	public string resource_path;
	public int type_category;
	public string grid_path;
	public bool[][] grid;
	public byte grid_category;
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

	/// <summary>
	/// The camera setting of this row's preview.
	/// </summary>
	public PreviewSettingElement preview_element
	{
		get { return GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find(preview_setting_id); }
	}

	/// <summary>
	/// Footprint in cells across (1 until the grid texture is read).
	/// </summary>
	public int grid_width
	{
		get { return grid == null || grid.Length == 0 ? 1 : grid[0].Length; }
	}

	/// <summary>
	/// Footprint in cells deep (1 until the grid texture is read).
	/// </summary>
	public int grid_height
	{
		get { return grid == null || grid.Length == 0 ? 1 : grid.Length; }
	}
}
