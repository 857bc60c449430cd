/*
 * Shows the menu for one official tournament (Pvp, Gvg, or the team types TPvP and TGvG) and sends
 * its buttons on to the rules, watching, entry and team windows. Create builds the panel from the
 * UI prefab and calls Init, which stores the player's team data, the tournament element and the
 * caller's result callback, then fills in labels that depend on entry state. Start runs later and,
 * for team types, asks the server for guild info to learn whether the player leads or sub-leads
 * the guild. While a child window is open the panel deactivates itself and reactivates in that
 * window's callback. A Pop result is passed up to the caller and destroys the panel; closing
 * reports Push.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class OfficialPvMenu : UiPanelControl {

    [SerializeField]
    UILabel TitleLabel;

    [SerializeField]
    UILabel RuleButtonLabel;

    [SerializeField]
    UILabel WatchingButtonLabel;

    [SerializeField]
    UILabel EntryButtonLabel;

    [SerializeField]
    UILabel CloseButtonLabel;

    /// <summary>
    /// Null means the player has no entry in this tournament yet; this decides the title and entry
    /// label texts and which branch the entry button takes.
    /// </summary>
    OfficialPvpTeamdata? myTeamData;
    OfficialPvElement PvInSessionEle;
    OfficialPvRulesElement PvInSessionRule;
    /// <summary>
    /// Caller's callback: Push is sent on close or back, and Pop is sent when an entry or a child
    /// window's flow finishes.
    /// </summary>
    Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Both rights flags stay false until Start's guild request returns, so an entry click before
    /// then is refused as lacking rights.
    /// </summary>
    bool isGuildMaster = false;
    bool isGuildSubMaster = false;
    /// <summary>
    /// Recomputed on each watching-button click, so it never holds a stale state.
    /// </summary>
    bool isBattleStart = false;
    int guildMemberNum;

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Init runs at once after the prefab is built, so Start, which runs later, already sees the
    /// element and team data.
    /// </summary>
    public static OfficialPvMenu Create(OfficialPvpTeamdata? teamData, OfficialPvElement ele ,Action<GameConstants.WindowResult> res)
    {
        OfficialPvMenu ui = CommonApiBase.CreateUi(ResourcePath.UiPath, "officialPvMenu").GetComponent<OfficialPvMenu>();
        ui.Init(teamData, ele, res);
        return ui;
    }

	void Init(OfficialPvpTeamdata? teamData, OfficialPvElement ele, Action<GameConstants.WindowResult> res)
	{
        myTeamData = teamData;
        PvInSessionEle = ele;
        this.result = res;

        // Not entered: the entry label is yellow. Entered: Pvp/Gvg and the team types get
        // different entry labels, and the label is white.
        if (myTeamData == null)
        {
            // Pvp and Gvg share one title string, and every other tournament type uses the other.
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_000);
            else
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_016);

            EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_002);
            EntryButtonLabel.color = Color.yellow;
        }
        else
        {
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
            {
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_000);
                EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_003);
            }
            else
            {
                TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_016);
                EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_013);
            }
            EntryButtonLabel.color = Color.white;
        }

        // The rule record for the qualifying rules is looked up once here; the watching button
        // uses its game start and end times.
        PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(this.PvInSessionEle.qualifying_rule_no);
    }

    protected override void Awake()
    {
        // Init and Awake both write the entry label, so whichever runs last sets its text.
        base.Awake();

        RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_001);
        WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_123);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_CLOSE);
        EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_002);

        // Focus is set up here, before Init runs; the list is built from the button objects, not
        // from their text.
        SetFocus();
    }

    IEnumerator Start()
    {
        // Guild rights matter only for the team types, and only when the player has a guild name;
        // everyone else keeps both flags false.
        if ((PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
            && PlayerController.inst.guildName != string.Empty)
        {
            CommonUtilBase.CreateConnectDialog();
            // The connect dialog stays up from before this request until it completes.
            yield return CommonApi.GetGuildInfoStart((info, mem) =>
                {
                    // Leader is true when the guild's leader_no equals the player's number, and
                    // sub-leader when the player's member entry has sub_leader_flg equal to 1.
                    this.isGuildMaster = info.leader_no == PlayerController.inst.fieldPlayer.playerNo;
                    this.guildMemberNum = mem.Length;
                    GuildMemberInfo mySelf = Array.Find(mem, (member) => { return PlayerController.inst.fieldPlayer.playerNo == member.charactor_no; });
                    this.isGuildSubMaster = (mySelf.sub_leader_flg == 1);

                    // myTeamData is a nullable struct, so its Value is copied, edited and assigned
                    // back; writing to the Value directly would not change the stored data.
                    if (this.myTeamData != null)
                    {
                        OfficialPvpTeamdata temp = this.myTeamData.Value;
                        temp.team_name = info.name;
                        temp.leader_no = info.leader_no;
                        temp.member_num = mem.Length;
                        // The leader name is searched for only when a leader number is set and the
                        // member list is not empty.
                        if (info.leader_no > 0 && mem.Length > 0)
                        {
                            GuildMemberInfo master = Array.Find<GuildMemberInfo>(mem, item => item.charactor_no == info.leader_no);
                            temp.leader_name = master.name;
                        }
                        this.myTeamData = temp;
                    }
                }, 0, true);
            CommonUtilBase.DeleteConnectDialog();
        }
        else
        {
            this.isGuildMaster = false;
            this.isGuildSubMaster = false;
        }
    }

    /// <summary>
    /// Team types call OGvGMake with the tournament number. Pvp and Gvg call MakeOfficialPvPTeam
    /// with the player's name and the tournament number. Each callback clears the connect dialog
    /// and hides the panel before it shows the result window.
    /// </summary>
    IEnumerator OfficialPvEntryExec()
    {
        CommonUtilBase.CreateConnectDialog();
        if (PvInSessionEle.tournament_type != OfficialPvElement.TournamentType.Pvp && PvInSessionEle.tournament_type != OfficialPvElement.TournamentType.Gvg)
        {
            //ギルドでのエントリー
            yield return CommonApi.OGvGMake(res =>
            {
                CommonUtilBase.DeleteConnectDialog();
                this.gameObject.SetActive(false);
                switch (res)
                {
                    // On success the Pop result and the destroy happen only after the player
                    // closes the OK window, so the panel stays alive, hidden, until then.
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        OkWindowExec.Create(o_res =>
                        {
                            this.result(GameConstants.WindowResult.Pop);
                            Destroy(this.gameObject);
                        },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_007),
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_008)
                        + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_015));
                        break;
                    // Too high and too low share the level range message, so the player sees the
                    // lower and upper limits for both.
                    case ServerApiResult.GAMEAPIRESULT_OPvP_LV_TOO_HIGH:
                    case ServerApiResult.GAMEAPIRESULT_OPvP_LV_TOO_LOW:
                        OkWindowExec.Create(o_res =>
                            {
                                this.gameObject.SetActive(true);
                            },
                           StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                           string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_017), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                        break;
                    // Any other server result shows the generic failure text and brings the menu
                    // back.
                    default:
                        OkWindowExec.Create(o_res =>
                        {
                            this.gameObject.SetActive(true);
                        },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_011));
                        break;
                }


            }, PvInSessionEle.tournament_no);
        }
        else
        {
            //個人でのエントリー
            yield return CommonApi.MakeOfficialPvPTeam(res =>
            {
                CommonUtilBase.DeleteConnectDialog();
                this.gameObject.SetActive(false);
                switch (res)
                {
                    // Individual success uses a different third message line from the guild case;
                    // the rest of the flow is the same.
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        OkWindowExec.Create(o_res =>
                        {
                            this.result(GameConstants.WindowResult.Pop);
                            Destroy(this.gameObject);
                        },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_007),
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_008)
                        + "\n"
                        + StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_009));
                        break;
                    // The server's level rejections show the same range text as the client-side
                    // check in OnChildClick.
                    case ServerApiResult.GAMEAPIRESULT_OPvP_LV_TOO_HIGH:
                    case ServerApiResult.GAMEAPIRESULT_OPvP_LV_TOO_LOW:
                        OkWindowExec.Create(o_res =>
                        {
                            this.gameObject.SetActive(true);
                        },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_017), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                        break;
                    default:
                        OkWindowExec.Create(o_res =>
                        {
                            this.gameObject.SetActive(true);
                        },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_011));
                        break;
                }
            }, PlayerController.inst.fieldPlayer.playerName, PvInSessionEle.tournament_no);
        }
    }

	/// <summary>
	/// Buttons are matched by GameObject name against the SwitchSpriteChange names, so renaming a
	/// button in the prefab breaks its routing.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
        string name = component.name;

        if (name == SwitchSpriteChange.ObjectName.Closebutton.ToString())
		{
            result.Invoke(GameConstants.WindowResult.Push);
            Destroy(this.gameObject);
        }
        else if (name == SwitchSpriteChange.ObjectName.Ruleinfobutton.ToString())
        {
            this.gameObject.SetActive(false);
            // The state given to the schedule window depends on whether the player has entered.
            OfficialPvScheduleWindow.Create(r =>
            {
                this.gameObject.SetActive(true);
            }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, myTeamData != null));
        }
        else if (name == SwitchSpriteChange.ObjectName.Watchingbutton.ToString())
        {
            // The state is always asked for as if the player had entered. Watching is open only
            // during the Qualifying and FinalSelection states.
            var stateResult = OfficialPvMenuManager.GetOfficialPvState(this.PvInSessionEle, true);
            isBattleStart = ((stateResult == OfficialPvMenuManager.OfficialPvState.FinalSelection) | (stateResult == OfficialPvMenuManager.OfficialPvState.Qualifying));
            this.gameObject.SetActive(false);

            if (isBattleStart)
            {
                //観戦モードを開く
                OfficialPvWatchingMenuWindow.Create(res =>
                {
                    // Pop from the watching window closes this menu as well; any other result
                    // brings it back.
                    if (res == GameConstants.WindowResult.Pop)
                    {
                        result.Invoke(GameConstants.WindowResult.Pop);
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        this.gameObject.SetActive(true);
                    }

                }, PvInSessionEle, PvInSessionRule, myTeamData);
            }
            else
            {
                // Each string is the qualifying date formatted for official tournaments followed
                // by the rule's game time. It shows the player when watching becomes possible.
                string startTime = PvInSessionEle.qualifying_start_date.ToString(CommonUtilBase.TIME_CALENDAR_FORMAT_OFFICIALPV) + PvInSessionRule.game_start_time;
                string endTime = PvInSessionEle.qualifying_end_date.ToString(CommonUtilBase.TIME_CALENDAR_FORMAT_OFFICIALPV) + PvInSessionRule.game_end_time;
                OkWindowExec.Create(res =>
                {
                    this.gameObject.SetActive(true);
                },
                StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_123),
                string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_018), startTime, endTime));
            }
        }
        else if (name == SwitchSpriteChange.ObjectName.Entrybutton.ToString())
        {
            if (myTeamData == null)
            {
                //アンエントリー状態
                int level = PlayerController.inst.playerStatus.level;
                // The level is checked only when the tournament has limits. For example, limits 10
                // to 50 with level 60 fail because 50 < 60, and the range message is shown without
                // leaving the panel.
                if (PvInSessionEle.IsLimitSetting() && (PvInSessionEle.limit_level_lower > level || PvInSessionEle.limit_level_upper < level))
                {
                    OkWindowExec.Create(o_res => { },
                    StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_017),
                    PvInSessionEle.limit_level_lower,
                    PvInSessionEle.limit_level_upper));
                    return;
                }

                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
                {
                    // For team types, only the guild leader or a sub-leader may enter, based on
                    // the flags from Start.
                    if (!isGuildMaster && !isGuildSubMaster)
                    {
                        //権限なし
                        OkWindowExec.Create(o_res => { },
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_010),
                        StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_014));
                        return;
                    }
                }

                YesNoExec.Create(o_res =>
                {
                    if (o_res)
                    {
                        // The server entry runs only after the player confirms; choosing No does
                        // nothing.
                        StartCoroutine(OfficialPvEntryExec());
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_004),
                StringTable.GetStringTable(StringTable.TableData.IDS_QUESTION_2009_005));
            }
            else
            {
                //エントリー後
                this.gameObject.SetActive(false);
                // Once entered, Pvp and Gvg open team info, and that window can end the menu with
                // Pop. Team types open the join formalities window, which always brings the menu
                // back.
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
                {
                    OfficialPvTeamInfoWindow.Create(res => {
                        if (res == GameConstants.WindowResult.Pop)
                        {
                            result.Invoke(GameConstants.WindowResult.Pop);
                            Destroy(this.gameObject);
                        }
                        else
                        {
                            gameObject.SetActive(true);
                        }

                    }, myTeamData.Value, PvInSessionEle);
                }
                else
                {
                    OfficialPvJoinFormalitiesWindow.Create(res =>
                    {
                        gameObject.SetActive(true);
                    }, myTeamData.Value, PvInSessionEle);
                }
            }
        }
    }

    /// <summary>
    /// Back does nothing while an overlay panel exists. Otherwise it matches the close button and
    /// reports Push.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist) return;

        result.Invoke(GameConstants.WindowResult.Push);
        Destroy(this.gameObject);
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> FocusList = new List<GameObject>();
        // The focus order is rule, entry, close, and each entry is the label's parent button
        // object. The watching button is not in this list.
        FocusList.Add(RuleButtonLabel.transform.parent.gameObject);
        FocusList.Add(EntryButtonLabel.transform.parent.gameObject);
        FocusList.Add(CloseButtonLabel.transform.parent.gameObject);

        return FocusList;
    }
}
