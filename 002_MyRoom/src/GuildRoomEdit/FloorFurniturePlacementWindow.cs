/*
 * Shows the floor furniture placement screen. A scroll list always holds a pattern bar first, then
 * an add-furniture bar, then one bar for each placed item, and each bar forwards its clicks to a
 * command object. Awake creates the preview camera and the commands and greys out the move and
 * removal buttons. The caller then wires the window factory, move callback, removal manager and
 * grid converter through the setters, and feeds data through SetPlacementInfo. That call rebuilds
 * the list, selects the first placed item if there is one, and toggles the buttons. A second class
 * assembles a FurnitureControl.UIClient from managers held by a GuildRoomEditManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit {

    /// <summary>
    /// 床に家具を設置する画面
    /// </summary>
    public class FloorFurniturePlacementWindow : UiPanelControl {

        /// <summary> 左側タイトルのラベル </summary>
        [SerializeField]
        UILabel m_left_title_label;
        /// <summary> 閉じるボタンのラベル </summary>
        [SerializeField]
        UILabel m_close_button_label;
        /// <summary> 動かすボタンのラベル </summary>
        [SerializeField]
        UILabel m_move_button_label;
        /// <summary> 消すボタンのラベル </summary>
        [SerializeField]
        UILabel m_removal_button_label;
        /// <summary> 右側タイトルのラベル </summary>
        [SerializeField]
        UILabel m_right_title_label;
        /// <summary> スクロールパネル </summary>
        [SerializeField]
        MultiTypeBarListManager m_scroll_panel;
        /// <summary> プレビューの左上のアンカー </summary>
        [SerializeField]
        Transform m_top_left;
        /// <summary> プレビューの右下のアンカー </summary>
        [SerializeField]
        Transform m_bottom_right;
        /// <summary> プレビューに使用するカメラのプレハブ </summary>
        [SerializeField]
        GameObject m_camera_prefab;

        /// <summary> 家具のプレビューに使用するカメラ </summary>
        Camera m_camera;
        /// <summary> パターンに対する操作 </summary>
        ChangeWindowBarCommand m_pattern_bar_command;
        /// <summary> 家具追加の操作 </summary>
        ChangeWindowBarCommand m_add_furniture_bar_command;
        /// <summary> 家具に対する操作 </summary>
        FloorFurniturePlacementBarCommand m_furniture_bar_command;
        /// <summary>
        /// Focus controller for the current set of bars and buttons; UpdateFocus replaces it every
        /// time the list changes.
        /// </summary>
        UIFocusableComponent m_focus;

        /// <summary>
        /// このウィンドウのリソースのパス
        /// </summary>
        public static readonly string kResourcePath = "Prefabs/UIHousing/05_housing_window/FloorFurniturePlacementWindow";

        public FloorFurniturePlacementWindow() : base() {
        }

        /// <summary>
        /// Reads straight through to the furniture bar command, so it only works after Awake has
        /// created that command.
        /// </summary>
        public FloorPlaceInfo select_place_info {
            get { return m_furniture_bar_command.select_place_info; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake() {
            base.Awake();

            {
                // Each label is a child of its button, so the components go on the parent
                // GameObject. The removal and close buttons switch to other windows by creation
                // id, but they cannot do so until SetWindowFactory supplies a factory.
                m_removal_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.Create.RemovalWindow);
                m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.Create.DeployMenu);

                // The move button only runs a callback, which SetMoveCommand assigns later.
                m_move_button_label.transform.parent.gameObject.AddComponent<CallbackCommandComponent>();

                // The preview camera is instantiated as a separate object rather than as part of
                // this window, so OnDestroy has to remove it explicitly.
                m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();
                var viewport = m_camera.GetComponent<UIViewport>();

                // If the 2D UI root is not found, sourceCamera is left unassigned and the viewport
                // keeps whatever its prefab had.
                var ui_window_root = GameObject.Find(GameConstants.UI_ROOT_PATH + "2DUI");
                if (ui_window_root) {
                    viewport.sourceCamera = ui_window_root.GetComponent<Camera>();
                }
                // The viewport is bounded by the two anchor transforms, which fix the preview area
                // on screen.
                viewport.topLeft = m_top_left;
                viewport.bottomRight = m_bottom_right;

                m_pattern_bar_command = new ChangeWindowBarCommand(gameObject, (int)IWindowFactory.Create.FloorPatternSelectWindow);
                // Stored in a ChangeWindowBarCommand field, so AddFurnitureBarCommand is a kind of
                // that command; it opens the furniture add window.
                m_add_furniture_bar_command = new AddFurnitureBarCommand(gameObject, (int)IWindowFactory.Create.FloorFurnitureAddWindow);

                m_furniture_bar_command = new FloorFurniturePlacementBarCommand();
                m_furniture_bar_command.preview_camera = m_camera;
                m_furniture_bar_command.name_label = m_right_title_label;

                // Move and removal stay disabled and grey until SetPlacementInfo finds at least
                // one placed item.
                m_move_button_label.color = Color.gray;
                m_move_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
                m_removal_button_label.color = Color.gray;
                m_removal_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
            }
        }

        /// <summary>
        /// Must run after Awake, because the ChangeWindowComponents fetched here and both bar
        /// commands are created there.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory) {
            m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_removal_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_pattern_bar_command.window_factory = factory;
            m_add_furniture_bar_command.window_factory = factory;
        }

        /// <summary>
        /// 動かすボタンのコールバック
        /// </summary>
        /// <param name="callback"></param>
        public void SetMoveCommand(System.Action callback) {
            // Replaces the callback on the CallbackCommandComponent that Awake added to the move
            // button.
            m_move_button_label.transform.parent.gameObject.GetComponent<CallbackCommandComponent>().callback = callback;
        }

        public void SetRemovalManager(IRemovalManager removal_manager) {
            m_furniture_bar_command.removal_manager = removal_manager;
        }

        public void SetGrid3DConverter(Grid3DConverter converter) {
            m_furniture_bar_command.converter = converter;
        }

        /// <summary>
        /// 開始時の初期化
        /// </summary>
        private void Start() {
            {
                // Start adds UiComponentControl to the three buttons with this panel as their
                // owner; this gives the button objects the path to OnChildClick.
                m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.kHoustointerSelectionTitle);
                m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.kHoustointerBack);

                m_move_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                m_removal_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                m_move_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildhouseObjectButton01);
                m_removal_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildhouseObjectButton02);
                // Any change to the list rebuilds focus, so new bars become reachable and removed
                // ones drop out.
                m_scroll_panel.list_chagne_event = UpdateFocus;

                UpdateFocus();
            }
        }

        /// <summary>
        /// 家具の配置情報をセット
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="place_infos"></param>
        public void SetPlacementInfo(GuildRoom.Furniture pattern, FloorPlaceInfo[] place_infos, int rest_amount) {
            {
                // The bar order is fixed: index 0 is the pattern, index 1 is add-furniture, and
                // index 2 onward are placed items. The selection check below depends on this
                // order.
                List<MultiTypeBarListManager.BarInfo> infos = new List<MultiTypeBarListManager.BarInfo>();

                // The three bar prefabs are loaded from Resources on every call.
                var pattern_prefab = Resources.Load(GuildRoom.FurnitureBar.kResourcePath);
                var prefab = Resources.Load(AddFurnitureBar.kResourcePath);
                var place_prefab = Resources.Load(FloorFurniturePlacementBar.kResourcePath);

                {
                    MultiTypeBarListManager.BarInfo info;
                    
                    {
                        var meta_data = new GuildRoom.FurnitureBar.BarMetaData() {
                            furniture = pattern
                        };

                        info = new MultiTypeBarListManager.BarInfo();
                        info.bar_prefab = pattern_prefab;
                        info.meta_data = meta_data;
                        info.command = m_pattern_bar_command;
                        infos.Add(info);
                    }

                    {
                        var meta_data = new AddFurnitureBar.BarMetaData() {
                            rest_amount = rest_amount
                        };

                        info = new MultiTypeBarListManager.BarInfo();
                        info.bar_prefab = prefab;
                        info.meta_data = meta_data;
                        info.command = m_add_furniture_bar_command;
                        infos.Add(info);
                    }
                }

                // An empty place_infos array leaves only the two fixed bars; a null array throws
                // here.
                for (int i = 0; i < place_infos.Length; ++i) {
                    var meta_data = new FloorFurniturePlacementBar.BarMetaData() {
                        place_info = place_infos[i]
                    };

                    var info = new MultiTypeBarListManager.BarInfo();
                    info.bar_prefab = place_prefab;
                    info.meta_data = meta_data;
                    info.command = m_furniture_bar_command;
                    infos.Add(info);
                }

                m_scroll_panel.bar_infos = infos.ToArray();

                // A length of at least 3 means at least one placed item exists. For example, two
                // items give four bars, and bar_list[2] is the first item; clicking it selects the
                // item for preview and enables move and removal.
                if (m_scroll_panel.bar_list.Length >= 3) {
                    m_scroll_panel.OnBarClick(m_scroll_panel.bar_list[2]);

                    m_move_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
                    m_move_button_label.color = Color.white;
                    m_removal_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
                    m_removal_button_label.color = Color.white;
                } else {
                    // With no placed items, the preview falls back to the pattern's furniture.
                    // pattern itself must not be null, and if it has no furniture element the
                    // camera keeps its current setting.
                    var furniture = pattern.furniture_element;
                    var preview_element = (furniture != null) ? GetPreviewSettingElement(furniture) : null;

                    if (preview_element != null) {
                        preview_element.PreviewSetting(m_camera);
                    }

                    m_move_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
                    m_move_button_label.color = Color.gray;
                    m_removal_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
                    m_removal_button_label.color = Color.gray;
                }

                // The bars were just replaced, so focus is rebuilt to match the new list.
                UpdateFocus();
            }
        }

        /// <summary>
        /// タッチドコンポーネントの反応
        /// </summary>
        /// <param name="component">触られたコンポーネント</param>
        public override void OnChildClick(GameObject component) {
            {
                // Clicked objects without a ButtonCommandComponent are ignored.
                var command = component.GetComponent<ButtonCommandComponent>();

                if (command != null) {
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// バックキーが押されたときの処理
        /// 基本的には閉じるボタンを押されたときの処理を実行
        /// </summary>
        public override void OnBackKey() {
            {
                // The back key runs the close button's command, so it behaves the same as pressing
                // close, which switches to the deploy menu.
                m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
            }
        }

        /// <summary>
        /// フォーカスの更新
        /// </summary>
        private void UpdateFocus() {
            {
                // Focus order is every scroll bar first, then the close, move and removal buttons.
                var focus_objects = new List<GameObject>();

                if (m_focus != null) {
                    // The previous focus object is destroyed before a new one is made, so only one
                    // focus controller exists at a time.
                    Object.Destroy(m_focus.gameObject);
                }

                focus_objects.AddRange(m_scroll_panel.GetFocusObjects());
                focus_objects.Add(m_close_button_label.transform.parent.gameObject);
                focus_objects.Add(m_move_button_label.transform.parent.gameObject);
                focus_objects.Add(m_removal_button_label.transform.parent.gameObject);

                m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        private void OnDestroy() {
            // Without this, the separately instantiated preview camera would remain after the
            // window is gone.
            if (m_camera != null) {
                Object.Destroy(m_camera.gameObject);
            }
        }

        /// <summary>
        /// プレビュー用のオブジェクトを持つインターフェースを取得
        /// </summary>
        protected virtual PreviewSettingElement GetPreviewSettingElement(FurnitureElement furniture) {
            // Virtual, so a subclass can pick a different preview element for the same furniture.
            return furniture.preview_element;
        }
    }

    /// <summary>
    /// Fills a UIClient step by step. Some managers are shared from the GuildRoomEditManager, and
    /// others are created new on each call.
    /// </summary>
    public class FurnitureControlUIClientBuilder : FurnitureControl.UIClientBuilder {
        FurnitureControl.UIClient m_client;
        GuildRoomEditManager m_manager;

        public FurnitureControlUIClientBuilder(GuildRoomEditManager manager) {
            m_manager = manager;
        }

        /// <summary>
        /// Must be called before any Set method, because they all write into m_client.
        /// </summary>
        public void CreateUIClient() {
            m_client = FurnitureControl.UIClient.Create();
        }
        
        public void SetSelectFurnitureManager() {
            m_client.select_furniture_manager = new FurnitureControl.SelectFurnitureObjectManager();
        }

        public void SetRemovalManager() {
            // A new RemovalManager built on the shared edit, move and warehouse managers, so
            // removal acts on the same room state as editing.
            m_client.removal_manager = new RemovalManager(m_manager.edit_manager, m_manager.move_manager, m_manager.warehouse_manager);
        }

        public void SetEditManager() {
            // The edit, move and warehouse setters pass on the manager's own instances rather than
            // creating copies.
            m_client.edit_manager = m_manager.edit_manager;
        }

        public void SetMoveManager() {
            m_client.move_manager = m_manager.move_manager;
        }

        public void SetWarehouseManager() {
            m_client.warehouse_manager = m_manager.warehouse_manager;
        }

        public void SetPlacementAccessoryManager() {
            // A new accessory placement manager bound to the shared edit and warehouse managers.
            m_client.placement_accessory_manager = new FurnitureControl.PlacementAccessoryManager(m_manager.edit_manager, m_manager.warehouse_manager);
        }

        public void SetStatusManager() {
            m_client.status_manager = new GuildRoom.HousingStatusManager();
        }

        public void SetRotateAccessoryManager() {
            m_client.rotate_accessory_manager = new FurnitureControl.RotateAccessoryManager();
        }

        /// <summary>
        /// Returns null if CreateUIClient was never called; setters that were not called leave
        /// their fields unset.
        /// </summary>
        public FurnitureControl.UIClient GetUIClient() {
            return m_client;
        }
    }
}
