/*
 * A dialog for choosing how many shortening items to use at once. SetShorteningItem finds the
 * smallest count that brings finish_time to or before now and sets the counter to that value. Each
 * counter change goes through CounterCallback, which recomputes the shortened finish time and
 * re-checks the use button. finish_time must be set before SetShorteningItem; SetPossessionAmount
 * can be called at any time. The result callback fires before the window is destroyed, so
 * use_amount can still be read inside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningItemWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "GUI/GuildRoomField/ShorteningItemWindow";

        [SerializeField]
        UILabel m_title_label;
        [SerializeField]
        UILabel m_message_label;
        [SerializeField]
        UILabel m_possession_label;
        [SerializeField]
        UILabel m_possession_value_label;
        [SerializeField]
        UILabel m_use_label;
        [SerializeField]
        UILabel m_use_value_label;
        [SerializeField]
        UILabel m_befor_bar_name_label;
        [SerializeField]
        UILabel m_befor_bar_time_label;
        [SerializeField]
        UILabel m_arrow_label;
        [SerializeField]
        UILabel m_after_bar_name_label;
        [SerializeField]
        UILabel m_after_bar_time_label;
        [SerializeField]
        UILabel m_use_button_label;
        [SerializeField]
        UILabel m_cancel_button_label;
        [SerializeField]
        CountUpDown m_counter;

        Action<bool> m_callback;
        DateTime m_finish_time;
        DateTime m_shortening_finish_time;
        /// <summary>
        /// This is the reduction from one item. The chosen count multiplies it.
        /// </summary>
        TimeSpan m_shortening_value;
        int m_possession_amount;

        UIFocusableComponent m_focus;


        public string bar_name_text
        {
            set { m_befor_bar_name_label.text = m_after_bar_name_label.text = value; }
        }
        public Action<bool> callback
        {
            set { m_callback = value; }
        }
        public DateTime finish_time
        {
            set { m_finish_time = value; }
        }
        public int use_amount
        {
            // This is the counter's current value, which is the number of items the user has
            // selected.
            get { return m_counter.now_value; }
        }

        protected override void Awake()
        {
            base.Awake();

            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4773);//短縮
            m_possession_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4888);//所持数
            m_use_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4889);//使用数
            m_arrow_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4890);//→

            m_use_button_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_4836);//使用する
            m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_2);//戻る

            // From here on, values reported by the counter drive CounterCallback.
            m_counter.call_back = CounterCallback;
        }

        public void SetShorteningItem(int item_no)
        {
            var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
            if (item_data == null)
                return;

            m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_4887), item_data.jpName);
            // generalValue1 is read as minutes per item.
            m_shortening_value = new TimeSpan(0, item_data.generalValue1, 0);
            m_shortening_finish_time = m_finish_time;

            // The loop subtracts one item's reduction at a time and stops at the first count that
            // reaches now. For example, with 100 minutes left and 30-minute items the times left
            // are 70, 40, 10 and then minus 20, so max is 4. If the timer has already passed, the
            // first step stops and max is 1. If 999 items never reach now, for instance with a
            // zero reduction, max stays 1.
            int max = 1, count = 1;

            while (count <= 999)
            {
                // After the loop this field holds the finish time minus count reductions, until
                // CounterCallback recomputes it.
                m_shortening_finish_time -= m_shortening_value;
                if (m_shortening_finish_time <= DateTime.Now)
                {
                    max = count;
                    break;
                }
                count++;
            }
            // The counter starts at its maximum, which is the count that fully finishes the timer.
            m_counter.max = max;
            m_counter.now_value = max;
        }

        public void SetPossessionAmount(int amount)
        {
            // The use button is re-checked here because the possessed amount may now be smaller or
            // larger than the selected count.
            m_possession_value_label.text = amount.ToString();
            m_possession_amount = amount;

            CheckUseButton();
        }

        void Start()
        {
            UpdateFocus();
        }

        void Update()
        {
            TimeSpan time = m_finish_time - DateTime.Now;
            UIButton use_button =
                m_use_button_label.transform.parent.GetComponent<UIButton>();
            // After expiry the button is disabled again on every frame, which overrides anything
            // CheckUseButton enabled.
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

            // A negative remaining time is shown as zero.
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
                Action<bool> callback = m_callback;
                m_callback = null;

                if (callback != null)
                {
                    callback(true);
                }

                Destroy(gameObject);
            }
        }

        public override void OnBackKey()
        {
            OnChildClick(m_cancel_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
            // Focus order is use, cancel, and then the counter's own focusable objects.
            var focus_objects = new List<GameObject>(new GameObject[]
            {
                m_use_button_label.transform.parent.gameObject,
                m_cancel_button_label.transform.parent.gameObject,
            });
            focus_objects.AddRange(m_counter.GetFocusObjects());


            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(),
                UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        private void CounterCallback(int now)
        {
            m_use_value_label.text = now.ToString();
            // The tick count is multiplied to scale the reduction. For example, a count of 3 with
            // 30-minute items gives the finish time minus 90 minutes.
            m_shortening_finish_time = m_finish_time - new TimeSpan(m_shortening_value.Ticks * now);

            CheckUseButton();
        }

        private void CheckUseButton()
        {
            // The possession check runs only when the platform setting or AcShopManager ignores
            // the AC shop. Otherwise the method returns and leaves the button's state untouched.
            if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
            {
                if (!AcShopManager.ignore_ac_shop)
                {
                    return;
                }
            }

            // For example, owning 2 items and selecting 3 disables the button and greys its label.
            bool use_enable = m_possession_amount >= m_counter.now_value;

            m_use_button_label.transform.parent.GetComponent<UIButton>().isEnabled = use_enable;
            m_use_button_label.color = use_enable ? Color.white : Color.gray;
        }
    }
}
