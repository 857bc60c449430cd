/*
 * Builds the guild room editor's windows from an integer type and wires the moves between them.
 * CreateWindow switches on that type. Each case instantiates a prefab under
 * GameConstants.UI_ROOT_PATH through CommonApiBase.CreateUi. It then either hands this factory to
 * the new window through SetWindowFactory, so the window can ask for the next one, or attaches a
 * callback that calls a manager on m_client and then calls CreateWindow again. The only shared
 * state is m_client, which has to be assigned through client before any case that reaches a
 * manager runs. The protected Create helpers return bare window components, and the virtual ones
 * can be overridden by a subclass.
 */
using GuildRoom;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
    public class WindowFactory : MonoBehaviour, IWindowFactory
    {
        /// <summary>
        /// Resource name handed to CreateUi by CreateOKWindow. Every single-button confirmation and
        /// result popup in this class uses this one prefab.
        /// </summary>
        private static readonly string kOKWindow = "OKWindowWithMultiMessage";
        /// <summary>
        /// Resource name handed to CreateUi by CreateYesNoWindow. Every two-choice confirmation
        /// popup shares this prefab.
        /// </summary>
        private static readonly string kYesNoWindow = "YesNoWindowWithMultiMessage";

        /// <summary>
        /// Manager hub that the callbacks and placement cases dereference. It stays null until the
        /// client setter runs, and nothing here checks it, so assign it before requesting any type
        /// from 3 upward.
        /// </summary>
        private UIClient m_client;
        public UIClient client { set { m_client = value; } }

        /// <summary>
        /// Each call instantiates at most one new window and leaves the current window alone,
        /// except for the move command in case 13. Popups are chained: a callback finishes its
        /// manager call and then calls CreateWindow with the next type. For example, 3 goes through
        /// Reset to 4 and back to 0.
        /// </summary>
        public virtual void CreateWindow(int window_type)
        {
            switch (window_type)
            {
                // Top-level deploy menu. It only receives the factory, so its own buttons decide
                // which type to request next.
                case 0:
                    DeployFurnitureMenuWindow deploy_furniture_menu_window =
                        CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, DeployFurnitureMenuWindow.kResourcePath, false)
                            .GetComponent<DeployFurnitureMenuWindow>();

                    deploy_furniture_menu_window.SetWindowFactory(this);
                    break;

                // Reset and clear menu. Cases 3 and 5 fall back to it when the user declines.
                case 1:
                    ResetClearMenuWindow reset_clear_menu_window =
                        CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, ResetClearMenuWindow.kResourcePath, false)
                            .GetComponent<ResetClearMenuWindow>();

                    reset_clear_menu_window.SetWindowFactory(this);
                    break;

                case 2:
                    // Publish menu, built through the overridable helper. Cases 7 and 9 return
                    // here.
                    PublishMenuWindow publish_menu_window = CreatePublishMenuWindow();

                    publish_menu_window.SetWindowFactory(this);
                    break;

                // Reset confirmation. Yes runs reset_manager.Reset and shows the result popup 4
                // from its completion callback. No reopens menu 1.
                case 3:
                    CreateYesNoWindow(
                        (bool result) =>
                        {
                            if (result)
                            {
                                m_client.reset_manager.Reset(() => { CreateWindow(4); });
                                // Returning here keeps the confirmed path from also reaching
                                // CreateWindow(1) below, which would open the menu next to the
                                // reset result.
                                return;
                            }

                            CreateWindow(1);
                        },
                        StringTable.GetStringTable((StringTable.TableData)4734),
                        StringTable.GetStringTable((StringTable.TableData)4735),
                        StringTable.GetStringTable((StringTable.TableData)4728),
                        StringTable.GetStringTable((StringTable.TableData)2)
                    );

                    break;

                // Result popup after a reset. OK goes back to the deploy menu 0.
                case 4:
                    CreateOKWindow(
                        () => { CreateWindow(0); },
                        StringTable.GetStringTable((StringTable.TableData)4815),
                        StringTable.GetStringTable((StringTable.TableData)4816)
                    );
                    break;

                // Clear confirmation, laid out like case 3 but calling clear_manager.Clear and
                // leading to popup 6. Declining reopens menu 1.
                case 5:
                    CreateYesNoWindow(
                        (bool result) =>
                        {
                            if (result)
                            {
                                m_client.clear_manager.Clear(() => { CreateWindow(6); });
                                return;
                            }

                            CreateWindow(1);
                        },
                        StringTable.GetStringTable((StringTable.TableData)4736),
                        StringTable.GetStringTable((StringTable.TableData)4737),
                        StringTable.GetStringTable((StringTable.TableData)4730),
                        StringTable.GetStringTable((StringTable.TableData)2)
                    );
                    break;

                // Result popup after a clear. Like case 4, it leads back to menu 0.
                case 6:
                    CreateOKWindow(
                        () => { CreateWindow(0); },
                        StringTable.GetStringTable((StringTable.TableData)4817),
                        StringTable.GetStringTable((StringTable.TableData)4818)
                    );
                    break;

                // Publish confirmation. Yes calls publish_manager.Publish. No reopens the publish
                // menu 2.
                case 7:
                    CreateYesNoWindow(
                        (bool result) =>
                        {
                            if (result)
                            {
                                m_client.publish_manager.Publish(
                                    (ServerApiResult publish_result)=>{
                                        // Only GAMEAPIRESULT_OK counts as success and shows popup
                                        // 8. Every other ServerApiResult value shows the failure
                                        // popup 9.
                                        if(publish_result == ServerApiResult.GAMEAPIRESULT_OK){
                                            CreateWindow(8);
                                        }
                                        else{
                                            CreateWindow(9);
                                        }

                                    }
                                );

                                return;
                            }

                            CreateWindow(2);
                        },
                        StringTable.GetStringTable((StringTable.TableData)4738),
                        StringTable.GetStringTable((StringTable.TableData)4739),
                        StringTable.GetStringTable((StringTable.TableData)4726),
                        StringTable.GetStringTable((StringTable.TableData)2)
                    );
                    break;

                // Publish success popup. Unlike the other result popups, OK does not reopen an
                // editor window. It calls go_guild_room_manager.GoGuildRoom instead.
                case 8:
                    CreateOKWindow(
                        () => { m_client.go_guild_room_manager.GoGuildRoom(); },
                        StringTable.GetStringTable((StringTable.TableData)4819),
                        StringTable.GetStringTable((StringTable.TableData)4820)
                    );
                    break;

                // Publish failure popup. OK returns to the publish menu 2, so publishing can be
                // tried again.
                case 9:
                    CreateOKWindow(
                        () => { CreateWindow(2); },
                        StringTable.GetStringTable((StringTable.TableData)4821),
                        StringTable.GetStringTable((StringTable.TableData)4822)
                    );
                    break;

                // Furniture list window. Its back target is type 0, and its labels are set before
                // any data arrives. The list itself is filled later, when
                // all_furniture_manager.UpdateFurniture finishes.
                case 10:
                    FurnitureListWindow filter_sort_furniture_list_window =
                        CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, FilterSortFurnitureListWindow.kResourcePath, false)
                            .GetComponent<FilterSortFurnitureListWindow>();

                    filter_sort_furniture_list_window.SetWindowFactory(this);
                    filter_sort_furniture_list_window.SetBackWindow(0);
                    filter_sort_furniture_list_window.left_title_label_text = StringTable.GetStringTable((StringTable.TableData)4671);
                    filter_sort_furniture_list_window.back_button_label_text = StringTable.GetStringTable((StringTable.TableData)1);

                    m_client.all_furniture_manager.UpdateFurniture(() =>
                    {
                        // The callback can run after the window has been destroyed, for example
                        // when the user leaves it before the update ends. Unity's overloaded
                        // equality makes a destroyed object compare equal to null, so this check
                        // skips SetFurnitures on a dead window.
                        if (filter_sort_furniture_list_window == null)
                        {
                            return;
                        }

                        filter_sort_furniture_list_window.SetFurnitures(
                                m_client.all_furniture_manager.furnitures);
                    });

                    break;

                // Ceiling placement window. It gets the current ceiling pattern, the placed
                // ceiling furniture, the CEILING category and m_client.select_ceiling_placement.
                // Case 17 later reads placement_no from that same selection object.
                case 11:
                    FurniturePlacementWindow placement_window = CreateFurniturePlacementWindow();

                    placement_window.SetWindowFactory(this);

                    IEditManager ce = m_client.edit_manager;

                    placement_window.SetPlacementInfo(
                        ce.ceiling_pattern, ce.ceiling_furnitures,
                        FurnitureData.PlacementCategory.CEILING, m_client.select_ceiling_placement);

                    break;

                // Wall counterpart of case 11. It passes select_wall_placement, which case 18
                // reads to find the target slot.
                case 12:
                    FurniturePlacementWindow wall_placement_window = CreateFurniturePlacementWindow();
                    wall_placement_window.SetWindowFactory(this);

                    IEditManager we = m_client.edit_manager;
                    wall_placement_window.SetPlacementInfo(
                        we.wall_pattern, we.wall_furnitures,
                        FurnitureData.PlacementCategory.WALL, m_client.select_wall_placement);

                    break;

                // Floor placement window. It also gets the removal manager, so it can feed cases
                // 20 and 21, and the grid converter from furniture_move_manager. Its remaining
                // capacity comes from GetRestFloorFurniturePlacementCount with the status
                // floor_obj_max limit.
                case 13:

                    FloorFurniturePlacementWindow furniture_placement_window = CreateFloorFurniturePlacementWindow();
                    furniture_placement_window.SetWindowFactory(this);
                    furniture_placement_window.SetRemovalManager(m_client.removal_manager);
                    furniture_placement_window.SetGrid3DConverter(m_client.furniture_move_manager.converter);

                    IEditManager edit_manager = m_client.edit_manager;
                    furniture_placement_window.SetPlacementInfo(
                        edit_manager.floor_pattern, edit_manager.floor_furnitures,
                        edit_manager.GetRestFloorFurniturePlacementCount(m_client.status_manager.status.floor_obj_max));

                    // Move command. It starts free movement of the currently selected placed
                    // furniture and then tears this window down. The movement callback reopens
                    // type 13 whatever the result, so the placement list is rebuilt from the edit
                    // manager's updated state.
                    furniture_placement_window.SetMoveCommand(() =>
                    {
                        FurnitureMovementUI.Create().MovementSrart(
                            (bool placement_result) => { CreateWindow(13); },
                            furniture_placement_window.select_place_info.furniture,
                            m_client.edit_manager, m_client.furniture_move_manager
                        );

                        // DestroyImmediate removes the window in the same frame, not at the end of
                        // the frame, so it is gone while the movement UI runs.
                        DestroyImmediate(furniture_placement_window.gameObject);
                    });

                    break;

                // Ceiling pattern picker. The filter tests the CEILING bit of the
                // placement_category bitmask and requires is_pattern. An item whose category has
                // both the CEILING and WALL bits set appears in both this picker and the wall
                // picker of case 15.
                case 14:
                    SelectFurnitureWindow select_ceiling_pattern_wnd = CreateSelectFurnitureWindow();

                    select_ceiling_pattern_wnd.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4664));

                    var cps = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.CEILING) > 0 && element.is_pattern
                    );

                    select_ceiling_pattern_wnd.SetFurnitures(cps);

                    select_ceiling_pattern_wnd.call_back =
                        (bool result) =>
                        {
                            // On confirmation, the patterns are swapped. The pattern currently in
                            // use goes back into the warehouse, the chosen one becomes the edit
                            // manager's ceiling pattern, and the chosen one leaves the warehouse.
                            if (result)
                            {
                                m_client.furniture_warehouse_manager.Add(m_client.edit_manager.ceiling_pattern);
                                m_client.edit_manager.ceiling_pattern = select_ceiling_pattern_wnd.select_furniture;
                                m_client.furniture_warehouse_manager.Remove(select_ceiling_pattern_wnd.select_furniture);
                            }

                            // Confirmed or cancelled, control returns to the ceiling placement
                            // window 11.
                            CreateWindow(11);
                        }
                    ;

                    break;

                case 15:
                    // Wall pattern picker, filtered on the WALL bit with is_pattern. It follows
                    // the same swap as case 14 and returns to window 12.
                    SelectFurnitureWindow select_wall_pattern_wnd = CreateSelectFurnitureWindow();

                    select_wall_pattern_wnd.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4665));

                    var wfs = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.WALL) > 0 && element.is_pattern
                    );

                    select_wall_pattern_wnd.SetFurnitures(wfs);

                    select_wall_pattern_wnd.call_back = delegate (bool result)
                    {
                        if (result)
                        {
                            m_client.furniture_warehouse_manager.Add(m_client.edit_manager.wall_pattern);
                            m_client.furniture_warehouse_manager.Remove(select_wall_pattern_wnd.select_furniture);
                            m_client.edit_manager.wall_pattern = select_wall_pattern_wnd.select_furniture;
                        }

                        CreateWindow(12);
                    };

                    break;

                case 16:

                    // Floor pattern picker, filtered on the FLOOR bit with is_pattern. It swaps
                    // the floor pattern and returns to the floor placement window 13.
                    SelectFurnitureWindow select_floor_furniture_wnd = CreateSelectFurnitureWindow();

                    select_floor_furniture_wnd.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4666));

                    var ffs = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.FLOOR) > 0 && element.is_pattern
                    );

                    select_floor_furniture_wnd.SetFurnitures(ffs);

                    select_floor_furniture_wnd.call_back = delegate (bool result)
                    {
                        if (result)
                        {
                            m_client.furniture_warehouse_manager.Add(m_client.edit_manager.floor_pattern);
                            m_client.edit_manager.floor_pattern = select_floor_furniture_wnd.select_furniture;
                            m_client.furniture_warehouse_manager.Remove(select_floor_furniture_wnd.select_furniture);
                        }

                        CreateWindow(13);
                    };

                    break;

                case 17:
                    // Picker for the single ceiling slot chosen in window 11. It lists non-pattern
                    // ceiling furniture.
                    SelectFurnitureWindow cfaw = CreateSelectFurnitureWindow();

                    cfaw.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4664));

                    // A placeholder with id 0 and uid 0 is put first in the list. Choosing it
                    // fails the id > 0 test below and empties the slot instead of placing
                    // anything.
                    List<GuildRoom.Furniture> default_ceilig_furnitures = new List<GuildRoom.Furniture>(new Furniture[]{
                        new Furniture {
                            id = 0,
                            uid = 0
                        },
                    });

                    var cfs3 = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.CEILING) > 0 && !element.is_pattern
                    );

                    // Warehouse items are appended after the placeholder, so the placeholder is
                    // always the first entry even when the warehouse has no ceiling items.
                    default_ceilig_furnitures.AddRange(cfs3);

                    cfaw.SetFurnitures(default_ceilig_furnitures.ToArray());

                    cfaw.call_back = delegate (bool result)
                    {
                        if (result)
                        {
                            // The target slot is read when the user confirms, not when the picker
                            // opens, from the selection object passed to window 11.
                            int placement_no = m_client.select_ceiling_placement.placement_no;
                            Furniture furniture = m_client.edit_manager.GetCeilingFurniture(placement_no);

                            // Only a real item (id > 0) already in the slot goes to the removal
                            // manager. Removal gets an empty callback, and the code continues
                            // without waiting on it.
                            if (furniture != null && furniture.id > 0)
                            {
                                m_client.removal_manager.furniture = furniture;
                                m_client.removal_manager.Removal(() => { });
                            }

                            // A real choice is taken out of the warehouse first and then placed.
                            // Window 11 reopens from the placement completion callback.
                            if (cfaw.select_furniture.id > 0)
                            {
                                m_client.furniture_warehouse_manager.Remove(cfaw.select_furniture);

                                m_client.edit_manager.PlacementCeilingFurniture(
                                    () => { CreateWindow(11); },
                                    placement_no,
                                    cfaw.select_furniture
                                );
                            }
                            else
                            {
                                // The placeholder was chosen, so the slot is cleared and window 11
                                // reopens at once, because this path has no asynchronous step.
                                m_client.edit_manager.RemovalCeilingFurniture(placement_no);
                                CreateWindow(11);
                            }

                            // Returning here keeps the confirmed path from also reaching the
                            // cancel fallback below.
                            return;
                        }

                        CreateWindow(11);
                    };

                    break;

                case 18:
                    // Wall counterpart of case 17. It adds the same id 0 placeholder first,
                    // targets select_wall_placement.placement_no and returns to window 12.
                    SelectFurnitureWindow furniture_applying_list_wnd = CreateSelectFurnitureWindow();

                    furniture_applying_list_wnd.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4665));

                    List<GuildRoom.Furniture> default_wall_furnitures = new List<GuildRoom.Furniture>(new Furniture[]{
                        new Furniture {
                            id = 0,
                            uid = 0
                        },
                    });

                    var wfs3 = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.WALL) > 0 && !element.is_pattern
                    );

                    default_wall_furnitures.AddRange(wfs3);

                    furniture_applying_list_wnd.SetFurnitures(default_wall_furnitures.ToArray());

                    furniture_applying_list_wnd.call_back = delegate (bool result)
                    {
                        if (result)
                        {
                            int placement_no = m_client.select_wall_placement.placement_no;
                            Furniture furniture = m_client.edit_manager.GetWallFurniture(placement_no);

                            // Same rule as the ceiling case: only existing furniture with id > 0
                            // goes through removal_manager before the new choice is applied.
                            if (furniture != null && furniture.id > 0)
                            {
                                m_client.removal_manager.furniture = furniture;
                                m_client.removal_manager.Removal(()=>{});
                            }

                            if (furniture_applying_list_wnd.select_furniture.id > 0)
                            {
                                m_client.furniture_warehouse_manager.Remove(furniture_applying_list_wnd.select_furniture);

                                m_client.edit_manager.PlacementWallFurniture(
                                    () => { CreateWindow(12); },
                                    placement_no,
                                    furniture_applying_list_wnd.select_furniture
                                );
                            }
                            else
                            {
                                // Placeholder chosen: the wall slot is emptied and window 12
                                // reopens immediately.
                                m_client.edit_manager.RemovalWallFurniture(placement_no);
                                CreateWindow(12);
                            }

                            return;
                        }

                        CreateWindow(12);
                    };

                    break;

                case 19:
                    // Floor item picker with no placeholder entry. Confirming a choice starts free
                    // movement instead of placing into a numbered slot.
                    SelectFurnitureWindow select_floor_item_wnd = CreateSelectFurnitureWindow();

                    select_floor_item_wnd.title_label_text =
                        string.Format(StringTable.GetStringTable((StringTable.TableData)4754), StringTable.GetStringTable((StringTable.TableData)4666));

                    var ffs3 = m_client.furniture_warehouse_manager.FindAll(
                            element => (element.placement_category & (int)FurnitureData.PlacementCategory.FLOOR) > 0 && !element.is_pattern
                    );

                    select_floor_item_wnd.SetFurnitures(ffs3);

                    select_floor_item_wnd.call_back = delegate (bool result)
                    {
                        if (result)
                        {
                            FurnitureMovementUI.Create().MovementSrart(
                                (bool placement_result) =>
                                {
                                    // The item leaves the warehouse only when movement reports a
                                    // successful placement. A cancelled move keeps it in stock,
                                    // and window 13 reopens either way.
                                    if (placement_result)
                                    {
                                        m_client.furniture_warehouse_manager.Remove(select_floor_item_wnd.select_furniture);
                                    }
                                    CreateWindow(13);

                                }, select_floor_item_wnd.select_furniture, m_client.edit_manager, m_client.furniture_move_manager
                            );

                            return;
                        }

                        // Cancelling the picker itself returns to the floor placement window.
                        CreateWindow(13);
                    };

                    break;

                case 20:

                    // Delete confirmation. It reads removal_manager.furniture, which must already
                    // be assigned when type 20 is requested.
                    string delete_msg = string.Empty;
                    FurnitureElement fe = m_client.removal_manager.furniture.furniture_element;

                    // Without a furniture_element the message stays empty, and the dialog still
                    // opens with its title and buttons.
                    if (fe != null)
                    {
                        delete_msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4752),fe.name);
                    }

                    CreateYesNoWindow(
                            (bool result) =>
                            {
                                if (result)
                                {
                                    // Yes removes the furniture and shows the result popup 21 from
                                    // the completion callback. No returns to window 13.
                                    m_client.removal_manager.Removal(() => {
                                        CreateWindow(21);
                                    });

                                    return;
                                }

                                CreateWindow(13);
                            },
                            StringTable.GetStringTable((StringTable.TableData)4751),
                            delete_msg,
                            StringTable.GetStringTable((StringTable.TableData)4750),
                            StringTable.GetStringTable((StringTable.TableData)2)
                        );
                    break;

                case 21:
                    // Removal result popup. It reads the same removal_manager.furniture as case 20
                    // to name the removed item, and leaves the message empty when that item has no
                    // furniture_element.
                    string removed_msg = string.Empty;
                    FurnitureElement removed_element = m_client.removal_manager.furniture.furniture_element;

                    if (removed_element != null)
                    {
                        removed_msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4824), removed_element.name);
                    }

                    CreateOKWindow(
                        () => {
                            CreateWindow(13);
                        },
                        StringTable.GetStringTable((StringTable.TableData)4823),
                        removed_msg
                    );
                    break;

                // Unknown types create no window and do nothing else.
                default:
                    break;
            }
        }

        /// <summary>
        /// Instantiates the shared OK prefab and fills message slot 0 only. The dialog invokes dst
        /// as its callback. The window is returned, but the callers in this class ignore it.
        /// </summary>
        protected OKWindowWithMultiMessage CreateOKWindow(System.Action dst, string title_text, string message_text)
        {
            OKWindowWithMultiMessage ok_window =
                        CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, kOKWindow, false)
                            .GetComponent<OKWindowWithMultiMessage>();

            ok_window.title_label_text = title_text;
            ok_window.SetMessageLabelText(0, message_text);
            ok_window.call_back = dst;

            return ok_window;
        }

        /// <summary>
        /// Instantiates the shared yes/no prefab with caller-supplied labels. The callers here
        /// treat a true result as confirmation and false as the decline path.
        /// </summary>
        protected YesNoWindowWithMultiMessage CreateYesNoWindow(System.Action<bool> dst, string title_text, string message_text, string yes_text, string no_text)
        {
            YesNoWindowWithMultiMessage yesno_window =
                        CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, kYesNoWindow, false)
                            .GetComponent<YesNoWindowWithMultiMessage>();

            yesno_window.title_label_text = title_text;
            yesno_window.SetMessageLabelText(0, message_text);
            yesno_window.yes_button_label_text = yes_text;
            yesno_window.no_button_label_text = no_text;
            yesno_window.call_back = dst;

            return yesno_window;
        }

        /// <summary>
        /// Overridable so a subclass can supply a different publish menu component. The deploy and
        /// reset menus are created inline in CreateWindow and cannot be replaced this way.
        /// </summary>
        protected virtual PublishMenuWindow CreatePublishMenuWindow()
        {
            return CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, PublishMenuWindow.kResourcePath, false)
                            .GetComponent<PublishMenuWindow>();
        }

        /// <summary>
        /// Shared by the ceiling (11) and wall (12) cases. The category passed later in
        /// SetPlacementInfo is what separates them.
        /// </summary>
        protected virtual FurniturePlacementWindow CreateFurniturePlacementWindow()
        {
            return CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, FurniturePlacementWindow.kResourcePath, false)
                            .GetComponent<FurniturePlacementWindow>();
        }

        /// <summary>
        /// Shared by all six pickers, cases 14 to 19. Each caller sets the title, list and callback
        /// after creation.
        /// </summary>
        protected virtual SelectFurnitureWindow CreateSelectFurnitureWindow()
        {
            return CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, SelectFurnitureWindow.kResourcePath, false)
                            .GetComponent<SelectFurnitureWindow>();
        }

        /// <summary>
        /// Used only by case 13. Overriding it changes the floor window that receives the removal
        /// manager, the converter and the move command.
        /// </summary>
        protected virtual FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow()
        {
            return CommonApiBase.CreateUi(gameObject,
                            GameConstants.UI_ROOT_PATH, FloorFurniturePlacementWindow.kResourcePath, false)
                            .GetComponent<FloorFurniturePlacementWindow>();
        }


    }
}
