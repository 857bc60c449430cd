/*
 * A purchase dialog for seeds. The caller fills the scrolling bar list through SetSeeds and shows
 * the held amount through SetPossessionG. Awake builds a SelectSeedSet and hands it to the bar
 * list's SeedBuyBarCommand, so it shares the selection that select_seed reads; that property works
 * only after Awake. Buy, close or the back key invokes the stored callback with true or false and
 * then destroys the window, and the callback can read select_seed while it runs. The focus list is
 * rebuilt each time the set of bars changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBuyWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "SeedBuyWindow";

        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_close_button_label;
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private UILabel m_item_name_label;
        [SerializeField]
        private UILabel m_description_label;
        [SerializeField]
        private UILabel m_cost_label;
        [SerializeField]
        private UILabel m_cost_value_label;
        [SerializeField]
        private UILabel m_possession_g_label;
        [SerializeField]
        private UILabel m_possession_g_value_label;
        [SerializeField]
        private UILabel m_time_label;
        [SerializeField]
        private UILabel m_time_value_label;
        [SerializeField]
        private UILabel m_buy_button_label;
        [SerializeField]
        private BarListManager m_bar_list;
        [SerializeField]
        private GameObject m_scroll_collider;

        /// <summary>
        /// Shared with the bar command, so a bar selection and select_seed see the same seed id.
        /// </summary>
        private SelectSeedSet m_select_seed_set;
        /// <summary>
        /// Set to null after it is first invoked, so one window reports at most one result.
        /// </summary>
        private System.Action<bool> m_callback;
        /// <summary>
        /// Created by UpdateFocus; the previous instance's GameObject is destroyed before a new one
        /// is made, so only the latest focus set stays alive.
        /// </summary>
        private UIFocusableComponent m_focus;

        public SeedBuyWindow()
        {
        }

        public string left_title_text
        {
            set
            {
                this.m_left_title_label.text = value;
            }
        }

        public string right_title_text
        {
            set
            {
                this.m_right_title_label.text = value;
            }
        }

        public System.Action<bool> callback
        {
            set
            {
                this.m_callback = value;
            }
        }

        /// <summary>
        /// Returns the id last passed to SetSeedInfo, or 0 if no seed was chosen.
        /// </summary>
        public int select_seed
        {
            get
            {
                return this.m_select_seed_set.select_seed_id;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.m_select_seed_set = new SelectSeedSet(this.m_item_name_label, this.m_description_label, this.m_cost_value_label, this.m_time_value_label);
            this.m_bar_list.bar_command = new SeedBuyBarCommand(this.m_select_seed_set);
        }

        private void Start()
        {
            // The close and buy buttons are the parents of their labels. Attaching
            // UiComponentControl with this panel routes their clicks to OnChildClick, which
            // compares against the same parent objects.
            this.m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            this.m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.close);
            this.m_cost_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildRoom_PayAmount);
            this.m_possession_g_label.text = StringTable.GetStringTable(StringTable.TableData.kShopAssetG);
            this.m_time_label.text = StringTable.GetStringTable(StringTable.TableData.kSeedBuyWindow_Time);
            this.m_buy_button_label.text = StringTable.GetStringTable(StringTable.TableData.buy);
            this.m_buy_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            // Focus is built here as well, so the buttons are focusable even if SetSeeds is never
            // called.
            this.UpdateFocus();
        }

        public void SetPossessionG(int value)
        {
            // The kShopAsset text has its surrounding double quotes removed before it is used as a
            // format string, and value fills placeholder 0.
            this.m_possession_g_value_label.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.kShopAsset)), value);
        }

        public void SetSeeds(int[] seed_ids, int default_select_seed)
        {
            // One bar per seed id, in the same order, so bar index i matches seed_ids[i] and the
            // FindIndex below can select by index. An empty array gives an empty list and no
            // selection.
            var meta_datas = new SeedBuyBar.BarMetaData[seed_ids.Length];
            for (var i = meta_datas.Length - 1; i >= 0; --i)
                meta_datas[i] = new SeedBuyBar.BarMetaData { seed_id = seed_ids[i] };
            this.m_bar_list.meta_datas = meta_datas;
            // With ids {3, 7, 9} and default 7, bar 1 is clicked. If there are duplicates, the
            // first match wins. An id that is not in the list gives -1, so nothing is selected and
            // the detail labels are left as they are.
            var select_index = System.Array.FindIndex(seed_ids, seed => seed == default_select_seed);
            if (select_index >= 0)
                this.m_bar_list.BarClick(select_index);
            // The bar objects have just been replaced, so the focus list is rebuilt.
            this.UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            // The callback is set to null before Destroy, which Unity defers to the end of the
            // frame. A second click in that frame therefore reports nothing.
            if (component == this.m_close_button_label.transform.parent.gameObject)
            {
                if (this.m_callback != null)
                    this.m_callback(false);
                this.m_callback = null;
                Destroy(this.gameObject);
            }
            else if (component == this.m_buy_button_label.transform.parent.gameObject)
            {
                if (this.m_callback != null)
                    this.m_callback(true);
                this.m_callback = null;
                Destroy(this.gameObject);
            }
        }

        public override void OnBackKey()
        {
            this.OnChildClick(this.m_close_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
            List<GameObject> objects = new List<GameObject>();
            objects.AddRange(this.m_bar_list.GetFocusObjects());
            objects.Add(this.m_buy_button_label.transform.parent.gameObject);
            objects.Add(this.m_close_button_label.transform.parent.gameObject);
            objects.Add(this.m_scroll_collider);
            if (null != this.m_focus)
                Destroy(this.m_focus.gameObject);
            // Focus order: the bars first, then buy, close and the scroll collider.
            this.m_focus = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// Holds the chosen seed id and the window's four detail labels, and rewrites those labels
        /// on each selection.
        /// </summary>
        public class SelectSeedSet : ISelectSeedSet
        {
            private int m_select_seed_id;
            private UILabel m_item_name_label;
            private UILabel m_description_label;
            private UILabel m_cost_value_label;
            private UILabel m_time_value_label;

            public SelectSeedSet(UILabel item_name_label, UILabel description_label, UILabel cost_value_label, UILabel time_value_label)
            {
                this.m_item_name_label = item_name_label;
                this.m_description_label = description_label;
                this.m_cost_value_label = cost_value_label;
                this.m_time_value_label = time_value_label;
            }

            public int select_seed_id
            {
                get
                {
                    return this.m_select_seed_id;
                }
            }

            public void SetSeedInfo(int seed_id)
            {
                // The id is stored before the lookup. An id missing from the seed table still
                // becomes the selection, but the labels keep their earlier text.
                this.m_select_seed_id = seed_id;
                var element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(seed_id);
                if (null == element)
                    return;
                this.m_item_name_label.text = element.name;
                this.m_description_label.text = element.description;
                this.m_cost_value_label.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.kShopAsset)), element.cost);
                // Kind 2 shows two durations from the lottery data for lottery_id_field_fish;
                // other kinds show harvest_time. Casting TotalMinutes to int truncates, so 90.5
                // minutes shows as 90.
                if(element.kind == 2)
                {
                    System.TimeSpan slt, ffl;
                    GlobalResources.GLOBAL_RESOURCES.guildRoomSeedLotteryData.GetFishTime(element.lottery_id_field_fish, out slt, out ffl);
                    this.m_time_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.kSeedBuyWindow_TimeValueHelvetic), (int)slt.TotalMinutes, (int)ffl.TotalMinutes);
                }
                else
                {
                    this.m_time_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.kSeedBuyWindow_TimeValue), (int)element.harvest_time.TotalMinutes);
                }
            }
        }
    }
}
