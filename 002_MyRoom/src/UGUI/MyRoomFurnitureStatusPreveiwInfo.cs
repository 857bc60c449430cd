namespace UGUI
{
    /// <summary>
    /// Title, description and uGUI preview starter of a furniture as it stands in a room of the
    /// given size; an unknown furniture gives empty texts and a preview with no model.
    /// </summary>
    public class MyRoomFurnitureStatusPreveiwInfo : StatusPreviewInfo
    {
        private string m_title_text = string.Empty;
        private string m_status_text = string.Empty;
        private IPreviewStarter m_preview_starter;

        public MyRoomFurnitureStatusPreveiwInfo(int furniture_id, int myroom_size_id)
        {
            var preview = new PreviewStarterAssetBundle();
            FurnitureElement furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(furniture_id);
            if (null != furniture)
            {
                // The room size, when known, may swap in its own model and camera for the piece.
                MyRoomSizeElement size = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(myroom_size_id);
                m_title_text = furniture.name;
                m_status_text = furniture.description;
                preview.resource_path = null != size ? size.GetResourcePath(furniture) : furniture.resource_path;
                preview.start_angle = 0f;
                PreviewSettingElement preview_element = null != size ? size.GetPreviewSetting(furniture) : furniture.preview_element;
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

        public string title_text { get { return m_title_text; } }

        public string status_text { get { return m_status_text; } }

        public IPreviewStarter preview_starter { get { return m_preview_starter; } }
    }
}
