/*
 * A window that shows the time left until finish_time and a scrollable list of shortening bars.
 * Clicks run whatever ButtonCommandComponent sits on the clicked object. Awake creates one
 * ShorteningBarCommand and shares it with the list. The setters, SetWindowFactory and
 * SetSelectShorteningItemManager all write into that command, so they only work after Awake. Focus
 * is rebuilt from the list's objects whenever SetItems supplies new bars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "GUI/GuildRoomField/ShorteningWindow";

        [SerializeField]
        UILabel m_title_label;
        [SerializeField]
        UILabel m_harvest_label;
        [SerializeField]
        UILabel m_time_label;
        [SerializeField]
        UILabel m_message_label;
        [SerializeField]
        UILabel m_cancel_button_label;
        [SerializeField]
        BarListManager m_scroll_panel;

        /// <summary>
        /// This single command object is shared by every bar in the list and carries the settings
        /// passed to this window.
        /// </summary>
        ShorteningBarCommand m_bar_command;
        DateTime m_finish_time;

        UIFocusableComponent m_focus;


        public DateTime finish_time
        {
            set { m_finish_time = value; }
        }
        public string harvest_text
        {
            set { m_harvest_label.text = value; }
        }

        /// <summary>
        /// Like the two setters below, this forwards to m_bar_command, which exists only after
        /// Awake has run.
        /// </summary>
        public int item_buy_window
        {
            set
            {
                m_bar_command.item_buy_window = value;
            }
        }
        public int item_use_window
        {
            set
            {
                m_bar_command.item_use_window = value;
            }
        }
        public int item_lock_window
        {
            set
            {
                m_bar_command.item_lock_window = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // 戻るボタンにChangeWindowComponentを付与する
            m_cancel_button_label.transform.parent.gameObject
                .AddComponent<ChangeWindowComponent>().Set(gameObject, 0);

            // コマンドを作る
            m_bar_command = new ShorteningBarCommand();
            // Gives the bar commands a reference to this window's object.
            m_bar_command.window_object = gameObject;

            // リスト設定
            m_scroll_panel.bar_command = m_bar_command;
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            m_bar_command.factory = factory;

            // This relies on the ChangeWindowComponent that Awake added to the back button.
            m_cancel_button_label.transform.parent.gameObject
                .GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetSelectShorteningItemManager(ISelectShorteningItemManager select_shortening_item_manager)
        {
            m_bar_command.select_shortening_item_manager = select_shortening_item_manager;
        }

        /// <summary>
        /// Focus is rebuilt so that the newly created bars become focusable.
        /// </summary>
        public void SetItems(ShorteningBar.BarMetaData[] items)
        {
            m_scroll_panel.meta_datas = items;

            UpdateFocus();
        }

        /// <summary>
        /// Start connects the back button to this panel through UiComponentControl, sets the labels
        /// and builds focus. SetItems may rebuild that focus again later.
        /// </summary>
        void Start()
        {
            // 戻るボタンのパネルコントローラにthis;
            m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>()
                .panelControll = this;

            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4773);//短縮
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4774);
            m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_2);//戻る

            UpdateFocus();
        }

        void Update()
        {
            TimeSpan time = m_finish_time - DateTime.Now;

            // A negative remaining time is shown as zero.
            if (time.TotalSeconds < 0)
            {
                time = new TimeSpan(0, 0, 0);
            }
            m_time_label.text = CommonApi.GetRestTimeText(time, false);
        }

        public override void OnChildClick(GameObject component)
        {
            // Clicked objects without a ButtonCommandComponent are ignored.
            ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key runs the ButtonCommandComponent found on the back button.
            m_cancel_button_label.transform.parent.gameObject
                .GetComponent<ButtonCommandComponent>().Execute();
        }

        private void UpdateFocus()
        {

            // Focus order is the list's objects first, then the back button.
            List<GameObject> focus_objects = new List<GameObject>(m_scroll_panel.GetFocusObjects());
            focus_objects.Add(m_cancel_button_label.transform.parent.gameObject);

            if (m_focus != null)
            {
                // DestroyImmediate removes the old focus object before the replacement is created
                // in the same call.
                DestroyImmediate(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(),
                UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }
    }
}
