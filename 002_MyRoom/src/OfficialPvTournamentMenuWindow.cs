/*
 * Builds and runs the tournament menu window for an official team competition. Create instantiates
 * the UI and calls Init, which looks up the rule and tournament entries, fills the team status
 * labels, pre-builds one member bar per rule slot, sets focus and starts InfoUpdate. InfoUpdate
 * asks for the current time and compares it with the tournament's start and finish. Inside that
 * window it shows the battle panel and loads the room through GetRoomInfo; outside it shows the
 * status panel with next-match text, rank and team info. Once room details exist, Update counts
 * down wait and match time and refreshes room details through GetTime at most once every ten
 * seconds. OnClickTask routes button clicks by object name, hides this window while a child window
 * is open, and reports closing through the result callback or the menu manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 公式PvEにおけるトーナメントメニューのウィンドウ.
/// </summary>
public class OfficialPvTournamentMenuWindow : UiPanelControl
{
	[SerializeField]
    private UILabel m_LeftTitleLabel;	//ウィンドウの左タイトルラベル.
	[SerializeField]
    private UILabel m_RightTitleLabel;	//ウィンドウの右タイトルラベル.
	[SerializeField]
    private UILabel m_NextBattleTextLabel;	//ウィンドウの戦闘開始日以下省略テキストラベル.
	[SerializeField]
    private GameObject m_NextBattleTextPanel; // 試合開始日以下省略テキストパネル

	[SerializeField]
    private UILabel m_MatchingButtonLabel;	//参加ボタンのラベル.
    [SerializeField]
    private UILabel m_WatchingButtonLabel;	//観戦ボタンのラベル.
	[SerializeField]
    private UILabel m_RuleButtonLabel;	//開催概要ボタンのラベル.
    [SerializeField]
    private UILabel m_RankingButtonLabel;	//トーナメントボタンのラベル.
	[SerializeField]
    private UILabel m_RankingButton02Label;	//トーナメントボタンのラベル.
	[SerializeField]
    private UILabel m_TeamDetailButtonLabel;	//メンバーボタンのラベル.
    [SerializeField]
    private UILabel m_CloseButtonLabel;	//閉じるボタンのラベル.

    [SerializeField]
    GameObject m_MatchingButtonObj;
    [SerializeField]
    GameObject m_WatchingButtonObj;

    [SerializeField]
    private GameObject m_BattleModeObj; //対戦ウィンドウパネル

	[SerializeField]
    private UILabel m_TeamMemberNumLabel; //メンバー人数ラベル.
	[SerializeField]
    private UILabel m_RemainingTimeLabel; //残り時間ラベル.
	[SerializeField]
    private UILabel m_RemainingTimeTextLabel; //残り時間テキストラベル.
    [SerializeField]
    private UIDraggablePanel m_DraggablePanel; //ドラッグパネル.
    [SerializeField]
    private UIGrid m_MemberBarGrid; //メンバー表示をまとめたUIGrid.

    [SerializeField]
    private GameObject m_StatusModeObj; //ステータスウィンドウパネル.
    [SerializeField]
    private UILabel m_LeaderLabel;      //リーラーラベル.
    [SerializeField]
    private UILabel m_LeaderTextLabel;  //リーダーテキストラベル.
    [SerializeField]
    private UILabel m_RankLabel;      //順位ラベル.
    [SerializeField]
    private UILabel m_RankTextLabel;  //順位テキストラベル.
    [SerializeField]
    private UILabel m_MemberLabel;      //メンバーラベル.
    [SerializeField]
    private UILabel m_MemberTextLabel;  //メンバーテキストラベル.

    [SerializeField]
    private GameObject m_TeamDetailButtonObj;  //チーム詳細ウィンドウ選択ボタン
    private List<PlayerInfoBar> m_BarList;  //メンバー表示バーリスト

     private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, 30f, -1f); //パネルのローカル座標の初期値
     private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 420f); //パネルのクリップ範囲の初期値

     private readonly float LIMIT_TIME = 120f;  //この時間以下だったら、“時間がもうない”と表示する.
     /// <summary>
     /// Starts at Not, so Update does nothing until GetRoomInfo or GetTime has loaded room details
     /// and chosen Wait or Play.
     /// </summary>
     private TimeCountMode m_TimeCountMode = TimeCountMode.Not;

    private GameObject m_BarPrefab; //表示バーのプレハブ

    /// <summary>
    /// Room id taken from the room list reply; detail polling, the reservation request and map
    /// entry all use it.
    /// </summary>
    private long m_RoomUID;
    private OfficialPvpTeamdata m_MyTeamData;
    /// <summary>
    /// Empty until a detail request returns a value; GetMyTeamType and GetTeamMenberInfos read
    /// .Value, so they may only run while HasValue is true.
    /// </summary>
    private PvpRoomDetailInfo? m_RoomDeatilInfo;
    private OfficialPvElement m_PvInSessionEle; //TournamentElement型の変数.
    private OfficialPvRulesElement m_PvInSessionRule; //PvInSessionRuleElement型の変数.
    /// <summary>
    /// Seconds left in the current phase; set from room details and reduced by Update each frame.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Set by TeamInfoUpdate to the number of players found for this team; the matching button
    /// compares it with team_max_num to decide whether the team is full.
    /// </summary>
    private int m_MyTeamMemberNum;  //チームメンバーの表示人数.

    private UIFocusableComponent m_FocusCom;    //フォーカス制御
    private System.Action<GameConstants.WindowResult> m_Result; //結果通知

    /// <summary>
    ///トーナメントヘッダーを生成するstatic関数.
    /// </summary>
    /// <returns>生成したプレハブのGameObject.</returns>
    public static OfficialPvTournamentMenuWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele, TournamentData t_data)
    {
        // The window holds no tournament data until Init runs, so Init is called right after the
        // UI is created.
        OfficialPvTournamentMenuWindow window = CommonApiBase.CreateUi("OfficialPv", "OfficialPvTournamentMenuWindow").GetComponent<OfficialPvTournamentMenuWindow>();
        window.Init(res, teamData, ele, t_data);

        return window;
    }

    private TournamentData m_TournamentData;    //トーナメント情報.
    private OfficialPvTournamentElement m_OPVTournamentEle;
    private GameConstants.TeamType m_MyTeamType;    //自分のチームタイプ

    /// <summary>
    /// 初期化.
    /// </summary>
    protected virtual void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele, TournamentData t_data)
    {
        m_MyTeamData = teamData;
        m_PvInSessionEle = ele;
        m_TournamentData = t_data;
        m_Result = res;

        // team_max_num from this rule decides how many bars CreateBar builds and is the
        // denominator in both member count labels.
        m_PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(m_PvInSessionEle.qualifying_rule_no);
        m_OPVTournamentEle = GlobalResources.GLOBAL_RESOURCES.officialPvTournamentData.Find(m_PvInSessionEle.tournament_no);

        m_LeaderLabel.text = teamData.leader_name;
        m_RankLabel.text = string.Empty;

        // Only TPvP and TGvG show a member count and keep the team detail button; other types
        // destroy the button, which is why InfoUpdate null-checks m_TeamDetailButtonObj.
        if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP
            || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
        {
            m_MemberLabel.text = teamData.member_num + " / " + m_PvInSessionRule.team_max_num;
        }
        else
        {
            m_MemberLabel.text = string.Empty;
            Destroy(m_TeamDetailButtonObj);
        }

        // Must come before SetFocus, because the focus list includes the bars, and before
        // InfoUpdate, because TeamInfoUpdate only fills bars that already exist.
        CreateBar();    //メンバー表示バー作る

        SetFocus();

        // Runs as a coroutine, so Init returns before any server reply arrives.
        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// 初期化関数.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Fixed texts are read from the string table by id and do not depend on tournament data.
        m_LeftTitleLabel.text = StringTable.GetStringTable(3344);
        m_RightTitleLabel.text = StringTable.GetStringTable(3294);

        m_MatchingButtonLabel.text = StringTable.GetStringTable(3372);
        m_WatchingButtonLabel.text = StringTable.GetStringTable(3379);
        m_RuleButtonLabel.text = StringTable.GetStringTable(3257);
        m_RankingButtonLabel.text = StringTable.GetStringTable(3356);
        m_RankingButton02Label.text = StringTable.GetStringTable(3399);
        m_TeamDetailButtonLabel.text = StringTable.GetStringTable(3346);
        m_CloseButtonLabel.text = StringTable.GetStringTable(0);

        // The next-battle text stays hidden until InfoUpdate finds the current time outside the
        // battle window.
        m_NextBattleTextLabel.enabled = false;
        m_NextBattleTextPanel.SetActive(false);

        m_LeaderTextLabel.text = StringTable.GetStringTable(3301);
        m_RankTextLabel.text = StringTable.GetStringTable(3303);
        m_MemberTextLabel.text = StringTable.GetStringTable(3297);

        // The list must exist before Init calls CreateBar.
        m_BarList = new List<PlayerInfoBar>();

        // CreateBar instantiates this prefab once for each member slot.
        m_BarPrefab = (GameObject)Resources.Load("Archives/UI/OfficialPvTeamMember");

        // Resetting the last refresh time here means the first GetTime poll comes at least ten
        // seconds after Awake.
        m_PrevInfoTime = System.DateTime.Now;
    }

    /// <summary>
    /// タイム計上モード
    /// </summary>
    enum TimeCountMode
    {
        /// <summary>
        /// Wait counts down the pre-match wait, Play counts down the match itself, and Not turns
        /// the countdown in Update off.
        /// </summary>
        Wait = 0,
        Play = 1,
        Not = 2
    }

    /// <summary>
    /// Replaced with the current time in Awake.
    /// </summary>
    private System.DateTime m_PrevInfoTime = System.DateTime.FromFileTime(0);   //直前の情報更新時間

    private void Update()
    {
        if (m_TimeCountMode == TimeCountMode.Not)
            return;

        if (!m_RoomDeatilInfo.HasValue)
            return;

        // Polls room details again once ten seconds have passed; the timestamp is updated before
        // the reply arrives, so a slow reply does not start a second request.
        if (System.DateTime.Now - m_PrevInfoTime >= System.TimeSpan.FromSeconds(10))
        {
            StartCoroutine(GetTime());
            m_PrevInfoTime = System.DateTime.Now;
        }

        // In Wait, a negative time switches to Play. In Play, a negative time stops the countdown
        // and leaves the label fixed.
        if (m_TimeCountMode == TimeCountMode.Wait)
        {
            if (m_Time < 0f)
            {
                m_TimeCountMode = TimeCountMode.Play;
                // When the waiting phase runs out, the count switches to the match phase and
                // restarts from the match duration, e.g. duration_sec 600 gives 600 seconds.
                m_Time = m_RoomDeatilInfo.Value.duration_sec;
            }
        }
        else if (m_Time < 0f)
        {
            // When the match time has run out, the label is replaced with a fixed string unless it
            // already shows the zero-time text. Update then returns before decrementing, so m_Time
            // stays negative.
            if (m_RemainingTimeLabel.text != DungeonControllerSuperClass.GetCountTimeMinutesText(0, false))
                m_RemainingTimeLabel.text = StringTable.GetStringTable(3330);

            return;
        }

        // Example: with m_Time at 65.4 and a frame of 0.02 s, m_Time becomes 65.38, and the label
        // is formatted from the truncated value 65.
        m_Time -= Time.deltaTime;

        // The caption beside the time follows the mode, so it changes on the same frame Wait
        // switches to Play.
        if (m_TimeCountMode == TimeCountMode.Play)
            m_RemainingTimeTextLabel.text = StringTable.GetStringTable(2345);
        else
            m_RemainingTimeTextLabel.text = StringTable.GetStringTable(3375);

        m_RemainingTimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)m_Time, false);
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    protected virtual IEnumerator InfoUpdate()
    {
        // The connecting dialog stays up until every request below has finished, and is removed at
        // the end.
        CommonUtilBase.CreateConnectDialog();

        // The local clock is the default; it is replaced by the server time if GetNowTime reports
        // one.
        System.DateTime dateTime = System.DateTime.Now;
        yield return OfficialPvMenuManager.GetNowTime((t) =>
        {
            dateTime = t.Value;
        }, true);

        // start and finish are divided by 1000 before conversion, so they are stored in
        // milliseconds; for example, 90000 becomes 90 seconds.
        System.DateTime dataTimeStart = CommonUtilBase.UnixTimeStampToDateTime(m_TournamentData.start / 1000);
        System.DateTime dataTimeFinish = CommonUtilBase.UnixTimeStampToDateTime(m_TournamentData.finish / 1000);

        // Both ends are inclusive, so the exact start and finish instants count as battle time.
        bool isBattleTime = dateTime >= dataTimeStart && dateTime <= dataTimeFinish;   //対戦時間中か
        // Set to true only by an aff table reply whose final_flg is 0.
        bool isFirstFinalFlag = false;

        if (isBattleTime)
        {
            // Battle time: the matching and watching buttons are shown, the team detail button (if
            // it still exists) is hidden, and the battle panel replaces the status panel.
            m_MatchingButtonObj.SetActive(true);
            m_WatchingButtonObj.SetActive(true);
            if (m_TeamDetailButtonObj != null)
                m_TeamDetailButtonObj.SetActive(false);

            m_RightTitleLabel.text = StringTable.GetStringTable(3355);
            m_BattleModeObj.SetActive(true);
            m_StatusModeObj.SetActive(false);
            m_NextBattleTextLabel.enabled = false;
            m_NextBattleTextPanel.SetActive(false);

            // Waits for the room, countdown and member bars to load before the final-round check
            // below.
            yield return GetRoomInfo();
        }
        else
        {
            // Outside battle time the status panel is shown instead, with next-match text, rank
            // and team details.
            m_MatchingButtonObj.SetActive(false);
            m_WatchingButtonObj.SetActive(false);
            if (m_TeamDetailButtonObj != null)
                m_TeamDetailButtonObj.SetActive(true);

            m_BattleModeObj.SetActive(false);   //対戦ボタンオフ
            m_StatusModeObj.SetActive(true);
            m_NextBattleTextLabel.enabled = true;
            m_NextBattleTextPanel.SetActive(true);

            string opponent = string.Empty;

            // GetOpponentName reports an empty string when no other team is found, which selects
            // the format without an opponent.
            yield return GetOpponentName((name) => { opponent = name; });

            if (opponent != string.Empty)
            {
                // Arguments are year, month, day, hour on the 24-hour clock, minute and opponent.
                m_NextBattleTextLabel.text = string.Format(StringTable.GetStringTable(3354), dataTimeStart.Year, dataTimeStart.Month, dataTimeStart.Day, dataTimeStart.ToString("HH"), dataTimeStart.ToString("mm"), opponent);
            }
            else
            {
                // Same date and time arguments as above, without the opponent name.
                m_NextBattleTextLabel.text = string.Format(StringTable.GetStringTable(3357), dataTimeStart.Year, dataTimeStart.Month, dataTimeStart.Day, dataTimeStart.ToString("HH"), dataTimeStart.ToString("mm"));
            }

            // A rank of 0 or less, including no reply at all, is shown as "-".
            int myTeamRank = 0;

            yield return OfficialPvMenuManager.GetMyTeamRank((rank) => { myTeamRank = rank; }, m_MyTeamData, true, m_PvInSessionEle);

            m_RankLabel.text = (myTeamRank > 0) ? myTeamRank.ToString() : "-";   //自分のランク

            if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP
                || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
            {
                // The refreshed team data replaces m_MyTeamData, which the child windows and the
                // next GetOpponentName call then use. Here the member label shows the count alone,
                // without the rule maximum.
                yield return OfficialPvMenuManager.GetGuildTeamInfo((data) =>
                {
                    m_MyTeamData = data;
                    m_RightTitleLabel.text = m_MyTeamData.team_name;
                    m_LeaderLabel.text = m_MyTeamData.leader_name;
                    m_MemberLabel.text = m_MyTeamData.member_num.ToString();
                }, m_MyTeamData);
            }
        }

        // Each tournament type reads final_flg from its own aff table; a value of 0 marks the
        // first match and sets isFirstFinalFlag.
        if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
        {
            yield return CommonApi.OPvPGetAffTable((OPvPGetAffTableData dst) =>
            {
                isFirstFinalFlag = dst.final_flg == 0;
            }, m_PvInSessionEle.tournament_no);
        }
        else if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
        {
            yield return CommonApi.OGvGGetAffTable((OGvGGetAffTableData dst) =>
            {
                isFirstFinalFlag = dst.final_flg == 0;
            }, m_PvInSessionEle.tournament_no);
        }

        if (isFirstFinalFlag)//初戦
        {
            string message = StringTable.GetStringTable(3350);
            string okStr = string.Empty;

            // The OK label depends on the tournament type; any other type keeps an empty label.
            if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
            {
                okStr = StringTable.GetStringTable(3351);
            }
            else if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
            {
                okStr = StringTable.GetStringTable(3352);
            }

            // Confirming the message sends OPvPFinalFirst for this tournament; its reply is
            // ignored.
            OkWindowExec.Create((o_res) =>
            {
                CommonApi.OPvPFinalFirst((s_res) => { }, m_PvInSessionEle.tournament_no);
            }, message, okStr);
        }

        // Runs as soon as the message window is created, without waiting for it to be confirmed.
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 部屋情報取得
    /// </summary>
    IEnumerator GetRoomInfo()
    {
        // The uid from the room list reply is kept and the room array is ignored. If the reply
        // never sets it, the previous value, 0 at first, is used.
        yield return CommonApi.OfficialPvpListRoomStart((_uid, _rooms) =>
        {
            m_RoomUID = _uid;
        }, 4, m_PvInSessionEle.tournament_no);

        // Fetches details for the room just listed; the callback may store an empty value, which
        // leads to the error branch below.
        yield return CommonApi.PvpGetRoomDetailStart((arg1) =>
        {
            m_RoomDeatilInfo = arg1;
        }, m_RoomUID);

        if (m_RoomDeatilInfo.HasValue)
        {
            PvpRoomDetailInfo roomDetailInfo = m_RoomDeatilInfo.Value;

            // A positive wait starts in Wait with the wait seconds. Otherwise Play starts with
            // duration plus wait: wait 0 and duration 600 give 600, and wait -30 with duration 600
            // gives 570.
            if (roomDetailInfo.waitTime_sec > 0)
            {
                m_TimeCountMode = TimeCountMode.Wait;
                m_Time = m_RoomDeatilInfo.Value.waitTime_sec;
            }
            else
            {
                m_TimeCountMode = TimeCountMode.Play;
                m_Time = m_RoomDeatilInfo.Value.duration_sec + m_RoomDeatilInfo.Value.waitTime_sec;
            }

            PvpRoomPalyerInfo[] teamInfos;
            // Reset to 0 so that, if no member matches, GetTeamMenberInfos selects the room
            // players whose team_type is 0.
            m_MyTeamType = 0;

            if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
            {
                // TPvP matches tournament team members against room players by character number.
                yield return CommonApi.OPvPGetMemberinfo((dst) =>
                {
                    m_MyTeamType = GetMyTeamType(dst);
                }, m_PvInSessionEle.tournament_no);

                teamInfos = GetTeamMenberInfos();
            }
            else if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
            {
                // TGvG matches the guild member list from GetGuildInfoStart instead.
                yield return CommonApi.GetGuildInfoStart((info, mem) =>
                {
                    m_MyTeamType = GetMyTeamType(mem);
                }, 0, true);

                teamInfos = GetTeamMenberInfos();
            }
            else
            {
                // Other tournament types show no member bars.
                teamInfos = new PvpRoomPalyerInfo[0];
            }

            TeamInfoUpdate(teamInfos); //チーム情報更新
        }
        else
        {
            // Without room details a message is shown. Confirming it notifies the caller, or
            // deletes the menu through the manager when there is no callback, and then destroys
            // this window.
            OkWindowExec.Create((res) =>
            {
                if (m_Result != null)
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                else
                    OfficialPvMenuManager.Delete();

                Destroy(gameObject);
            }, StringTable.SystemUI38, StringTable.GetStringTable(2017));
        }
    }

    /// <summary>
    /// チームの情報更新(代入情報は一つのチームのうち自身のタイプに一致するものを代入すること)
    /// </summary>
    /// <param name="playerInfos"> チームが持つ選手の情報型 </param>
    private void TeamInfoUpdate(PvpRoomPalyerInfo[] playerInfos)
    {
        // The scroll position and clip range are reset on every refresh, so the member list goes
        // back to its default view.
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;   //ドラッグパネルのローカル座標を初期化
        if (m_DraggablePanel.panel != null)
            m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE; //ドラッグパネルのクリップ範囲を初期化

        // Counts every player passed in, even those beyond the number of bars, and this count is
        // what the matching button checks.
        m_MyTeamMemberNum = playerInfos.Length;
        m_TeamMemberNumLabel.text = m_MyTeamMemberNum + " / " + m_PvInSessionRule.team_max_num;

        // Iterates over the bars, not the players. With 5 bars and 3 players, bars 0–2 are filled
        // and bars 3–4 are hidden; players beyond the bar count are not shown.
        for (int i = 0; i < m_BarList.Count; ++i)
        {
            if (i < playerInfos.Length)
            {
                m_BarList[i].gameObject.SetActive(true);
                // The job text is the short name looked up from feature_no.
                m_BarList[i].SetInfo(null, string.Empty, playerInfos[i].name, playerInfos[i].base_lv,
                    GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(playerInfos[i].feature_no),
                    playerInfos[i].character_no, 240f);
            }
            else    //表示人数外のプレイヤーバーを非表示にする
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        // Lays the grid out again after bars have changed visibility.
        m_MemberBarGrid.Reposition();
    }

    /// <summary>
    /// 表示バーの生成
    /// </summary>
    private void CreateBar()
    {
        // Builds one bar per rule slot; a team_max_num of 0 or less builds none, and
        // TeamInfoUpdate then has nothing to fill.
        for (int i = 0; i < m_PvInSessionRule.team_max_num; ++i)   //ルール上の人数分生成
        {
            PlayerInfoBar playerBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_MemberBarGrid.transform).GetComponent<PlayerInfoBar>();
            // Adding UIDragPanelContents lets a drag that starts on a bar scroll m_DraggablePanel.
            UIDragPanelContents bar = playerBar.gameObject.AddComponent<UIDragPanelContents>();
            bar.draggablePanel = m_DraggablePanel;
            PlayerInfoBar playerInfoBar = playerBar.GetComponent<PlayerInfoBar>();
            // Bars start hidden and blank until TeamInfoUpdate fills them.
            playerBar.gameObject.SetActive(false);
            playerInfoBar.SetInfo(null, string.Empty, string.Empty, 0, string.Empty, 0, 240f);

            m_BarList.Add(playerBar);
        }

        m_MemberBarGrid.Reposition();
    }

    /// <summary>
    /// 自分のチームタイプの取得(トーナメント)
    /// </summary>
    /// <param name="members"> 参加者 </param>
    private GameConstants.TeamType GetMyTeamType(OfficialPvPteamMemberData[] members)
    {
        // Returns the team_type of the first room player, in room order, whose character number
        // appears among members, or 0 if none does. Reads .Value, so the caller must already hold
        // room details.
        PvpRoomDetailInfo RoomDetailInfo = m_RoomDeatilInfo.Value;

        PvpRoomPalyerInfo[] playerInfos = RoomDetailInfo.playerInfoS;

        for (int i = 0; i < playerInfos.Length; ++i)
        {
            var playerInfo = playerInfos[i];
            for(int j = 0; j < members.Length; ++j)
            {
                var member = members[j];
                if (playerInfo.character_no == member.char_no)
                {
                    return playerInfo.team_type;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 自分のチームタイプの取得(闘士場・ギルド杯)
    /// </summary>
    /// <param name="members"> 参加者 </param>
    private GameConstants.TeamType GetMyTeamType(GuildMemberInfo[] members)
    {
        // Same search as the tournament overload, but matched against charactor_no of guild
        // members.
        PvpRoomDetailInfo RoomDetailInfo = m_RoomDeatilInfo.Value;

        PvpRoomPalyerInfo[] playerInfos = RoomDetailInfo.playerInfoS;

        for (int i = 0; i < playerInfos.Length; ++i)
        {
            var playerInfo = playerInfos[i];
            for (int j = 0; j < members.Length; ++j)
            {
                var member = members[j];
                if (playerInfo.character_no == member.charactor_no)
                {
                    return playerInfo.team_type;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 自分のチームのメンバーの取得
    /// </summary>
    private PvpRoomPalyerInfo[] GetTeamMenberInfos()
    {
        // Keeps the room players whose team_type equals m_MyTeamType, in room order; GetTime
        // relies on the team type found earlier by GetRoomInfo.
        PvpRoomDetailInfo RoomDetailInfo = m_RoomDeatilInfo.Value;
        List<PvpRoomPalyerInfo> teamInfos = new List<PvpRoomPalyerInfo>();

        PvpRoomPalyerInfo[] playerInfos = RoomDetailInfo.playerInfoS;

        for (int i = 0; i < playerInfos.Length; ++i)
        {
            var playerInfo = playerInfos[i];
            if(playerInfo.team_type == m_MyTeamType)
            {
                teamInfos.Add(playerInfo);
            }
        }

        return teamInfos.ToArray();
    }

    /// <summary>
    /// 残り時間取得
    /// </summary>
    private IEnumerator GetTime()
    {
        // The reply replaces m_RoomDeatilInfo. When it has no value, Update stops at its HasValue
        // check. When it has one, the bars are refreshed and the countdown restarts from the
        // server values, using the same rule as GetRoomInfo.
        yield return CommonApi.PvpGetRoomDetailStart((roomdetil) =>
        {
            m_RoomDeatilInfo = roomdetil;

            if (m_RoomDeatilInfo.HasValue)
            {
                TeamInfoUpdate(GetTeamMenberInfos());

                if (m_RoomDeatilInfo.Value.waitTime_sec > 0)
                {
                    m_TimeCountMode = TimeCountMode.Wait;
                    m_Time = m_RoomDeatilInfo.Value.waitTime_sec;
                }
                else
                {
                    m_TimeCountMode = TimeCountMode.Play;
                    m_Time = m_RoomDeatilInfo.Value.duration_sec + m_RoomDeatilInfo.Value.waitTime_sec;
                }
            }
        }, m_RoomUID);
    }

    /// <summary>
    /// チーム対戦参加申請送信
    /// </summary>
    private IEnumerator ParticipationExec()
    {
        // The connecting dialog is removed inside the reply callback, before the result window
        // appears.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PvpReserveStart((res) =>
        {
            CommonUtilBase.DeleteConnectDialog();

            // On success, confirming the message enters the room's map and destroys this window.
            // On failure, only a message with a different label is shown.
            if (res == ServerApiResult.GAMEAPIRESULT_OK) {
                string message = StringTable.GetStringTable(3372);
                string okStr = StringTable.GetStringTable(3377);
                OkWindowExec.Create((o_res) =>
                {
                    CommonApi.PvpEnterMap(m_RoomUID);

                    Destroy(this.gameObject);
                }, message, okStr);
            }
            else {
                string message = StringTable.GetStringTable(3372);
                string okStr = StringTable.GetStringTable(3378);
                OkWindowExec.Create((o_res) =>
                {
                }, message, okStr);
            }
        }, m_RoomUID);
    }

    /// <summary>
    /// 対戦相手のチーム名を取得する
    /// </summary>
    private IEnumerator GetOpponentName(System.Action<string> name)
    {
        // team stays 0 unless one of the four slots below holds another team.
        int team = 0;

        //対戦中の相手を調べる
        if (m_TournamentData.team1 != 0 && m_TournamentData.team1 != m_MyTeamData.team_no)
        {
            team = m_TournamentData.team1;
        }
        else if (m_TournamentData.team2 != 0 && m_TournamentData.team2 != m_MyTeamData.team_no)
        {
            team = m_TournamentData.team2;
        }
        else if (m_TournamentData.team3 != 0 && m_TournamentData.team3 != m_MyTeamData.team_no)
        {
            team = m_TournamentData.team3;
        }
        else if (m_TournamentData.team4 != 0 && m_TournamentData.team4 != m_MyTeamData.team_no)
        {
            team = m_TournamentData.team4;
        }

        // Only positive team numbers are looked up; otherwise the caller gets an empty name.
        if (team > 0)
        {
            if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
            {
                // TPvP reads the team name from tournament team info, and TGvG reads the guild
                // name. For any other type the callback is never invoked, so the caller's value
                // stays as it was.
                yield return CommonApi.OPvPGetTeamInfo((dst) =>
                {
                    name(dst.team_name);
                }, m_PvInSessionEle.tournament_no, team);
            }
            else if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG)
            {
                yield return CommonApi.GetGuildInfoStart((info, mem) =>
                {
                    name(info.name);
                }, team, false);
            }
        }
        else
        {
            name(string.Empty);
        }
    }

	/// <summary>
    /// 子オブジェクトがクリックされた時の処理.
    /// </summary>
    /// <param name="component">クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so a click branch can wait on server requests such as the
        // reservation.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// OnClickされた時の実処理.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Buttons are told apart only by GameObject name, so renaming a button object in the
        // prefab stops its branch from running.
        switch (component.name)   //ボタン名による判定
        {
            case "MatchingButton":  //参加ボタン
                {
                    // Only Play with 120 seconds or less remaining blocks entry; in Wait mode
                    // joining is allowed at any time.
                    if (m_TimeCountMode == TimeCountMode.Play && m_Time <= LIMIT_TIME)   //終了間際は参加不可
                    {
                        OkWindowExec.Create((res) =>
                        {
                        }, StringTable.GetStringTable(3383), StringTable.GetStringTable(3384));
                    }
                    else if (m_MyTeamMemberNum < m_PvInSessionRule.team_max_num)
                    {
                        // The team is below its rule maximum, so a reservation request is sent.
                        yield return ParticipationExec();
                    }
                    else
                    {
                        // The team is full, so only a message is shown.
                        OkWindowExec.Create((res) =>
                        {
                        }, StringTable.GetStringTable(3383), StringTable.GetStringTable(3387));
                    }

                    break;
                }
            case "WatchingButton":  //観戦ボタン
                {
                    // This window is hidden while the watching window is open. OK passes OK to the
                    // caller and destroys this window; any other result shows it again without
                    // refreshing.
                    gameObject.SetActive(false);

                    OfficialPvWatchingMenuWindow.Create((res) =>
                    {
                        if(res == GameConstants.WindowResult.OK)
                        {
                            m_Result.Invoke(GameConstants.WindowResult.OK);
                            Destroy(gameObject);
                        }else
                            gameObject.SetActive(true);
                    }, m_PvInSessionEle, m_PvInSessionRule, m_MyTeamData);

                    break;
                }
            case "RuleButton":      //開催概要ボタン
                {
                    // When the schedule window closes, this window is shown again and InfoUpdate
                    // reloads all of its state.
                    gameObject.SetActive(false);

                    OfficialPvScheduleWindow.Create((res) =>
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                    }, m_PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(m_PvInSessionEle, true));

                    break;
                }
            case "InfoRankingButton":   //ランキングウィンドウボタン
                {
                    // The two ranking buttons differ only in the first flag passed to
                    // OfficialPvRankingWindow; both refresh this window on return.
                    gameObject.SetActive(false);
                    OfficialPvRankingWindow.Create((res) =>
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                    }, m_PvInSessionEle, true, true, m_MyTeamData.team_no);

                    break;
                }
            case "RankingButton":   //ランキングウィンドウボタン
                {
                    gameObject.SetActive(false);
                    OfficialPvRankingWindow.Create((res) =>
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                    }, m_PvInSessionEle, false, true, m_MyTeamData.team_no);

                    break;
                }
            case "TeamDetailButton":  //メンバーボタン
                {
                    // OK from the team info window closes this menu the same way as the close
                    // button, but reports OK; any other result shows the window again and
                    // refreshes it.
                    gameObject.SetActive(false);

                    OfficialPvTeamInfoWindow.Create((res2) =>
                            {
                                if (res2 == GameConstants.WindowResult.OK)
                                {
                                    if (m_Result != null)
                                        m_Result.Invoke(GameConstants.WindowResult.OK);
                                    else
                                        OfficialPvMenuManager.Delete();

                                    Destroy(gameObject);
                                }
                                else
                                {
                                    gameObject.SetActive(true);
                                    StartCoroutine(InfoUpdate());
                                }
                            }, m_MyTeamData, m_PvInSessionEle);

                    break;
                }
            case "CloseButton":     //閉じるボタン
                {
                    // The caller decides what happens on close; with no caller, the menu manager
                    // removes the menu.
                    if (m_Result != null)
                        m_Result.Invoke(GameConstants.WindowResult.Close);
                    else
                        OfficialPvMenuManager.Delete();

                    Destroy(gameObject);

                    break;
                }
            default:
                {
                    break;
                }
        }

        // Every branch ends here, so the coroutine always yields once before finishing.
        yield return null;
    }

    /// <summary>
    /// 閉じるボタンを押された時の処理.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_Result != null)   //外部でウィンドウのインスタンスが生成されたら外部で処理する
        {
            m_Result.Invoke(GameConstants.WindowResult.Close);
        }
        else
        {
            OfficialPvMenuManager.Delete();
        }

        // The window is destroyed in both cases, after notification.
        Destroy(gameObject);
    }

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// Focus moves vertically through the objects returned by GetFocusObjList, including the
		// bars built by CreateBar.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

    /// <summary>
    /// フォーカスオブジェクトリスト取得
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // The list order is the order handed to UIFocusableComponent: the buttons first, then
        // every member bar, hidden ones included.
        List<GameObject> focusObjs = new List<GameObject>();

        focusObjs.Add(m_MatchingButtonObj);
        // Buttons without a stored object are reached through their label's parent, so each label
        // must sit directly under its button object.
        focusObjs.Add(m_RuleButtonLabel.transform.parent.gameObject);
        focusObjs.Add(m_RankingButtonLabel.transform.parent.gameObject);
        focusObjs.Add(m_RankingButton02Label.transform.parent.gameObject);
        focusObjs.Add(m_WatchingButtonObj);
        focusObjs.Add(m_CloseButtonLabel.transform.parent.gameObject);
        focusObjs.Add(m_TeamDetailButtonLabel.transform.parent.gameObject);
        foreach (var bar in m_BarList)
            focusObjs.Add(bar.gameObject);

        return focusObjs;
    }
}
