/*
 * Shows the room-change menu: a MenuUI of navigation buttons, a bar list of rooms and a room-buy
 * button, with their labels filled from the string table in Awake. Callers inject behaviour
 * through the Set...Command methods. Menu actions are forwarded to MenuUI, while bar and buy
 * clicks are wrapped so the window destroys itself after the caller's callback runs. Focus is
 * rebuilt whenever the room list changes. Clicks and the back key reach ButtonCommandComponent
 * instances through OnChildClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
    public class RoomChangeMenuWindow : UiPanelControl
    {
        [SerializeField] private MenuUI m_menu_ui;
        [SerializeField] private UILabel m_right_title_label;
        [SerializeField] private UILabel m_message_label1;
        [SerializeField] private UILabel m_message_label2;
        [SerializeField] private UITextButton m_room_buy_button;
        [SerializeField] private BarListManager m_bar_list;

        private UIFocusableComponent m_focus;

        public RoomChangeMenuWindow()
        {
        }

        /// <summary>
        /// Instantiates the prefab under the UI root; callers then set commands and rooms on the
        /// returned component.
        /// </summary>
        public static RoomChangeMenuWindow Create()
        {
            return CommonApiBase
                .CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/MyRoom/RoomChangeMenuWindow.prefab")
                .GetComponent<RoomChangeMenuWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5148);
            m_message_label1.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5149);
            m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5150);
            m_room_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5151);
            // The buy button gets an ActionCommandComponent with no action yet, and
            // SetRoomBuyButtonCommand fills that action in later, so it relies on Awake having run
            // first.
            m_room_buy_button.gameObject.AddComponent<ActionCommandComponent>();
            m_room_buy_button.SetPanelControl(this);
            // Bars come and go with the list, so focus is rebuilt every time the list reports a
            // change.
            m_bar_list.list_chagne_event = UpdateFocus;
        }

        public void SetHousingButtonCommand(Action dst)
        {
            m_menu_ui.SetHousingButtonCommand(dst);
        }

        public void SetPermissionButtonCommand(Action dst)
        {
            m_menu_ui.SetPermissionButtonCommand(dst);
        }

        public void SetModelRoomButtonCommand(Action dst)
        {
            m_menu_ui.SetModelRoomButtonCommand(dst);
        }

        public void SetCloseButtonCommand(Action dst)
        {
            m_menu_ui.SetCloseButtonCommand(dst);
        }

        /// <summary>
        /// Assigning the metadata repopulates the bar list, and focus is rebuilt at once so the new
        /// bars can be reached.
        /// </summary>
        public void SetRooms(RoomBar.BarMetaData[] meta_datas)
        {
            m_bar_list.meta_datas = meta_datas;
            UpdateFocus();
        }

        public void SetRoomBarCommand(Action<RoomBar.BarMetaData> dst)
        {
            // The clicked bar's MetaData is cast back to RoomBar.BarMetaData and passed to the
            // callback before the window is destroyed, so the callback must not expect this window
            // to stay alive.
            m_bar_list.SetBarClickAction((bar) =>
            {
                var meta_data = (RoomBar.BarMetaData)bar.MetaData;
                dst(meta_data);
                Destroy(gameObject);
            });
        }

        public void SetRoomBuyButtonCommand(Action dst)
        {
            m_room_buy_button
                .GetComponent<ActionCommandComponent>().
                action = () =>
                {
                    dst();
                    Destroy(gameObject);
                };
        }

        private void Start()
        {
            UpdateFocus();
        }

        private void UpdateFocus()
        {
            // The previous focus object is destroyed first, so repeated rebuilds leave only the
            // newest focus set in place.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        /// <summary>
        /// Focus order is the four top menu buttons, then every room bar, then the buy button, then
        /// the housing and permission buttons; with no rooms the bar section is simply empty.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            var objects = new List<GameObject>()
            {
                m_menu_ui.room_change_button.gameObject,
                m_menu_ui.model_room_button.gameObject,
                m_menu_ui.shop_button.gameObject,
                m_menu_ui.close_button.gameObject,
            };
            objects.AddRange(m_bar_list.GetFocusObjects());
            objects.Add(m_room_buy_button.gameObject);
            objects.AddRange(new GameObject[]
            {
                m_menu_ui.housing_button.gameObject,
                m_menu_ui.permission_button.gameObject
            });
            return objects.ToArray();
        }

        public override void OnChildClick(GameObject component)
        {
            // Children without a ButtonCommandComponent are ignored.
            var button_command = component.GetComponent<ButtonCommandComponent>();
            if (button_command != null)
            {
                button_command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // Back behaves exactly like clicking the close button, so it runs whatever
            // SetCloseButtonCommand installed.
            OnChildClick(m_menu_ui.close_button.gameObject);
        }
    }
}
