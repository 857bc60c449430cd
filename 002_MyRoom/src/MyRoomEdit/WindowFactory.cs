/*
 * Extends the guild-room window factory with My Room behaviour: a purchased-furniture list, a
 * housing-status error prompt that leaves through GoGuildRoom, and a publish confirmation. It also
 * overrides how four windows are built so they get the My Room room size or preview factory. Every
 * My Room branch reads its managers, room size or preview factory from the UIClient set through
 * my_room_ui_client, which UIClient.Awake assigns, so calling them before that assignment throws
 * NullReferenceException. Window types not handled here fall through to the base factory.
 */
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit
{
    public class WindowFactory : GuildRoomEdit.WindowFactory
    {
        private UIClient m_my_room_ui_client = null;
        public UIClient my_room_ui_client
        {
            set
            {
                m_my_room_ui_client = value;
            }
        }

        public override void CreateWindow(int window_type)
        {
            // The default label is listed first, but as in any C# switch it is taken only when
            // none of the three case labels match.
            switch ((IWindowFactory.Create)window_type)
            {
                default:
                    {
                        base.CreateWindow(window_type);
                        break;
                    }
                case IWindowFactory.Create.FurnitureListWindow:
                    {
                        var window = MyRoom.FurnitureListWindow.Create();
                        window.SetWindowFactory(this);
                        window.left_title_label_text = StringTable.GetStringTable(StringTable.TableData.STR_FURNITURE_CATEGORY_PURCHASED);
                        // The back button reopens window type 0 through this same method, so the
                        // request passes through this override before any base handling.
                        window.SetBackButtonCommand(
                            () =>
                            {
                                if (window == null)
                                {
                                    return;
                                }
                                CreateWindow(0);
                            });
                        window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.SYS_CLOSE);
                        window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
                        // The list is filled only when UpdateFurniture invokes its callback, and
                        // the window == null check there skips SetFurnitures if the window
                        // compares equal to null by then.
                        m_my_room_ui_client.all_furniture_manager.UpdateFurniture(
                            () =>
                            {
                                if (window == null)
                                {
                                    return;
                                }
                                window.SetFurnitures(m_my_room_ui_client.all_furniture_manager.furnitures);
                            });
                        break;
                    }
                case IWindowFactory.Create.HousingStatusErrorWindow:
                    {
                        // go_guild_room_manager is the GoMyRoomManager created in UIClient.Awake,
                        // so pressing OK runs its GoGuildRoom.
                        CreateOKWindow(
                            () =>
                            {
                                m_my_room_ui_client.go_guild_room_manager.GoGuildRoom();
                            }, StringTable.GetStringTable(StringTable.TableData.STR_RETURN_MY_ROOM_CONFIRMATION), StringTable.GetStringTable(StringTable.TableData.STR_RETURN_MY_ROOM_CONFIRM));
                        break;
                    }
                case IWindowFactory.Create.PublishWindow:
                    {   
                        // Yes starts Publish on the PublishManager that UIClient built from the
                        // edit manager and grid world, while No reopens the publish menu without
                        // publishing.
                        CreateYesNoWindow(
                            (bool result) =>
                            {
                                if (result == true)
                                {
                                    m_my_room_ui_client.publish_manager.Publish(
                                        (ServerApiResult publish_result) =>
                                        {
                                            // Only GAMEAPIRESULT_INVAILD_STATE is singled out; every other
                                            // result, failures included, returns to the main
                                            // window.
                                            if (publish_result == ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)
                                            {
                                                CreateWindow((int)IWindowFactory.Create.HousingStatusErrorWindow);
                                            }
                                            else
                                            {
                                                CreateWindow((int)IWindowFactory.Create.DeployMenu);
                                            }
                                        });
                                }
                                else
                                {
                                    CreateWindow((int)IWindowFactory.Create.PublishMenu);
                                }
                            }, StringTable.GetStringTable(StringTable.TableData.STR_PUBLISH_CONFIRMATION), StringTable.GetStringTable(StringTable.TableData.STR_PUBLISH_MESSAGE), StringTable.GetStringTable(StringTable.TableData.SYS_PUBLISH), StringTable.GetStringTable(StringTable.TableData.SYS_CANCEL));
                        break;
                    }
            }
        }

        /// <summary>
        /// An unqualified type name is looked up in MyRoomEdit before the imported GuildRoom and
        /// GuildRoomEdit namespaces, so if a MyRoomEdit class of that name exists, it is the
        /// component fetched. The result is returned as the base type.
        /// </summary>
        protected override GuildRoomEdit.PublishMenuWindow CreatePublishMenuWindow()
        {
            return CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, PublishMenuWindow.kResourcePath, false).GetComponent<PublishMenuWindow>();
        }

        protected override GuildRoomEdit.FurniturePlacementWindow CreateFurniturePlacementWindow()
        {
            // room_size_id comes from UIClient, where it holds the room size read from
            // MyRoomEditManager, or 1 before Awake.
            FurniturePlacementWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FurniturePlacementWindow.kResourcePath, false).GetComponent<FurniturePlacementWindow>();
            window.room_size_id = m_my_room_ui_client.room_size_id;
            return window;
        }

        protected override GuildRoomEdit.FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow()
        {
            FloorFurniturePlacementWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FloorFurniturePlacementWindow.kResourcePath, false).GetComponent<FloorFurniturePlacementWindow>();
            window.SetRoomSizeID(m_my_room_ui_client.room_size_id);
            return window;
        }

        protected override GuildRoomEdit.SelectFurnitureWindow CreateSelectFurnitureWindow()
        {
            // Here the lookup lands on MyRoomEdit.SelectFurnitureWindow above, whose
            // SetFurnitureStatusPreviewInfoFactory hands the factory to its BarCommand. If that
            // component's Awake has not run yet, the command is still null and the call throws.
            SelectFurnitureWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, SelectFurnitureWindow.kResourcePath, false).GetComponent<SelectFurnitureWindow>();
            window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
            return window;
        }
    }
}
