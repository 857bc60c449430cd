/*
 * Shows a model-room picker window: a list of room bars, an enter button, and a shared menu bar
 * whose button actions the caller supplies. Awake sets up the labels, wires the enter button and
 * the bar click handler, and leaves the enter button disabled. Clicking a bar stores its field
 * number on the injected manager and enables the enter button. The manager must be set through
 * SetGoModelRoomManager before any bar or enter click, because both handlers use it without a null
 * check. Entering hides the window behind a yes/no dialog, then either starts the room transition
 * and destroys the window or shows the window again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
    public class ModelRoomMenuWindow : UiPanelControl
    {
        // ビルドパス : Assets/Resources/Prefabs/UI/MyRoom/ModelRoomMenu/ModelRoomMenu.prefab
        public static ModelRoomMenuWindow Create()
        {
            // Instantiates the prefab below the UI root path and returns its ModelRoomMenuWindow
            // component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "/MyRoom/ModelRoomMenu/ModelRoomMenu").GetComponent<ModelRoomMenuWindow>();
        }

        //----------------------------------------------------------------------
        // 初期化
        //----------------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();

            // The enter button's click action is attached here. It runs ClickEnterRoomButton,
            // which reads the manager's field number.
            m_enter_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickEnterRoomButton;
            m_enter_room_button.SetPanelControl(this);

            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.lobby_999012);
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.lobby_999013);
            m_enter_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.lobby_999014);

            // Each bar click goes to ClickModelRoomBar, which copies that bar's field number to
            // the manager.
            m_model_room_list.SetBarClickAction(ClickModelRoomBar);

            // 部屋決定ボタン、スクロールのアイテムタップ後活性化する
            m_enter_room_button.is_enabled = false;
        }

        /// <summary>
        /// Set this before the window receives input. Both click handlers dereference the manager
        /// directly.
        /// </summary>
        public void SetGoModelRoomManager(IGoModelRoomManager go_model_room_manager)
        {
            m_go_model_room_manager = go_model_room_manager;
        }

        /// <summary>
        /// These setters only pass the caller's actions through to the shared menu UI. The window
        /// adds no logic of its own.
        /// </summary>
        public void SetHousingButtonCommand(System.Action dst)
        {
            m_menu_ui.SetHousingButtonCommand(dst);
        }

        public void SetPermissionButtonCommand(System.Action dst)
        {
            m_menu_ui.SetPermissionButtonCommand(dst);
        }

        public void SetRoomChangeButtonCommand(System.Action dst)
        {
            m_menu_ui.SetRoomChangeButtonCommand(dst);
        }

        public void SetCloseButtonCommand(System.Action dst)
        {
            m_menu_ui.SetCloseButtonCommand(dst);
        }

        public void SetModelRooms(ModelRoomBar.BarMetaData[] meta_datas)
        {
            // Replacing the metadata changes the list's bars, so focus is rebuilt below to include
            // the new bar objects.
            m_model_room_list.meta_datas = meta_datas;

            // Asks the list to select its first bar, so a room is chosen without user input.
            m_model_room_list.FirstBarClick();

            UpdateFocus();
        }

        private void Start()
        {
            // Builds an initial focus set, so focus exists even if SetModelRooms is never called.
            UpdateFocus();
        }

        //----------------------------------------------------------------------
        // フォーカス更新
        //----------------------------------------------------------------------
        private void UpdateFocus()
        {
            // The previous focus object is destroyed first, so repeated calls leave only one focus
            // component alive.
            if (null != m_focus)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Focus objects are collected in a fixed order: top menu buttons, then the list's
            // bars, then the enter button, then the lower menu buttons.
            var out_objects = new List<GameObject>
            {
                m_menu_ui.model_room_button.gameObject,
                m_menu_ui.shop_button.gameObject,
                m_menu_ui.close_button.gameObject
            };

            out_objects.AddRange(m_model_room_list.GetFocusObjects());

            out_objects.AddRange(new[]
            {
                m_enter_room_button.gameObject,
                m_menu_ui.housing_button.gameObject,
                m_menu_ui.permission_button.gameObject,
                m_menu_ui.room_change_button.gameObject,
            });

            return out_objects.ToArray();
        }

        //----------------------------------------------------------------------
        // 終了
        //----------------------------------------------------------------------
        public override void OnChildClick(GameObject component)
        {
            var command = component.GetComponent<ButtonCommandComponent>();
            var collider = component.GetComponent<Collider>();

            // An object without an enabled collider is ignored, even if it carries a command.
            if (null == collider || !collider.enabled)
            {
                return;
            }

            if (null != command)
            {
                command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key is treated as a click on the close button, so it passes through the
            // same collider check.
            OnChildClick(m_menu_ui.close_button.gameObject);
        }

        //----------------------------------------------------------------------
        // 部屋リストのボタン
        //----------------------------------------------------------------------
        private void ClickModelRoomBar(BarBase bar)
        {
            // The cast assumes every bar carries ModelRoomBar.BarMetaData. Any other metadata type
            // throws an InvalidCastException.
            var meta_data = (ModelRoomBar.BarMetaData)bar.MetaData;
            m_go_model_room_manager.field_no = meta_data.field_no;
            m_enter_room_button.is_enabled = true;
        }

        //----------------------------------------------------------------------
        // 部屋に入る時のボタン
        //----------------------------------------------------------------------
        private void ClickEnterRoomButton()
        {
            // If the field number is not found, the name stays empty and the confirmation message
            // is formatted with a blank name.
            string field_jname = string.Empty;
            FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_go_model_room_manager.field_no);
            if (null != field)
            {
                field_jname = field.field_jname;
            }

            // 部屋に入っていいですか？
            var game_object = gameObject;
            // The callback checks the captured object with Unity's null comparison. That
            // comparison also treats an already destroyed window as null.
            YesNoWindowWithMultiMessage.Create((result) =>
                                               {
                                                   if (result)
                                                   {
                                                       m_go_model_room_manager.GoModelRoom();
                                                       if (null != game_object)
                                                       {
                                                           Destroy(game_object);
                                                       }
                                                   }
                                                   else
                                                   {
                                                       if (null != game_object)
                                                       {
                                                           game_object.SetActive(true);
                                                       }
                                                   }
                                               },
                                               StringTable.GetStringTable(StringTable.TableData.lobby_999015),
                                               string.Format(StringTable.GetStringTable(StringTable.TableData.lobby_999009), field_jname),
                                               StringTable.GetStringTable(StringTable.TableData.comm_999010),
                                               StringTable.GetStringTable(StringTable.TableData.comm_999001));

            // The window is hidden as soon as the dialog is created. From then on, only the dialog
            // callback can show it again or destroy it.
            gameObject.SetActive(false);
        }

        //----------------------------------------------------------------------
        // メンバー
        //----------------------------------------------------------------------
        [SerializeField] private MenuUI         m_menu_ui;
        [SerializeField] private UILabel        m_right_title_label;
        [SerializeField] private UILabel        m_message_label;
        [SerializeField] private BarListManager m_model_room_list;
        [SerializeField] private UITextButton   m_enter_room_button;

        /// <summary>
        /// This window owns the focus component and replaces it on each UpdateFocus.
        /// </summary>
        private UIFocusableComponent   m_focus;
        private IGoModelRoomManager    m_go_model_room_manager;
    }
}
