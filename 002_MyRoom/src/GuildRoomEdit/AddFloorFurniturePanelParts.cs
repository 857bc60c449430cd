/*
 * Holds the bars, placement data and menu window used to add and place floor furniture in the
 * guild room editor. AddFurnitureBar shows a remaining count, and its command calls the base
 * ChangeWindowBarCommand only while that count is above zero. DeployFurnitureMenuWindow attaches
 * window-change components to its buttons in Awake and the close, click-routing and focus setup in
 * Start. SetWindowFactory must therefore run after Awake. FloorPlaceInfo turns a grid cell plus
 * rotation into a world position. FloorFurniturePlacementBarCommand uses that position to aim the
 * preview camera and a highlight effect at the selected furniture.
 */
using UnityEngine;

namespace GuildRoomEdit
{ 
    public class AddFurnitureBar : BarBase
    {
        public static readonly string kResourcePath = "Guild/02_GuildRoom/EditPanel/AddFloorFurniturePanelParts/AddFurnitureBar";

        [SerializeField]
        private UILabel m_name_label;
        [SerializeField]
        private UILabel m_rest_amount_label;

        // 外からのデータ取得用
        public class BarMetaData
        {
            /// <summary>
            /// Zero or below greys out the bar's name and makes AddFurnitureBarCommand ignore
            /// clicks.
            /// </summary>
            public int rest_amount;
        }
        // 内部で使うデータ保持用
        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // Any type other than BarMetaData throws InvalidCastException here. A null value
                // casts, but then the next line throws NullReferenceException.
                m_meta_data = (BarMetaData)value;

