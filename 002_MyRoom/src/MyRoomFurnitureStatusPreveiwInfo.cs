/// <summary>
/// Works like FurnitureStatusPreveiwInfo but also takes a room size id. When that size is found,
/// both the resource path and the preview settings come from the size element for this furniture;
/// otherwise they come from the furniture itself. Unknown furniture leaves empty texts and a
/// default preview starter.
/// </summary>
public class MyRoomFurnitureStatusPreveiwInfo : StatusPreviewInfo
{
    private string m_title_text;
    private string m_status_text;
    private IPreviewStarter m_preview_starter;

    public MyRoomFurnitureStatusPreveiwInfo(int furniture_id, int myroom_size_id)
    {
		m_title_text = string.Empty;
		m_status_text = string.Empty;
        var preview = new PreviewStarterAssetBundle();
		FurnitureElement furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(furniture_id);
        if (null != furniture)
        {
            // The size lookup may return null, and each use below falls back to the furniture's
            // own data in that case.
            MyRoomSizeElement size = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(myroom_size_id);
            m_title_text = furniture.name;
            m_status_text = furniture.description;
            preview.resource_path = GetResourcePath(furniture, size);
            preview.start_angle = 0f;
            PreviewSettingElement preview_element;
            if (null != size)
            {
                // When a size exists, its setting is used even if it is null, and then no camera
                // settings are copied; the furniture's own preview element is not tried.
                preview_element = size.GetPreviewSetting(furniture);
            }
            else
            {
                preview_element = furniture.preview_element;
            }
            if (null != preview_element)
            {
                preview.is_orthographic = preview_element.is_orthographic;
                preview.field_of_view = preview_element.view_size;
                preview.full_size = preview_element.view_size;
                preview.camera_position = preview_element.camera_position;
                preview.camera_rotation = preview_element.camera_rotation;
                preview.DollyInLimit = preview_element.DollyInLimit;
                preview.DollyOutLimit = preview_element.DollyOutLimit;
            }
            preview.change_preview_shader = false;
        }
        m_preview_starter = preview;
    }

    private string GetResourcePath(FurnitureElement furniture, MyRoomSizeElement size = null)
    {
        // The constructor only calls this with a found furniture, so the null branch is reached
        // only by other callers.
        if (null == furniture)
        {
            return null;
        }

        if (null != size)
        {
            return size.GetResourcePath(furniture);
        }

        return furniture.resource_path;
    }

    public string title_text { get { return m_title_text; } }

    public string status_text { get { return m_status_text; } }

    public IPreviewStarter preview_starter { get { return m_preview_starter; } }
}
