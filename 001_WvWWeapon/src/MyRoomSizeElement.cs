/// <summary>
/// One row of MyRoomSizeData.
/// </summary>
public class MyRoomSizeElement
{
	public int id;
	public int grid_count_x;
	public int grid_count_y;
	public float grid_size;
	public UnityEngine.Vector3 first_grid_position;
	/// <summary>Added to a pattern's (ceiling, wall, floor) model path: the model made for this size.</summary>
	public string pattern_suffix;
	/// <summary>Camera setting for previews of patterns in this size (0: the furniture's own).</summary>
	public int pattern_preview_setting_id;

	/// <summary>
	/// The model of furniture in a room of this size: patterns take this size's model, other
	/// pieces their own. Null for null furniture.
	/// </summary>
	public string GetResourcePath(FurnitureElement furniture)
	{
		if (furniture == null)
		{
			return null;
		}
		return furniture.is_pattern ? furniture.resource_path + pattern_suffix : furniture.resource_path;
	}

	/// <summary>
	/// The preview camera of furniture in a room of this size: patterns take this size's setting
	/// where it has one, other pieces their own.
	/// </summary>
	public PreviewSettingElement GetPreviewSetting(FurnitureElement furniture)
	{
		if (furniture == null)
		{
			return null;
		}
		if (furniture.is_pattern && pattern_preview_setting_id != 0)
		{
			return GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find(pattern_preview_setting_id);
		}
		return furniture.preview_element;
	}
}
