/*
 * Drives a window that lists shortening items under a live countdown. Awake creates the bar
 * command bound to this window, hands it to the scroll list and gives the cancel button a
 * window-change component. The shorten_manager setter and SetWindowFactory pass their values on to
 * that command and component, so they only work after Awake. SetShorteningItems fills the list,
 * and Update redraws the remaining time until finish_time every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
    public class ShorteningItemSelectWindow : UiPanelControl
    {
        /// <summary>
        /// Writes straight into m_bar_command, which is null before Awake, so setting this earlier
        /// throws.
        /// </summary>
        public IShortenManager shorten_manager { set { m_bar_command.shorten_manager = value; } }
        public DateTime finish_time { set { m_finish_time = value; } }

        public static readonly string kResourcePath = "Prefabs/Windows/Guild/GuildRoom/ShorteningItemSelectWindow";

        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UILabel m_time_label;
        [SerializeField]
        private UILabel m_message_label;
        [SerializeField]
        private UILabel m_cancel_button_label;
        [SerializeField]
        private BarListManager m_scroll_panel;

        private UIFocusableComponent m_focus;
        private DateTime m_finish_time;
        private ShorteningItemBarCommand m_bar_command;

        public ShorteningItemSelectWindow() { }

        protected override void Awake()
        {
            base.Awake();

            m_cancel_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 19);
            m_bar_command = new ShorteningItemBarCommand();
            m_bar_command.window_object = gameObject;
            m_scroll_panel.bar_command = m_bar_command;
            // Defaults to now, so the countdown shows zero until finish_time is set.
            m_finish_time = DateTime.Now;
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            m_cancel_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_bar_command.factory = factory;
        }

        public void SetShorteningItems(int[] items)
        {
            var meta_datas = new ShorteningItemBar.BarMetaData[items.Length];

            // Each index i takes items[i], keeping the array order. An empty array leaves the list
            // empty.
            for (int i = meta_datas.Length - 1; i >= 0; --i)
            {
                meta_datas[i] = new ShorteningItemBar.BarMetaData()
                {
                    item_no = items[i]
                };
            }

            m_scroll_panel.meta_datas = meta_datas;

            UpdateFocusObjects();
        }

        private void Start()
        {
            m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOM_SHORTENING_SELECT_TITLE);
            m_message_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOM_SHORTENING_SELECT_MESSAGE);
            m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);

            UpdateFocusObjects();
        }

        private void Update()
        {
            var remain = m_finish_time - DateTime.Now;

            // A finish time already past is clamped so the label never shows negative values.
            if (remain.TotalSeconds <= 0)
            {
                remain = new TimeSpan(0, 0, 0);
            }

            // Hours come from the truncated TotalHours, so they can exceed 23. For example, 1 day
            // 2 h 5 m 7 s left gives 26, 5 and 7.
            m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILDROOM_SHORTENING_SELECT_TIME_FORMAT), (int)remain.TotalHours, remain.Minutes, remain.Seconds);
        }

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
            // The back key behaves like pressing cancel.
            m_cancel_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        /// <summary>
        /// The focus order is list bars, then cancel. The old focus object is removed immediately
        /// so it is not duplicated in the same frame.
        /// </summary>
        private void UpdateFocusObjects()
        {
            var boxes = new List<GameObject>();
            boxes.AddRange(m_scroll_panel.GetFocusObjects());
            boxes.Add(m_cancel_button_label.transform.parent.gameObject);

            if (m_focus != null)
            {
                DestroyImmediate(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(boxes.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }
    }
}
