/// <summary>
/// Builds the title, description and asset-bundle preview settings for one furniture id from the
/// global furniture data, and exposes them through the StatusPreviewInfo properties. If the id is
/// not found, both texts stay empty and the preview starter keeps its default settings.
/// </summary>
public class FurnitureStatusPreveiwInfo : StatusPreviewInfo
{
    private string m_title_text;
    private string m_status_text;
    private IPreviewStarter m_preview_starter;

    public FurnitureStatusPreveiwInfo(int id)
    {
        var furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(id);
		m_title_text = string.Empty;
		m_status_text = string.Empty;

        var preview = new PreviewStarterAssetBundle();

        if (null != furniture)
        {
            m_title_text = furniture.name;
            m_status_text = furniture.description;
            preview.resource_path = furniture.resource_path;
            preview.start_angle = 0f;

            var preview_element = furniture.preview_element;
            // Camera settings are copied only when the furniture has a preview element; otherwise
            // the starter keeps its defaults apart from path and angle.
            if (null != preview_element)
            {
                preview.is_orthographic = preview_element.is_orthographic;
                preview.field_of_view = preview_element.view_size;
                // field_of_view and full_size both take the same view_size value.
                preview.full_size = preview_element.view_size;
                preview.camera_position = preview_element.camera_position;
                preview.camera_rotation = preview_element.camera_rotation;
                preview.DollyInLimit = preview_element.DollyInLimit;
                preview.DollyOutLimit = preview_element.DollyOutLimit;
            }
           
            preview.change_preview_shader = false;
        }

        // The starter is assigned even when the lookup fails, so preview_starter is never null.
        m_preview_starter = preview;
    }

    public string title_text { get { return m_title_text; } }

    public string status_text { get { return m_status_text; } }

    public IPreviewStarter preview_starter { get { return m_preview_starter; } }
}
