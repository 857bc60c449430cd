/*
 * Drives the panel where a player picks a WvW rank, checks the requirements against their stats
 * and crystals, and registers the rank on the server. Callers create it with Create, inject the
 * acquisition objects and the register manager, and each acquisition's UpdateStart callback
 * refills the labels. Clicking a bar calls UpdateRankInfo, which compares the rank's data entry
 * with the player's info and crystal count, enables the get button only when every check passes,
 * and records the chosen id in the register manager. After a confirm dialog and the server call,
 * all three data sources are fetched again so the panel shows the new state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


namespace WvWRank
{
    public class RankGetWindow : UiPanelControl
    {
        [SerializeField] private UILabel m_select_title_label;
        [SerializeField] private BarListManager m_rank_list;
        [SerializeField] private UITextButton m_close_button;
        [SerializeField] private GameObject m_description_window;
        [SerializeField] private UILabel m_description_title_label;
        [SerializeField] private UILabel m_rank_detail_menu_label;
        [SerializeField] private UILabel m_rank_detail_description_label;
        [SerializeField] private UILabel m_rank_bonus_menu_label;
        [SerializeField] private UILabel m_rank_bonus_description_laebl;
        [SerializeField] private UILabel m_other_menu_label;
        [SerializeField] private UILabel m_other_description_laebl;
        [SerializeField] private GameObject m_get_window;
        [SerializeField] private UILabel m_get_title_label;
        [SerializeField] private UILabel m_get_conditon_menu_label;
        [SerializeField] private UILabel m_core_crushing_name_label;
        [SerializeField] private UILabel m_core_crushing_value_label;
        [SerializeField] private UILabel m_stay_time_name_label;
        [SerializeField] private UILabel m_stay_time_value_label;
        [SerializeField] private UILabel m_cost_crystal_name_label;
        [SerializeField] private UILabel m_cost_crystal_value_label;
        [SerializeField] private UILabel m_possession_crystal_name_label;
        [SerializeField] private UILabel m_possession_crystal_value_label;
        [SerializeField] private UITextButton m_get_button;
        /// <summary>
        /// Rebuilt by UpdateFocus whenever the bar list changes, so at most one focus object
        /// belongs to this window.
        /// </summary>
        UIFocusableComponent m_focus;
        IRankListAcquisition m_rank_list_acquisition;
        ICrystalAcquisition m_crystal_acquisition;
        IMyRankInfoAcquisition m_my_rank_info_acquisition;
        IRankRegisterManager m_rank_register_manager;
        /// <summary>
        /// Null means no rank is selected; UpdateRankInfo and SetMyRankInfo do nothing while it is
        /// null.
        /// </summary>
        BarBase m_select_bar;
        /// <summary>
        /// Success effect kept after registration; OnClickHelpBook hides it when the window comes
        /// back.
        /// </summary>
        UIEffect m_ui_effect;
        [SerializeField] private GameObject m_helpBookButton;
        HelpBookElement m_helpBookElement;
        /// <summary>
        /// Stops OnChildClick from running a second command while one is still executing.
        /// </summary>
        bool m_isProcessing;
        
        public RankGetWindow()
        {
        }
        
        public static RankGetWindow Create()
        {
            // Instantiates the prefab under the UI root and returns its RankGetWindow component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WvWRank/RankGetWindow").GetComponent<RankGetWindow>();
        }

        /// <summary>
        /// Protected accessors let subclasses reach the list, labels and windows without the
        /// private fields.
        /// </summary>
        protected object[] rank_list_meta_datas { set { m_rank_list.meta_datas = value; } }

        protected string select_title_label_text { set { m_select_title_label.text = value; } }

        protected IRankListAcquisition rank_list_acquisition { get { return m_rank_list_acquisition; } set { m_rank_list_acquisition = value; } }

        protected bool description_window_active { set { m_description_window.SetActive(value); } }

        protected bool get_window_active { set { m_get_window.SetActive(value); } }

        protected override void Awake()
        {
            base.Awake();

            m_isProcessing = false;

            m_select_title_label.text = StringTable.GetStringTable((StringTable.TableData)4202);
            m_close_button.label_text = StringTable.GetStringTable((StringTable.TableData)0);

            m_description_title_label.text = StringTable.GetStringTable((StringTable.TableData)4203);
            m_rank_detail_menu_label.text = StringTable.GetStringTable((StringTable.TableData)4204);
            m_rank_detail_description_label.text = StringTable.GetStringTable((StringTable.TableData)4205);
            m_rank_bonus_menu_label.text = StringTable.GetStringTable((StringTable.TableData)4206);
            m_rank_bonus_description_laebl.text = StringTable.GetStringTable((StringTable.TableData)4207);
            m_other_menu_label.text = StringTable.GetStringTable((StringTable.TableData)4208);
            m_other_description_laebl.text = StringTable.GetStringTable((StringTable.TableData)4209);

            m_get_conditon_menu_label.text = StringTable.GetStringTable((StringTable.TableData)4210);

            m_core_crushing_name_label.text = StringTable.GetStringTable((StringTable.TableData)4213);
            m_stay_time_name_label.text = StringTable.GetStringTable((StringTable.TableData)4214);
            m_cost_crystal_name_label.text = StringTable.GetStringTable((StringTable.TableData)4216);
            m_possession_crystal_name_label.text = StringTable.GetStringTable((StringTable.TableData)4217);
            m_get_button.label_text = StringTable.GetStringTable((StringTable.TableData)4218);

            // Bar clicks go to ClickRankBar, which switches from the description view to the get
            // view.
            m_rank_list.SetBarClickAction(ClickRankBar);

            m_close_button.SetPanelControl(this);
            // The close button gets a component with no action yet; SetCloseButtonCommand fills it
            // in, so it must be called after Awake.
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();

            m_get_button.SetPanelControl(this);
            m_get_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGetButton;

            if (m_helpBookButton != null)
            {
                m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
                m_helpBookButton.GetComponent<UITextButton>().SetPanelControl(this);
            }

            // Until a bar is selected only the description is visible.
            m_description_window.SetActive(true);
            m_get_window.SetActive(false);
        }

        public void SetRankRegisterManager(IRankRegisterManager rank_get_manager)
        {
            m_rank_register_manager = rank_get_manager;
        }
        
        public virtual void SetRanks(IRankListAcquisition rank_list_acquisition)
        {
            // The list is refilled inside the callback, after UpdateStart completes, not
            // immediately.
            m_rank_list_acquisition = rank_list_acquisition;

            // The callback can arrive after the window is destroyed; Unity's overloaded null check
            // on the captured object skips the UI work in that case.
            GameObject game_object = gameObject;
            m_rank_list_acquisition.UpdateStart(() =>
            {
                if (game_object != null)
                {
                    bool is_selected = m_select_bar != null;

                    // ランクリスト設定
                    m_rank_list.meta_datas = m_rank_list_acquisition.ranks;

                    // A refresh with a selection re-clicks the bar marked as the player's next
                    // rank, not the bar picked before; without a selection the get button stays
                    // disabled.
                    if (is_selected)
                    {
                        FirstEnabledBarClick();
                    }
                    else
                    {
                        ClickRankBar(null);
                    }

                    // The bars were just replaced, so focus targets are rebuilt.
                    UpdateFocus();
                }
            });
        }
        
        public void SetMyRankInfo(IMyRankInfoAcquisition my_rank_info_acquisition)
        {
             m_my_rank_info_acquisition = my_rank_info_acquisition;

            // Without a selected bar there is nothing to compare, so no fetch is started;
            // ClickRankBar starts one once a bar is chosen.
            if (m_select_bar == null)
            {
                return;
            }

            GameObject game_object = gameObject;
            m_my_rank_info_acquisition.UpdateStart(() =>
            {
                if (game_object == null)
                {
                    return;
                }
                
                UpdateRankInfo();
            });
        }

        public void SetCrystal(ICrystalAcquisition crystal_acquisition)
        {
            m_crystal_acquisition = crystal_acquisition;

            GameObject game_object = gameObject;
            m_crystal_acquisition.UpdateStart(() =>
            {
                if (game_object == null)
                {
                    return;
                }

                // The owned amount is shown first, then the requirement checks run again because
                // the crystal test depends on it.
                m_possession_crystal_value_label.text = CommonUtil.GetTextOfMoneyAmount(m_crystal_acquisition.crystal, false);

                UpdateRankInfo();
            });
        }

        public void SetCloseButtonCommand(Action command)
        {
            // Reads the component added in Awake, so this relies on Awake having run.
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetHelpBookElement(UiWindowNameEnum name)
        {
            // The help book is assigned only when an invite entry exists for this window and is
            // enabled; otherwise the button is hidden.
            var data = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(name);

            if (data != null)
            {
                ContentInviteElement element = data.Value;
                if (element.isEnable)
                {
                    m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.help_book_id);
                }
            }

            if (m_helpBookElement == null && m_helpBookButton != null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        public void Delete()
        {
            Destroy(gameObject);
        }

        void Start()
        {
            UpdateFocus();
        }
        
        public override void OnChildClick(GameObject component)
        {
            // A click that comes in while a command is running is dropped.
            if (m_isProcessing)
            {
                return;
            }
            
            m_isProcessing = true;
            
            var button_command_component = component.GetComponent<ButtonCommandComponent>();
            if (button_command_component != null)
            {
                button_command_component.Execute();
            }

            m_isProcessing = false;
        } 
        
        public override void OnBackKey()
        {
            // Back acts like pressing close and goes through the same guard and command path.
            OnChildClick(m_close_button.gameObject);;
        }
        
        protected void UpdateFocus()
        {
            if(m_focus != null)
            {
                // The old focus object is destroyed first, so a stale focus set never lingers
                // beside the new one.
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Bars come first, then close and get, which is the vertical navigation order.
            List<GameObject> obj_list = new List<GameObject>(m_rank_list.GetFocusObjects());
            obj_list.AddRange(new GameObject[] { m_close_button.gameObject, m_get_button.gameObject });

            return obj_list.ToArray();
        }
        
        protected void FirstEnabledBarClick()
        {
            // Picks the first rank flagged as the player's next rank; if no rank has the flag,
            // nothing is clicked and the previous selection stays.
            int index = Array.FindIndex(m_rank_list_acquisition.ranks, rank => rank.is_next_player_rank);
            if (index >= 0)
            {
                m_rank_list.BarClick(index);
            }
        }

        void ClickRankBar(BarBase bar)
        {
            m_select_bar = bar;

            if (m_select_bar != null)
            {
                GameObject game_object = gameObject;
                // Expects SetMyRankInfo to have stored an acquisition already; the player info is
                // fetched again before the labels are filled.
                m_my_rank_info_acquisition.UpdateStart(() =>
                {
                    if (game_object)
                    {
                        UpdateRankInfo();
                    }
                });

                m_description_window.SetActive(false);
                m_get_window.SetActive(true);
            }
            else
            {
                // With nothing selected the crystal label goes back to white and registration is
                // not possible.
                m_possession_crystal_value_label.color = Color.white;

                m_get_button.is_enabled = false;
            }
        }

	    private void UpdateRankInfo()
	    {
		    if (m_select_bar == null)
		    {
			    return;
		    }

		    // The bar metadata id keys both the rank data lookup and the id later sent to the
		    // server.
		    var bar = (RankBar.BarMetaData)m_select_bar.MetaData;
		    var element = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetOrDefault(bar.id);

		    var myInfo = m_my_rank_info_acquisition.my_rank_info;
		    // The core and stay-time lines both use one two-argument format entry: the player's
		    // value, then the required value.
		    m_core_crushing_value_label.text = String.Format(StringTable.GetStringTable((StringTable.TableData)4215), myInfo.destroy_core_count, element.DestroyCoreCount);
		    m_get_title_label.text = element.Name;
		    m_cost_crystal_value_label.text = CommonUtil.GetTextOfMoneyAmount(element.CostCrystal, false);

		    // Whole hours come from TotalHours, so a stay of 26h05m30s gives 26, 5, 30 instead of
		    // wrapping at a day.
		    string stay_time = string.Format(StringTable.GetStringTable((StringTable.TableData)4225), (int)myInfo.stay_time.TotalHours, myInfo.stay_time.Minutes, myInfo.stay_time.Seconds);
		    // PlayTime is in minutes; 150 gives 150/60 = 2 hours, 150%60 = 30 minutes and 0
		    // seconds.
		    string fix_stay_time = string.Format(StringTable.GetStringTable((StringTable.TableData)4225), element.PlayTime / 60, element.PlayTime % 60, 0);
		    m_stay_time_value_label.text = String.Format(StringTable.GetStringTable((StringTable.TableData)4215), stay_time, fix_stay_time);

		    var defeat_player_count_condition = myInfo.defeat_player_count >= element.DefeatPlayerCount;
		    var destroy_core_count_condition = myInfo.destroy_core_count >= element.DestroyCoreCount;
		    // The play time test uses whole minutes, so 125m59s counts as 125 and fails against a
		    // PlayTime of 150.
		    var play_time_condition = (int)myInfo.stay_time.TotalMinutes >= element.PlayTime;

		    var destroy_obelisk_count_condition = myInfo.destroy_obelisk_count >= element.DestroyObeliskCount;
		    var crystal_condition = m_crystal_acquisition.crystal >= element.CostCrystal;
		    // Only the crystal result is shown in colour; the defeat and obelisk counts are
		    // checked but not displayed.
		    m_possession_crystal_value_label.color = crystal_condition ? Color.white : Color.red;

		    // The player's current rank must match the rank's prerequisite exactly, not merely
		    // reach it.
		    var rank_id_condition = myInfo.rank_id == element.RankCondition;
		    // The button is enabled only when all six checks pass, so failing any one of them
		    // disables it.
		    m_get_button.is_enabled = (defeat_player_count_condition && destroy_obelisk_count_condition && destroy_core_count_condition && play_time_condition && crystal_condition && rank_id_condition);

		    // Stores the selected rank for ClickGetButton and RegisterRankStart. This runs on
		    // every refresh, so it always follows the current selection.
		    m_rank_register_manager.rank = bar.id;
	    }

	    void ClickGetButton()
        {
            var rank_name = string.Empty;
            // The name comes from the stored id; if the data has no entry the dialog shows an
            // empty name.
            WvWRankElement rank_element = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetOrDefault(m_rank_register_manager.rank);

            if (rank_element != null)
            {
                rank_name = rank_element.Name;
            }

            YesNoWindowWithMultiMessage.Create((bool result) =>
            {
                // Only a yes answer registers; no closes the dialog without any request.
                if (result)
                {
                    ClickGetDialogYesButton();
                }

            }, StringTable.GetStringTable((StringTable.TableData)4219),
               string.Format(StringTable.GetStringTable((StringTable.TableData)4220), rank_name),
               StringTable.GetStringTable((StringTable.TableData)11),
               StringTable.GetStringTable((StringTable.TableData)12));
        }

        void ClickGetDialogYesButton()
        {
            m_rank_register_manager.RegisterRankStart((ServerApiResult result) =>
            {
                // The failure title and message are the defaults, replaced only when the result is
                // OK.
                string result_title = StringTable.GetStringTable((StringTable.TableData)4223);
                string result_message = StringTable.GetStringTable((StringTable.TableData)4224);
                string rank_name = string.Empty;
                // The rank is read again here, inside the callback, after the request has
                // finished.
                WvWRankElement rank_element = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetOrDefault(m_rank_register_manager.rank);

                if (rank_element != null)
                {
                    rank_name = rank_element.Name;
                }

                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    result_title = StringTable.GetStringTable((StringTable.TableData)4221);
                    result_message = string.Format(StringTable.GetStringTable((StringTable.TableData)4222), rank_name);

                    m_ui_effect = UIEffect.Create();
                    m_ui_effect.transform.parent = transform;
                    // autoDestroy is turned off, so the effect stays under this window until
                    // something hides or destroys it.
                    m_ui_effect.AddEffect((EffectController effect) =>
                    {
                        effect.autoDestroy = false;
                    }, "Prefab/ui/effect/ui_yatta_ne_coin", 0f, 0f);
                }

                OKWindowWithMultiMessage.Create(() =>
                {
                    // Once the result dialog closes, player info, the rank list and crystals are
                    // fetched again; SetRanks then re-clicks the bar flagged as the player's next
                    // rank.
                    SetMyRankInfo(m_my_rank_info_acquisition);
                    SetRanks(m_rank_list_acquisition);
                    SetCrystal(m_crystal_acquisition);
                }, result_title, result_message);
            });
        }

        private void OnClickHelpBook()
        {
            // Without a help book entry the click does nothing, even if the button is visible.
            if (m_helpBookElement == null)
            {
                return;
            }

            // The window is hidden while the help content is open and shown again from the
            // callback, whatever the callback's result.
            gameObject.SetActive(false);

            HelpContentExec.Create((bool res)=> 
            {
                gameObject.SetActive(true);

                // A success effect left from an earlier registration would show again with the
                // window, so it is deactivated here.
                if (m_ui_effect != null && m_ui_effect.gameObject != null)
                {
                    m_ui_effect.gameObject.SetActive(false);
                }
            }, m_helpBookElement);
        }
    }
}
