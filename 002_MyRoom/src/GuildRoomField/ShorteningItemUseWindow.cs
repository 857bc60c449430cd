/*
 * A confirmation dialog for using one time-shortening item. It shows the current countdown to
 * finish_time next to the countdown that would remain after the item's reduction. The user's
 * choice is reported once through a bool callback, and then the dialog destroys itself.
 * finish_time must be set before SetShorteningItem, because the shortened time is computed from
 * m_finish_time at that call. Update redraws both countdowns every frame against DateTime.Now.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningItemUseWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "GUI/GuildRoomField/ShorteningItemUseWindow";

        [SerializeField]
        UILabel m_title_label;
        [SerializeField]
        UILabel m_befor_bar_name_label;
        [SerializeField]
        UILabel m_befor_bar_time_label;
        [SerializeField]
        UILabel m_message_label1;
        [SerializeField]
        UILabel m_message_label2;
        [SerializeField]
        UILabel m_after_bar_name_label;
        [SerializeField]
        UILabel m_after_bar_time_label;
        [SerializeField]
        UILabel m_cancel_button_label;
        [SerializeField]
        UILabel m_use_button_label;

        /// <summary>
        /// Receives true when the user confirms and false when they cancel or press back. It is
        /// cleared after use so it runs at most once.
        /// </summary>
        Action<bool> m_callback;
        DateTime m_finish_time;
        /// <summary>
        /// Computed once in SetShorteningItem and never refreshed afterwards.
        /// </summary>
        DateTime m_shortening_finish_time;

        UIFocusableComponent m_focus;

        public string bar_name_text
        {
            set { m_befor_bar_name_label.text = m_after_bar_name_label.text = value; }
        }

        public string use_button_text
        {
            set { m_use_button_label.text = value; }
        }

        public Action<bool> callback
        {
            set { m_callback = value; }
        }

        public DateTime finish_time
        {
            set { m_finish_time = value; }
        }

        public void SetShorteningItem(int item_no)
        {
            var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
            // For an unknown item the message and the shortened time stay unset, so the after bar
            // counts down from a default DateTime and shows zero.
            if (item_data == null)
                return;

            m_message_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4834), item_data.jpName);
            // generalValue1 is read as minutes. For example, a finish time of 12:30 with a value
            // of 30 gives 12:00.
            m_shortening_finish_time = m_finish_time - new TimeSpan(0, item_data.generalValue1, 0);
        }

        void Start()
        {
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4773);// 短縮
            m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.STRING_4835);// を使用しますか？
            m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_2);// 戻る

            UpdateFocus();
        }

        void Update()
        {
            TimeSpan time = m_finish_time - DateTime.Now;
            UIButton use_button =
                m_use_button_label.transform.parent.GetComponent<UIButton>();

            // Once the original timer has run out, the use button is disabled and greyed. Nothing
            // in this class enables it again.
            if (time.TotalSeconds <= 0)
            {
                time = new TimeSpan(0, 0, 0);
                m_befor_bar_time_label.text = CommonApi.GetRestTimeText(time, false);


                use_button.isEnabled = false;
                m_use_button_label.color = Color.gray;
            }
            else
            {
                m_befor_bar_time_label.text = CommonApi.GetRestTimeText(time, false);
            }
            time = m_shortening_finish_time - DateTime.Now;


            // A reduction larger than the remaining time would give a negative span, so it is
            // clamped to zero.
            if (time.TotalSeconds >= 0)
            {
                m_after_bar_time_label.text = CommonApi.GetRestTimeText(time, false);
            }
            else
            {
                time = new TimeSpan(0, 0, 0);
                m_after_bar_time_label.text = CommonApi.GetRestTimeText(time, false);
            }
        }

        /// <summary>
        /// Buttons are identified by their label's parent object, so each label must be a direct
        /// child of its button.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if (component == m_cancel_button_label.transform.parent.gameObject)
            {
                if (m_callback != null)
                {
                    m_callback(false);
                    m_callback = null;
                }

                Destroy(gameObject);
            }
            else if (component == m_use_button_label.transform.parent.gameObject)
            {
                // The callback is copied and cleared before it is invoked, so a click raised from
                // inside the callback cannot run it a second time.
                Action<bool> callback = m_callback;
                m_callback = null;

                if (callback != null)
                {
                    callback(true);
                }

                Destroy(gameObject);
            }
        }

        /// <summary>
        /// The back key is handled exactly like the cancel button.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_cancel_button_label.transform.parent.gameObject);
        }

        /// <summary>
        /// Focus order is cancel first, then use. Any previous focus object is destroyed so
        /// repeated calls do not stack.
        /// </summary>
        private void UpdateFocus()
        {
            GameObject[] focus_objects = new GameObject[]
            {
                m_cancel_button_label.transform.parent.gameObject,
                m_use_button_label.transform.parent.gameObject,
            };

            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects,
                UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }
    }
}
