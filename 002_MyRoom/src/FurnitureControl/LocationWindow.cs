/*
 * Drives the furniture location screen. Awake builds a preview camera under a pivot object and
 * wires the close, placement and rotation buttons to a LocationBarCommand, and the factory then
 * injects its window factory and the selection and rotation managers. SetFurniture turns the
 * furniture's location transforms into one bar per location, fills occupied slots from the saved
 * accessories, places the camera pivot and a marker effect, and shows the remaining amount.
 * Picking a bar runs the command, which updates the managers and the button states. Focus is
 * rebuilt whenever the bar list changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace FurnitureControl
{
	public class LocationWindow : UiPanelControl
	{
        public static readonly string kResourcePath = GameConstants.UI_PREFAB_PATH + "Guild/GuildRoom/locationwindow";

		#region [SerializeField] members

		[SerializeField]
		UILabel m_left_title_label;

		[SerializeField]
		UILabel m_rest_amount_label;

		[SerializeField]
		UILabel m_close_button_label;

		[SerializeField]
		UILabel m_right_title_label;

        [SerializeField]
        private BarListManager m_bar_list;

        [SerializeField]
        private GameObject m_camera_prefab;

        [SerializeField]
        private Transform m_top_left;

        [SerializeField]
        private Transform m_bottom_right;

        [SerializeField]
        private UILabel m_placement_button_label;

        [SerializeField]
        private UILabel m_rotation_button_label;
        #endregion //[SerializeField] members


        #region members

        Camera m_camera;

        GameObject m_camera_pivot;

        LocationBarCommand m_bar_command;

        EffectController m_target_effect;

        UIFocusableComponent m_focus;

        ISelectAccessoryManager m_select_accessory_manager;
        #endregion // members
        

		#region MonoBehaviour functions

		protected override void Awake()
		{
			base.Awake();


            // The camera is instantiated from the prefab, so the prefab must carry a Camera
            // component or the calls below fail on null.
            m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();

            var viewport = m_camera.GetComponent<UIViewport>();
            if (viewport != null)
            {
                // The viewport corners come from two scene anchors, so the preview renders inside
                // the rectangle between them, measured through the UI root camera when one is
                // found.
                viewport.topLeft = m_top_left;
                viewport.bottomRight = m_bottom_right;

                var ui_root = GameObject.Find(GameConstants.UI_ROOT_PATH + "UIRoot");
                if (ui_root != null)
                {
                    viewport.sourceCamera = ui_root.GetComponent<Camera>();
                }
            }


            m_camera_pivot = new GameObject("[GuildRoom:Furniture:LocationWindow][LocalScope]CameraPivt");
            // Parenting makes the camera's localPosition an offset from the pivot, so SetFurniture
            // can move and turn the whole rig by moving only the pivot.
            m_camera.transform.parent = m_camera_pivot.transform;

            m_rest_amount_label.text = string.Empty;


            m_placement_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildRoomLocationPlacementButtonLabel);

            m_rotation_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildRoomLocationRotationButtonLabel);

            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.kCloseButtonLabel);

            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildRoomLocationLeftTitle);


            // Each button is the parent object of its label; close and placement get window-change
            // components, and the rotation button gets an action component whose action is filled
            // in by SetRotateAccessoryManager.
            m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)ReturnOfWindowFactory.WindowIndex.kGuildRoomFurniture);
            m_placement_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)ReturnOfWindowFactory.WindowIndex.kGuildRoomFurniturePlacement);
            m_rotation_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            // The command is created here, so every Set method that touches m_bar_command must run
            // after Awake.
            m_bar_command = new LocationBarCommand();

            m_bar_command.placement_buttom_label = m_placement_button_label;
            m_bar_command.placement_buttom = m_placement_button_label.transform.parent.GetComponent<UIButton>();

            m_bar_command.rotation_buttom_label = m_rotation_button_label;
            m_bar_command.rotation_buttom = m_rotation_button_label.transform.parent.GetComponent<UIButton>();

            m_bar_list.bar_command = m_bar_command;
        }


        /// <summary>
        /// Call by the factory
        /// </summary>
        /// <param name="factory">Factory.</param>
        public void SetWindowFactory(IWindowFactory factory)
        {
            // Finds the change-window components Awake added, so it fails if called before Awake.
            m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }


        /// <summary>
        /// Call by the factory
        /// </summary>
        /// <param name="select_accessory_manager">Select accessory manager.</param>
        public void SetSelectAccessoryManager(ISelectAccessoryManager select_accessory_manager)
        {
            m_select_accessory_manager = select_accessory_manager;

            m_bar_command.select_accessory_manager = select_accessory_manager;
            // Clearing the selection leaves no location chosen, which Start relies on through
            // is_selected to keep the buttons inert until a bar is picked.
            select_accessory_manager.transform = null;
            select_accessory_manager.accessory = null;
        }


        /// <summary>
        /// Call by the factory
        /// </summary>
        /// <param name="rotate_accessory_manager">Rotate accessory manager.</param>
        public void SetRotateAccessoryManager(IRotateAccessoryManager rotate_accessory_manager)
        {
            m_bar_command.rotate_accessory_manager = rotate_accessory_manager;
            // Pressing the rotation button calls RotateAccessory on this manager, which Execute
            // has given the chosen bar's accessory.
            m_rotation_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = rotate_accessory_manager.RotateAccessory;
            rotate_accessory_manager.accessory = null;
        }


        /// <param name="furniture_object">Furniture object.</param>
        /// <param name="rest_amount">Rest amount.</param>
        public void SetFurniture(GuildRoomEdit.FurnitureObject furniture_object, int rest_amount)
        {
            var furniture_element = furniture_object.furniture_element;

            m_right_title_label.text = furniture_element.name;

            var locations = furniture_object.locations;

            LocationBar.BarMetaData[] meta_datas = new LocationBar.BarMetaData[locations.Length];

            // Fills the bars from last to first, giving 1-based placement numbers; three locations
            // yield placement_no 3, 2, 1 at indexes 2, 1, 0, each with an empty furniture id of 0.
            var index = meta_datas.Length - 1;

            while (index >= 0)
            {
                meta_datas[index] = new LocationBar.BarMetaData()
                {
                    accessory = new GuildRoom.Accessory()
                    {
                        furniture = new GuildRoom.Furniture()
                        {
                            id = 0,
                            uid = 0L
                        },
                        placement_no = index + 1,
                        angle = 0,
                    },
                    transform = locations[index]
                };

                --index;
            }


            if (furniture_object.furniture.accessorys != null)
            {
                foreach (var element in furniture_object.furniture.accessorys)
                {
                    // Saved accessories go into the slot matching their placement number, e.g.
                    // placement_no 2 replaces index 1; numbers past the last location are ignored.
                    var i = element.placement_no - 1;
                    if (i >= meta_datas.Length) { continue; }

                    meta_datas[i].accessory = element;
                }
            }

            m_bar_list.meta_datas = meta_datas;


            // The effect is kept with autoDestroy off, so it stays until OnDestroy removes it
            // through EffectManager.
            EffectManager.StartEffect(effect =>
            {

                m_target_effect = effect;

                m_target_effect.autoDestroy = false;

                m_target_effect.transform.position = furniture_object.target_effect_position;

            }, KnownEffectName.HIRATO, -1, 0);



            {

                // カメラの設定
                var local_pos = m_camera.transform.localPosition;
                // Moves the camera 1.5 times farther from the pivot along its current offset, e.g.
                // (0, 2, -4) becomes (0, 3, -6).
                local_pos = local_pos * 1.5f;

                m_camera.transform.localPosition = local_pos;
            }


            // 一旦プレビュー表示部を初期化
            if (m_camera_pivot != null)
            {
                m_camera_pivot.transform.position = furniture_object.transform.position;
                m_camera_pivot.transform.eulerAngles = furniture_object.transform.eulerAngles;
            }

            // Only has an effect once the StartEffect callback has stored an effect.
            if (m_target_effect != null)
            {
                m_target_effect.transform.position = furniture_object.target_effect_position;
            }


            var element1 = furniture_element.preview_element;
            if (element1 != null)
            {
                element1.PreviewSetting(m_camera);
            }

            m_rest_amount_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.kGuildRoomFurnitureSheets), rest_amount);

            // Lets the command take the remaining amount into account when it decides whether
            // placement is possible.
            m_bar_command.rest_amount = rest_amount;

            // The bar list has just been rebuilt, so the focus order has to be rebuilt to include
            // the new bars.
            UpdateFocus();
        }


        void Start()
		{
			// Start reads is_selected, so SetSelectAccessoryManager must have been called by then
			// or the check fails on a null manager.
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // ロケーションバーで設置が決定後は設置のボタンが有効になるので、ここでは無効にする
            m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
            // Both buttons start disabled and grey; LocationBarCommand.Execute re-enables them
            // when a bar is chosen.
            m_rotation_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;

            m_placement_button_label.color = Color.gray;
            m_rotation_button_label.color = Color.gray;


            // ロケーションバー側で未選択の場合は、その以外UIは無効化されている。
            // この画面遷移時、ロケーションバー側で未選択にしているので注意
            if (m_bar_command.is_selected == false)
            {
                m_placement_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                m_rotation_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            }


            UpdateFocus();
        }


        /// <summary>
        /// Only clicks on objects with a ButtonCommandComponent do anything; other children are
        /// ignored.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var button_command = component.GetComponent<ButtonCommandComponent>();
            if (button_command != null)
            {
                button_command.Execute();
            }
        }


        public override void OnBackKey()
        {
            // 「閉じる」相当の計算
            OnChildClick(m_close_button_label.transform.parent.gameObject);
        }


        void UpdateFocus()
        {
            var gameobjects = new List<GameObject>();
            gameobjects.AddRange(m_bar_list.GetFocusObjects());
            // Focus order is the bars first and the close button last; a previous focus object is
            // destroyed so only one is active.
            gameobjects.Add(m_close_button_label.transform.parent.gameObject);

            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(gameobjects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }


        void OnDestroy()
        {
            if (m_camera_pivot != null)
            {
                // Destroying the pivot also destroys the preview camera, since the camera is its
                // child.
                Destroy(m_camera_pivot);
            }

            if (m_target_effect != null)
            {
                // Needed because the effect was created with autoDestroy off.
                EffectManager.inst.RemoveEffect(m_target_effect);
            }
        }
        #endregion //MonoBehaviour functions
    }
}