                m_name_label.color = m_meta_data.rest_amount > 0 ? Color.white : Color.gray;
                // The table entry is used as a composite format string with the count as its only
                // argument, so it must be a valid format string or string.Format throws.
                m_rest_amount_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CMN_0048), m_meta_data.rest_amount);
            }
        }

        /// <summary>
        /// The name is set once here, while colour and count follow every MetaData assignment, so
        /// the two can happen in either order.
        /// </summary>
        private void Start()
        {
            m_name_label.text = StringTable.GetStringTable(StringTable.TableData.CMN_0031);
        }
    }

    public class AddFurnitureBarCommand : ChangeWindowBarCommand
    {
        public AddFurnitureBarCommand() { }
        public AddFurnitureBarCommand(GameObject window_object, int next_window_type) : base(window_object, next_window_type) { }

        public override void Execute(BarBase bar)
        {
            // Throws if the clicked bar's MetaData is not an AddFurnitureBar.BarMetaData, or
            // NullReferenceException on the next line if it is null.
            AddFurnitureBar.BarMetaData meta_data = (AddFurnitureBar.BarMetaData)bar.MetaData;

            // A zero or negative count turns the click into a no-op, matching the grey name
            // AddFurnitureBar shows.
            if (meta_data.rest_amount <= 0)
            {
                return;
            }

            base.Execute(bar);
        }
    }


    /// <summary>
    /// A ceiling or wall placement is identified by one slot number instead of grid coordinates.
    /// </summary>
    public class CeilingWallPlaceInfo
    {
        public GuildRoom.Furniture furniture;
        public int placement_no;
    }

    /// <summary>
    /// A floor placement is a grid cell (placement_x, placement_z) plus a rotation in degrees.
    /// </summary>
    public class FloorPlaceInfo
    {
        public GuildRoom.Furniture furniture;
        public int placement_x = 0;
        public int placement_z = 0;
        public int angle = 0;

        public Vector3 GetPosition(Grid3DConverter converter)
        {
            // A 1x1 footprint is the fallback when the furniture has no element data; furniture
            // itself must be non-null.
            float width = 1f;
            float length = 1f;
            {
                var element = furniture.furniture_element;
                if (null != element)
                {
                    width = element.grid_width;
                    length = element.grid_height;
                }
            }

            // Integer division picks odd quarter turns. For example, 90 gives 1 and swaps, 180
            // gives 2 and keeps, 270 gives 3 and swaps, and 135 also gives 1 and swaps. A negative
            // angle such as -90 gives -1 % 2 == -1, so it does not swap.
            if (angle / 90 % 2 == 1)
            {
                // An element 2 wide and 3 long at angle 90 ends up as width 3 and length 2.
                var w = width;
                width = length;
                length = w;
            }

            // The cell position from the converter plus the converter's offset for the rotated
            // footprint gives the point the preview camera and highlight effect aim at.
            var position = converter.GetPosition(placement_x, placement_z);
            position += converter.GetCenterLocalPosition(width, length);
            return position;
        }
    }

    /// <summary>
    /// Pairs a placement record with the scene object created for it.
    /// </summary>
    public class FloorObject
    {
        public FloorPlaceInfo place_info;
        public GameObject game_object;
    }


    public class PlacementData
    {
        public GuildRoom.Furniture ceiling_pattern = null;
        public GuildRoom.Furniture wall_pattern = null;
        public GuildRoom.Furniture floor_pattern = null;

        public CeilingWallPlaceInfo[] ceilings = null;
        public CeilingWallPlaceInfo[] walls = null;
        public FloorPlaceInfo[] floors = null;

        /// <summary>
        /// Always returns three entries, in the order ceiling, wall, floor. Callers index by
        /// position, so the order must not change.
        /// </summary>
        public string[] GetPatternResourcePaths()
        {
            // A slot stays empty when its pattern or that pattern's element is null.
            string[] paths =
            {
                string.Empty,
                string.Empty,
                string.Empty
            };

            if (null != ceiling_pattern)
            {
                var element = ceiling_pattern.furniture_element;
                if (null != element)
                {
                    paths[0] = element.resource_path;
                }
            }
            if (null != wall_pattern)
            {
                var element = wall_pattern.furniture_element;
                if (null != element)
                {
                    paths[1] = element.resource_path;
                }
            }
            if (null != floor_pattern)
            {
                var element = floor_pattern.furniture_element;
                if (null != element)
                {
                    paths[2] = element.resource_path;
                }
            }

            return paths;
        }
    }

    public class DeployFurnitureMenuWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "Guild/02_GuildRoom/EditPanel/AddFloorFurniturePanelParts/DeployFurnitureMenuWindow";
        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_deploy_menu_button_label;
        [SerializeField]
        private UILabel m_reset_clear_menu_button_label;
        [SerializeField]
        private UILabel m_publish_menu_button_label;
        [SerializeField]
        private UILabel m_close_button_label;
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private UILabel m_ceiling_button_label;
        [SerializeField]
        private UILabel m_wall_button_label;
        [SerializeField]
        private UILabel m_floor_button_label;
        [SerializeField]
        private UILabel m_furniture_list_button_label;

        private UIFocusableComponent m_focus;

        /// <summary>
        /// Each button is the parent of its label, which is why every component goes on
        /// transform.parent. Deploy and close get no ChangeWindowComponent here.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // リセット／クリアボタン
            m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.ResetClearMenu);

            // 公開ボタン
            m_publish_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.PublishMenu);

            // 床ボタン
            m_floor_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.FloorPlacementWindow);

            // 天井ボタン
            m_ceiling_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.CeilingPlacementWindow);

            // 壁ボタン
            m_wall_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.WallPlacementWindow);

            // 家具一覧ボタン
            m_furniture_list_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
                .Set(this.gameObject, (int)IWindowFactory.Create.FurnitureListWindow);
        }

        /// <summary>
        /// Reads the components added in Awake, so calling this before Awake gives null from
        /// GetComponent and throws. Only the six window-changing buttons receive the factory.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            m_reset_clear_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_publish_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_floor_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_ceiling_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_wall_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_furniture_list_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        // Use this for initialization
        void Start()
        {
            // 閉じるボタン
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>()
                .destroy_object = this.transform.parent.gameObject;

            // 設置ボタン
            m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // リセット／クリアボタン
            m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 公開ボタン
            m_publish_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 閉じるボタン
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 床ボタン
            m_floor_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 天井ボタン
            m_ceiling_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 壁ボタン
            m_wall_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 家具一覧ボタン
            m_furniture_list_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // テキスト設定
            m_left_title_label.text                     = StringTable.GetStringTable(StringTable.TableData.CMN_0027);
            m_deploy_menu_button_label.text             = StringTable.GetStringTable(StringTable.TableData.CMN_0028);
            m_reset_clear_menu_button_label.text        = StringTable.GetStringTable(StringTable.TableData.CMN_0029);
            m_publish_menu_button_label.text            = StringTable.GetStringTable(StringTable.TableData.CMN_0030);
            m_close_button_label.text                   = StringTable.GetStringTable(StringTable.TableData.CANCEL);
            m_right_title_label.text                    = StringTable.GetStringTable(StringTable.TableData.CMN_0028);
            m_ceiling_button_label.text                 = StringTable.GetStringTable(StringTable.TableData.CMN_0033);
            m_wall_button_label.text                    = StringTable.GetStringTable(StringTable.TableData.CMN_0034);
            m_floor_button_label.text                   = StringTable.GetStringTable(StringTable.TableData.CMN_0035);
            m_furniture_list_button_label.text          = StringTable.GetStringTable(StringTable.TableData.CMN_0038);

            // Runs after every button is labelled and wired, so the focus list covers the finished
            // buttons.
            UpdateFocusObjects();
        }

        /// <summary>
        /// Clicks on children with no ButtonCommandComponent are ignored.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var command = component.GetComponent<ButtonCommandComponent>();
            if (null != command)
            {
                command.Execute();
            }
        }
        
        public override void OnBackKey()
        {
            // Back key reuses the close button's command, so it acts exactly like pressing cancel.
            // This throws NullReferenceException if no ButtonCommandComponent sits on that object.
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        private void UpdateFocusObjects()
        {
            // m_focus作成
            GameObject[] focus_objects = 
            {
                // 左
                m_deploy_menu_button_label.transform.parent.gameObject,
                m_reset_clear_menu_button_label.transform.parent.gameObject,
                m_publish_menu_button_label.transform.parent.gameObject,
                m_close_button_label.transform.parent.gameObject,

                // 右
                m_ceiling_button_label.transform.parent.gameObject,
                m_wall_button_label.transform.parent.gameObject,
                m_floor_button_label.transform.parent.gameObject,
                m_furniture_list_button_label.transform.parent.gameObject,
            };

            // Any earlier focus object is destroyed immediately before a new one is made, so
            // repeated calls leave only one.
            if (null != m_focus)
            {
                DestroyImmediate(m_focus.gameObject);
            }
            // The array order (left column's four buttons, then right column's four) is the order
            // handed to the focus component.
            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
        }
    }

    public class FloorFurniturePlacementBar : HighlightBarBase
    {
        public static readonly string kResourcePath = "Guild/02_GuildRoom/EditPanel/AddFloorFurniturePanelParts/FloorFurniturePlacementBar";

        [SerializeField]
        private UILabel m_name_label;

        public class BarMetaData
        {
            public FloorPlaceInfo place_info;
        }
        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                m_meta_data = (BarMetaData)value;

                // place_info and its furniture must be non-null. When the element is null, the
                // label keeps whatever text it had.
                var element = m_meta_data.place_info.furniture.furniture_element;
                if (null != element)
                {
                    m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CMN_0032), element.name);
                }
            }
        }
    }

    public class FloorFurniturePlacementBarCommand : IBarCommand
    {
        /// <summary>
        /// Every setter must be assigned before Execute. The removal manager is always used; the
        /// label only when an element exists; the camera and converter when previewing or placing
        /// the effect.
        /// </summary>
        private IRemovalManager m_removal_manager = null;
        private Camera m_preview_camera = null;
        private GameObject m_target_effect = null;
        /// <summary>
        /// Set while the effect is loading so that repeated clicks before the callback do not start
        /// a second effect.
        /// </summary>
        private bool m_effect_loading = false;
        /// <summary>
        /// Kept so the load callback and the select_place_info getter see the latest clicked
        /// placement.
        /// </summary>
        private FloorPlaceInfo m_select_place_info = null;
        private UILabel m_name_label = null;
        private Grid3DConverter m_converter = null;

        public IRemovalManager removal_manager
        {
            set { m_removal_manager = value; }
        }
        public Camera preview_camera
        {
            set { m_preview_camera = value; }
        }

        public FloorPlaceInfo select_place_info
        {
            get { return m_select_place_info; }
        }

        public UILabel name_label
        {
            set { m_name_label = value; }
        }

        public Grid3DConverter converter
        {
            set { m_converter = value; }
        }

        public void Execute(BarBase bar)
        {
            FloorFurniturePlacementBar.BarMetaData meta_data = (FloorFurniturePlacementBar.BarMetaData)bar.MetaData;

            // 削除用データのセット
            m_select_place_info = meta_data.place_info;
            // The removal manager always points at the most recently clicked furniture.
            m_removal_manager.furniture = meta_data.place_info.furniture;

            var element = meta_data.place_info.furniture.furniture_element;
            if (null != element)
            {
                // 家具名表示
                m_name_label.text = element.name;

                // プレビュー
                var preview_setting = element.preview_element;
                if (null != preview_setting)
                {
                    // PreviewSetting positions the camera first. The next steps scale that
                    // position away from the origin and then shift it onto the furniture.
                    preview_setting.PreviewSetting(m_preview_camera);

                    var translater = m_preview_camera.transform;
                    var current_position = translater.position;
                    // For example, a camera set to (0, 2, -4) becomes (0, 3, -6).
                    translater.position = current_position * 1.5f;

                    translater = m_preview_camera.transform;
                    current_position = translater.position;
                    // Adding a furniture position of (5, 0, 5) then gives (5, 3, -1), keeping the
                    // preview offset but centred on that furniture.
                    translater.position = current_position + meta_data.place_info.GetPosition(m_converter);
                }
            }

            // ハイライト設定
            if (m_target_effect)
            {
                // This branch runs only when the effect exists and Unity does not treat it as
                // destroyed. The effect is lifted 0.0625 above the computed furniture position.
                m_target_effect.transform.position = meta_data.place_info.GetPosition(m_converter) + new Vector3(0f, 0.0625f, 0f);
                // eulerAngles is world rotation, so this keeps the effect unrotated even though it
                // is a child of the camera.
                m_target_effect.transform.eulerAngles = Vector3.zero;
            }
            else if (!m_effect_loading)
            {
                // Creation is asynchronous: m_target_effect stays unset until the callback runs,
                // so a click before then only updates the selection the callback places it at.
                m_effect_loading = true;
                EffectManager.StartEffect
                (
                    (result) =>
                    {
                        // エフェクトをカメラの子にします。
                        result.autoDestroy = false;
                        result.transform.parent = m_preview_camera.transform;
                        // The flag is cleared before m_target_effect is assigned. Later clicks
                        // then take the first branch and move this same effect.
                        m_effect_loading = false;
                        m_target_effect = result.gameObject;
                        m_target_effect.transform.position = m_select_place_info.GetPosition(m_converter) + new Vector3(0f, 0.0625f, 0f);
                        m_target_effect.transform.eulerAngles = Vector3.zero;
                    },
                    "prefab/effect/prefab/ef_battle_field/pref/ef_sys_finder01",
                    0f,
                    0f
                );
            }
        }
    }
}
