/// <summary>
/// One row of MonsterCollectsData.
/// </summary>
public class MonsterCollectsElement
{
	public int id;
	public string mesh_name;
	public int preview_setting;

	/// <summary>
	/// The camera setting of this monster's preview; null when the table has no such row.
	/// </summary>
	public PreviewSettingElement GetPreviewElement()
	{
		return GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find(preview_setting);
	}
}
