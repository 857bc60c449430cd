/*
 * Drives the ranking screen. InitPullDown fills four pull-down buttons and their label lookup
 * tables. The Set methods push the chosen search, job, period and ranking filters into the PvP,
 * GvG and league acquisition objects and keep the buttons in step. UpdateRankingList asks the
 * current acquisition to fetch, then fills the bar list, the player's own bar and the focus chain.
 * SetRankingListAcquisition must be called before any Set method, and SetRankingType before
 * UpdateRankingList. Each pull-down handler applies its filter and refreshes the list at once, and
 * clicking a bar opens a profile or team window.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PvPRanking
{
    public class RankingWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_search_type_label;
        [SerializeField]
        private PullDownListButton m_search_type_button;
        [SerializeField]
        private PullDownListButton m_job_type_button;
        [SerializeField]
        private PullDownListButton m_period_type_button;
        [SerializeField]
        private PullDownListButton m_ranking_type_button;
        [SerializeField]
        private UITextButton m_back_button;
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private BarListManager m_ranking_list;
        [SerializeField]
        private BarPageControl m_page_control;
        [SerializeField]
        private RankingBar m_my_ranking_bar;

        /// <summary>
        /// Focus controller rebuilt by UpdateFocus; it holds the one currently alive so that the
        /// old one can be destroyed before a new one is made.
        /// </summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// Key-to-label tables filled by InitPullDown; the Set methods look the label up here
        /// because the pull-down buttons select bars by their text.
        /// </summary>
        private CompactDictionary<SearchType, string> m_search_types = new CompactDictionary<SearchType, string>();
        private CompactDictionary<int, string> m_job_types = new CompactDictionary<int, string>();
        private CompactDictionary<PeriodType, string> m_period_types = new CompactDictionary<PeriodType, string>();
        private CompactDictionary<RankingType, string> m_ranking_types = new CompactDictionary<RankingType, string>();

        /// <summary>
        /// Source read by UpdateRankingList; only SetRankingType assigns it, to one of the three
        /// acquisitions below, so it is null until that call.
        /// </summary>
        private IRankingListAcquisition m_ranking_list_acquisition;
        private IPvPRankingAcquisition m_pvp_ranking_acquisition;
        private IGvGRankingAcquisition m_gvg_ranking_acquisition;
        private ILeagueRankingAcquisition m_league_ranking_acquisition;

        /// <summary>
        /// Holds the novice id until InitPullDown replaces it with the first job in the list, or
        /// keeps it when the list is empty.
        /// </summary>
        private int m_default_job_type = GameConstants.FEATURE_ID_NOVICE;
        /// <summary>
        /// Each is set by InitPullDown to the first entry of its pull-down; before that call it is
        /// the enum's zero value.
        /// </summary>
        private SearchType m_default_search_type;
        private PeriodType m_default_period_type;
        private RankingType m_default_ranking_type;

        public SearchType default_search_type
        {
            get
            {
                return m_default_search_type;
            }
        }

        public int default_job_type
        {
            get
            {
                return m_default_job_type;
            }
        }

        public PeriodType default_period_type
        {
            get
            {
                return m_default_period_type;
            }
        }

        public RankingType default_ranking_type
        {
            get
            {
                return m_default_ranking_type;
            }
        }

        /// <summary>
        /// Instantiates the window prefab under the UI root and returns its RankingWindow
        /// component.
        /// </summary>
        public static RankingWindow Create()
        {
            return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "UIPrefab/previous_duel/ranking_window", true).GetComponent<RankingWindow>();
        }

        /// <summary>
        /// Sets the fixed label texts, gives the back button an ActionCommandComponent so that
        /// SetBackButtonCommand can later attach an action to it, and routes bar clicks to
        /// ClickRankingBar.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_left_title_label.text = StringTable.GetStringTable((StringTable.TableData)1997);

            m_search_type_label.text = StringTable.GetStringTable((StringTable.TableData)1128);

            m_back_button.label_text = StringTable.GetStringTable((StringTable.TableData)1);
            m_back_button.SetPanelControl(this);
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();

            m_ranking_list.SetBarClickAction(ClickRankingBar);
        }

        /// <summary>
        /// Must run before the Set methods can sync the buttons, since they match against the label
        /// tables filled here.
        /// </summary>
        public void InitPullDown()
        {
            //検索タイプ
            UiListlItemParam[] search_pull_down = new UiListlItemParam[]{
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1128), SearchType.All),
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1129), SearchType.Feature)
            };

            for (int i = 0; i < search_pull_down.Length; i++)
            {
                UiListlItemParam bar = search_pull_down[i];
                // Tables are keyed by the metaData each item carries, so a later
                // SetSearchType(SearchType.Feature) finds the label of the second item.
                m_search_types[(SearchType)bar.metaData] = bar.labelText;
            }

            m_search_type_button.Init(search_pull_down, OnSelectSearchType);
            // First entry is the default; with the order above that is SearchType.All.
            m_default_search_type = (SearchType)search_pull_down[0].metaData;

            //職業一覧
            JobElement[] feature_data = GlobalResources.GLOBAL_RESOURCES.jobData.GetFirstJobElements(false);
            int feature_count = feature_data.Length;
            search_pull_down = new UiListlItemParam[feature_count];
            for (int i = 0; i < feature_count; i++)
            {
                JobElement element = feature_data[i];
                // Each job label is the job name placed into a format string taken from the string
                // table.
                string element_name = string.Format(StringTable.GetStringTable((StringTable.TableData)1130), element.name);
                search_pull_down[i] = new UiListlItemParam(element_name, element.id);

                m_job_types[element.id] = element_name;
            }

            m_job_type_button.Init(search_pull_down, OnSelectJobType);
            // An empty job list leaves the job button with no entries, so the default falls back
            // to the novice id.
            if (feature_count >= 1)
            {
                m_default_job_type = (int)search_pull_down[0].metaData;
            }
            else
            {
                m_default_job_type = GameConstants.FEATURE_ID_NOVICE;
            }

            //集計期間
            search_pull_down = new UiListlItemParam[]{
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1133), PeriodType.ThisWeek),
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1135), PeriodType.LastWeek)
            };
            for (int i = 0; i < search_pull_down.Length; i++)
            {
                UiListlItemParam bar = search_pull_down[i];
                m_period_types[(PeriodType)bar.metaData] = bar.labelText;
            }

            m_period_type_button.Init(search_pull_down, OnSelectPeriodType);
            m_default_period_type = (PeriodType)search_pull_down[0].metaData;

            //ランキング(PvP、GvG、リーグ)
            search_pull_down = new UiListlItemParam[]{
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1137), RankingType.PvP),
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1138), RankingType.GvG),
                new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)1139), RankingType.League)
            };
            for (int i = 0; i < search_pull_down.Length; i++)
            {
                UiListlItemParam bar = search_pull_down[i];
                m_ranking_types[(RankingType)bar.metaData] = bar.labelText;
            }

            m_ranking_type_button.Init(search_pull_down, OnSelectRankingType);
            m_default_ranking_type = (RankingType)search_pull_down[0].metaData;
        }

        /// <summary>
        /// Stores the three sources. The GvG source later receives only period changes, while the
        /// PvP and league sources also receive search type and job.
        /// </summary>
        public void SetRankingListAcquisition(IPvPRankingAcquisition pvp_ranking_acquisition, IGvGRankingAcquisition gvg_ranking_acquisition, ILeagueRankingAcquisition league_ranking_acquisition)
        {
            m_pvp_ranking_acquisition = pvp_ranking_acquisition;
            m_gvg_ranking_acquisition = gvg_ranking_acquisition;
            m_league_ranking_acquisition = league_ranking_acquisition;
        }

        public void SetSearchType(SearchType search_type)
        {
            // The GvG source has no search type and is skipped here.
            m_pvp_ranking_acquisition.search_type = search_type;
            m_league_ranking_acquisition.search_type = search_type;

            string feature_name = string.Empty;
            // An unknown key still reaches the acquisitions but leaves the button as it is; a
            // label already shown is not selected again.
            if (m_search_types.TryGetValue(search_type, out feature_name))
            {
                if (feature_name != m_search_type_button.GetSelection())
                {
                    m_search_type_button.SelectBar(feature_name);
                }
            }

            // Job choice only matters for the per-job search, so its button is shown only for
            // SearchType.Feature.
            m_job_type_button.gameObject.SetActive((search_type == SearchType.Feature));
        }

        /// <summary>
        /// Updates the job filter of the PvP and league sources and syncs the job button the same
        /// way SetSearchType does.
        /// </summary>
        public void SetJobType(int job_id)
        {
            m_pvp_ranking_acquisition.job_id = job_id;
            m_league_ranking_acquisition.job_id = job_id;

            string element_name = string.Empty;
            if (m_job_types.TryGetValue(job_id, out element_name))
            {
                if (element_name != m_job_type_button.GetSelection())
                {
                    m_job_type_button.SelectBar(element_name);
                }
            }
        }

        /// <summary>
        /// Period applies to all three ranking kinds, so every acquisition is updated even though
        /// only one is shown at a time.
        /// </summary>
        public void SetPeriodType(PeriodType period_type)
        {
            m_pvp_ranking_acquisition.period_type = period_type;
            m_gvg_ranking_acquisition.period_type = period_type;
            m_league_ranking_acquisition.period_type = period_type;

            string period_name = string.Empty;
            if (m_period_types.TryGetValue(period_type, out period_name))
            {
                if (period_name != m_period_type_button.GetSelection())
                {
                    m_period_type_button.SelectBar(period_name);
                }
            }
        }

        public void SetRankingType(RankingType ranking_type)
        {
            // Only PvP and league rankings can be filtered by search type and job; for GvG the
            // search button is hidden and the plain search label is shown instead.
            bool enable_search = ranking_type == RankingType.PvP || ranking_type == RankingType.League;
            // Index 1 is the second search entry, Feature, by the order in InitPullDown. For
            // example, PvP with All selected gives enable_search true and enable_job false, which
            // hides the job button.
            bool enable_job = enable_search && m_search_type_button.now_select_idx == 1;

            // A value outside the three cases leaves the previously chosen acquisition in place.
            switch (ranking_type)
            {
                case RankingType.PvP:
                    m_ranking_list_acquisition = m_pvp_ranking_acquisition;
                    break;
                case RankingType.GvG:
                    m_ranking_list_acquisition = m_gvg_ranking_acquisition;
                    break;
                case RankingType.League:
                    m_ranking_list_acquisition = m_league_ranking_acquisition;
                    break;
            }

            m_search_type_button.gameObject.SetActive(enable_search);
            m_search_type_label.gameObject.SetActive(!enable_search);
            m_job_type_button.gameObject.SetActive(enable_job);

            string ranking_name = string.Empty;
            if (m_ranking_types.TryGetValue(ranking_type, out ranking_name))
            {
                if (ranking_name != m_ranking_type_button.GetSelection())
                {
                    m_ranking_type_button.SelectBar(ranking_name);
                }
            }
        }

        /// <summary>
        /// Relies on the ActionCommandComponent added in Awake, so it must be called after Awake
        /// has run.
        /// </summary>
        public void SetBackButtonCommand(System.Action command)
        {
            m_back_button.GetComponent<ActionCommandComponent>().action = command;
        }

        /// <summary>
        /// Sets the title from the current source, starts its fetch and returns the coroutine. The
        /// list, own bar and focus are filled only when the fetch calls back.
        /// </summary>
        public Coroutine UpdateRankingList()
        {
            // Captured before the fetch so the callback can tell whether the window was destroyed
            // in the meantime. Unity's overloaded null check is true for a destroyed object, and
            // in that case the callback returns before touching destroyed widgets.
            var game_object = this.gameObject;
            m_right_title_label.text = m_ranking_list_acquisition.GetDisplayName();

            return m_ranking_list_acquisition.UpdateRankingListStart(() =>
            {
                if (game_object == null)
                {
                    return;
                }

                m_ranking_list.meta_datas = m_ranking_list_acquisition.ranking_list;
                m_my_ranking_bar.MetaData = m_ranking_list_acquisition.my_ranking;
                // Scrolls back to the start for the new data, then rebuilds focus because the bar
                // objects have changed.
                m_ranking_list.ScrollReset();
                UpdateFocus();
            });
        }

        /// <summary>
        /// Hides the ranking kind pull-down so the current kind can no longer be switched from this
        /// window.
        /// </summary>
        public void DisableRankingTypePullDownButton()
        {
            m_ranking_type_button.gameObject.SetActive(false);
        }

        /// <summary>
        /// Enables the list's none bar with its string-table text, then builds the first focus
        /// chain.
        /// </summary>
        private void Start()
        {
            m_ranking_list.IsUseNoneBar = true;
            m_ranking_list.SetNoneBarInfo(StringTable.GetStringTable((StringTable.TableData)1124));
            UpdateFocus();
        }

        /// <summary>
        /// Destroys the previous focus object first so that only one focus controller exists per
        /// window, then builds a vertical one over the current focus objects.
        /// </summary>
        private void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        }

        /// <summary>
        /// The order of this list sets the vertical focus order: pull-downs first, then list bars,
        /// the back button, and the page control last. Being virtual, a subclass can replace the
        /// set.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> components = new List<GameObject>(m_search_type_button.GetFocusObjList().ToArray());
            components.AddRange(m_job_type_button.GetFocusObjList().ToArray());
            components.AddRange(m_ranking_type_button.GetFocusObjList().ToArray());
            components.AddRange(m_period_type_button.GetFocusObjList().ToArray());
            components.AddRange(m_ranking_list.GetFocusObjects());
            components.Add(m_back_button.gameObject);
            components.AddRange(m_page_control.GetFocusObjList().ToArray());

            return components.ToArray();
        }

        /// <summary>
        /// Runs the command only when the object has a ButtonCommandComponent and an enabled
        /// collider, so a button whose collider is disabled ignores clicks.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var action_components = component.GetComponent<ButtonCommandComponent>();
            var collider = component.GetComponent<Collider>();
            if (action_components != null
                && collider != null
                && collider.enabled)
            {
                action_components.Execute();
            }
        }

        /// <summary>
        /// The back key goes through the same click path, so it obeys the same collider check as a
        /// tap on the back button.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_back_button.gameObject);
        }

        public void Delete()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// meta_data.ranking_type picks the reaction: 0 opens a player profile, 1 opens a GvG team
        /// member window, and 2 only makes this window active.
        /// </summary>
        public void ClickRankingBar(BarBase bar)
        {
            RankingBar.BarMetaData meta_data = (RankingBar.BarMetaData)bar.MetaData;

            switch (meta_data.ranking_type)
            {
                case 0:
                    {
                        int player_id = meta_data.id;

                        // Clicking the player's own row does nothing.
                        if (player_id == PlayerController.inst.fieldPlayer.playerNo)
                        {
                            return;
                        }

                        // The window is hidden while the profile is open and shown again by the
                        // profile's result callback.
                        FriendProfileExec.Create((result) =>
                        {
                            this.gameObject.SetActive(true);
                            return;

                        }, player_id);
                        this.gameObject.SetActive(false);
                        break;
                    }
                case 1:
                    {
                        // Unlike the profile case, this window is not hidden here, but the
                        // builder's close callback still activates it.
                        TeamMemberWindowDirector window_director = new TeamMemberWindowDirector();
                        window_director.Create(new GvGTeamMemberWindowBuilder(meta_data.id, ()=>
                        {
                            this.gameObject.SetActive(true);
                            return;
                        }));
                        break;
                    }
                case 2:
                    {
                        this.gameObject.SetActive(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Each selection handler reads the typed data of the chosen bar rather than its label
        /// text, applies it through the matching Set method, then refreshes the list at once.
        /// </summary>
        private void OnSelectSearchType(string select_text)
        {
            SetSearchType(m_search_type_button.GetSelectedBarData<SearchType>());
            UpdateRankingList();
        }

        private void OnSelectJobType(string select_text)
        {
            SetJobType(m_job_type_button.GetSelectedBarData<int>());
            UpdateRankingList();
        }

        private void OnSelectPeriodType(string select_text)
        {
            SetPeriodType(m_period_type_button.GetSelectedBarData<PeriodType>());
            UpdateRankingList();
        }

        private void OnSelectRankingType(string select_text)
        {
            SetRankingType(m_ranking_type_button.GetSelectedBarData<RankingType>());
            UpdateRankingList();
        }
    }
}
