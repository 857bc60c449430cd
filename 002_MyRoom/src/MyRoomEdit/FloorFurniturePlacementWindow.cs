/*
 * Floor furniture placement window whose previews follow the room size chosen through
 * SetRoomSizeID: the preview hook takes the size record's own setting when one was found,
 * otherwise the base class's setting. Set the room size before previews are shown.
 */
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit {
/// <summary>
/// 床家具設置用ウィンドウクラス.
/// </summary>
public class FloorFurniturePlacementWindow : GuildRoomEdit.FloorFurniturePlacementWindow {
    public const string kResourcePath = "ui/MyRoomEdit/FloorFurniturePlacementWindow";
    
    private MyRoomSizeElement m_room_size_element;
    
    public FloorFurniturePlacementWindow() {
    }
    public void SetRoomSizeID(int room_size_id) {
        this.m_room_size_element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(room_size_id);
    }
    
    protected override PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture) {
        PreviewSettingElement ret = base.GetPreviewSettingElement(furniture);
        if (this.m_room_size_element != null) {
            ret = this.m_room_size_element.GetPreviewSetting(furniture);
        }
        return ret;
    }
}
}
