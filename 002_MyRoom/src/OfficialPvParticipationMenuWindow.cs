/*
 * Shows a pre-entry window for an official PvP or guild match room, where the player can join a
 * team, watch, or cancel. Create builds the window and Init sets its labels, then starts
 * InfoUpdate. InfoUpdate reads the room detail, finds which team the player's own members are in,
 * builds the opponent team bars, and fills the player list. Update counts down the wait and play
 * time every frame. Every updateInterval seconds it either retries a full InfoUpdate or only
 * refreshes the room detail through GetTime. Button clicks go through OnClickTask, which checks
 * the remaining time, capacity and battle count before it reserves a slot or enters the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OfficialPvParticipationMenuWindow : UiPanelControl
{
    [SerializeField]
    private UILabel LeftTitleLabel = null;            //左上のラベル
    [SerializeField]
    private UILabel RightTitleLabel = null;           //右上のラベル
    [SerializeField]
    private UILabel ParticipationButtonLabel = null;   //参加ボタン
    [SerializeField]
    private UILabel WatchingButtonLabel = null;        //観戦ボタン
    [SerializeField]
    private UILabel CancelButtonLabel = null;          //やめるボタン
    [SerializeField]
    private UILabel RemainingTimeLabel = null;         //残り時間
    [SerializeField]
    private UILabel RemainingTimeTextLabel = null;     //残り時間ラベル
    [SerializeField]
    private UILabel OpponentTextLabel = null;         //"商店対象"のラベル
    [SerializeField]
    private UILabel MessageTextLabel = null;          //"対戦相手"のラベル
    [SerializeField]
    private UILabel TeamMemberNumLabel = null;        //チームの人数ラベル
    [SerializeField]
    private GameObject ParticipationButtonObj = null;  //参加ボタン(部分)
    [SerializeField]
    private GameObject WatchingButtonObj = null;       //観戦ボタン(部分)
    [SerializeField]
    private UILabel TextLabel = null;                 //ラベル
    [SerializeField]
    private UIGrid Grid = null;                       //プレイヤーバーのグリッド
    [SerializeField]
    private UIDraggablePanel DraggablePanel = null;    //ドラッグしたら動くパネル
    [SerializeField]
    private UIGrid OpponentBarGrid = null;            //対戦相手バーのグリッド
    /// <summary>
    /// Player bars shown in Grid; they are destroyed and rebuilt on every TeamInfoUpdate.
    /// </summary>
    private List<GameObject> barList;//プレイヤーバーのリスト
    private GameObject barPrefab;//プレイヤーバー
    /// <summary>
    /// Every opponent bar object, including empty teams; opponentTeamBarList below holds only the
    /// selectable ones.
    /// </summary>
    private List<GameObject> teamBarList;//対戦相手バーのリスト
    private List<OfficialPvOpponentTeamBar> opponentTeamBarList;//対戦相手バーのリスト
    /// <summary>
    /// Upper bound for currentRetryCount. It is only incremented in Update, so an incomplete room
    /// can trigger at most three full refreshes while this window exists.
    /// </summary>
    private const byte RETRY_MAX = 3;
    /// <summary>
    /// Passed with this window to each filled opponent bar so that bar is tied to
    /// OpponentBarSelectExec.
    /// </summary>
    const string OPPONENT_BAR_SELECT_EXEC = "OpponentBarSelectExec";
    private GameObject opponentTeamBarPrefab;//対戦相手のプレイヤーバー
    private byte currentRetryCount;
    /// <summary>
    /// Stays null until GetTime gets a room detail. Update does nothing while it is null, and the
    /// GetTeamMenberInfos overloads and GetTeamMemberCount read .Value, so they need it set.
    /// </summary>
    private PvpRoomDetailInfo? RoomDeatilInfo;
    private PvpRoomInfo RoomInfo;
    /// <summary>
    /// Local position given to whichever of the two action buttons remains when the other is
    /// hidden.
    /// </summary>
    private Vector3 BUTTON_CENTER_POS = new Vector3(515, -285, 0);
    private bool isWatching;
    /// <summary>
    /// Set when InfoUpdate found a team with no leader or guild, which makes Update retry a full
    /// InfoUpdate instead of only refreshing the time.
    /// </summary>
    private bool isInfoUpdateFailed;
    /// <summary>
    /// True while InfoUpdate runs, so Update does not start a second one on top of it.
    /// </summary>
    private bool isConnecting;
    private OfficialPvElement PvInSessionEle;
    private OfficialPvRulesElement PvInSessionRule;
    /// <summary>
    /// Seconds left in the current phase, decreased by Time.deltaTime in Update and reset by each
    /// GetTime.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Joining is refused in the Play phase once 120 seconds or less remain; watching uses the
    /// 60-second limit below.
    /// </summary>
    private float LIMIT_TIME = 120f;
    private float WATCHING_LIMIT_TIME = 60f;
    public enum TimeCountMode
    {
        Wait, Play, Not
    }
    /// <summary>
    /// Stays Not until the first room detail arrives; GetTime then sets Wait or Play.
    /// </summary>
    private TimeCountMode m_TimeCountMode = TimeCountMode.Not;
    /// <summary>
    /// Seconds between refreshes in Update; InfoUpdate sets it back to 10, or to 1 when a team is
    /// still empty.
    /// </summary>
    private int updateInterval = 10;
    /// <summary>
    /// Scroll panel position and NGUI clip range restored after each player list rebuild, so the
    /// new list is shown from its start.
    /// </summary>
    private Vector3 DEFAULT_PANEL_POS = new Vector3(500, 60, -1);
    private Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 420);
    private int myTeamMemberNum;
    private int watchingNum;
    /// <summary>
    /// Starts far in the past, but InfoUpdate sets it to now before the first room detail exists,
    /// so the first refresh comes updateInterval seconds after opening.
    /// </summary>
    private DateTime prevInfoTime = DateTime.FromFileTime(0);
    /// <summary>
    /// Team types of the listed teams, in the same order as the opponent bars; watching mode
    /// selects index 0 first.
    /// </summary>
    GameConstants.TeamType[] PlayTeamTypes;
    UIFocusableComponent m_FocusCom;

    Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Instantiates the window prefab and initializes it. The caller's callback is invoked only on
    /// cancel or back key, not when the player joins or watches.
    /// </summary>
    public static OfficialPvParticipationMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, PvpRoomInfo info, bool _isWatching)
    {
        OfficialPvParticipationMenuWindow self = CommonApiBase.CreateUi("UI_prefab", "OfficialPvEvent/UI_OfficialPvParticipationMenuWindow").GetComponent<OfficialPvParticipationMenuWindow>();

        self.Init(res, ele, rule, info, _isWatching);
        return self;
    }
    /// <summary>
    /// Stores the room and tournament data, and picks title and message texts for watching or
    /// joining. In join mode it hides the watch button and centres the join button. It then starts
    /// the first InfoUpdate, which relies on the bar lists that Awake creates.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, PvpRoomInfo info, bool _isWatching)
    {
        result = res;
        RoomInfo = info;
        isWatching = _isWatching;
        PvInSessionEle = ele;
        PvInSessionRule = rule;
        if (isWatching)
        {
            LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3380);
        }
        else
        {
            LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3370);
        }

        RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3371);
        ParticipationButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3372);
        WatchingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3379);
        CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
        RemainingTimeTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3375);
        OpponentTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3374);

        if (isWatching)
        {
            MessageTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3381);
            TextLabel.text = StringTable.GetStringTable((StringTable.TableData)3382);
        }
        else
        {
            MessageTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3373);
            TextLabel.text = StringTable.GetStringTable((StringTable.TableData)3376);
            WatchingButtonObj.SetActive(false);
            ParticipationButtonObj.transform.localPosition = BUTTON_CENTER_POS;
        }
        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// Creates the bar lists and loads both bar prefabs before any InfoUpdate can use them.
    /// SetFocus runs here while the lists are still empty, so the first focus list holds only the
    /// three buttons.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        barList = new List<GameObject>();
        barPrefab = (GameObject)Resources.Load("UI/Prefab/Lobby01/UI_dungeon_Vs_PlayerInfoBar");
        opponentTeamBarList = new List<OfficialPvOpponentTeamBar>();
        opponentTeamBarPrefab = (GameObject)Resources.Load("UI/Prefab/OfficialPv/UI_OfficialPvParticipationMenuWindow_OpponentBar");
        teamBarList = new List<GameObject>();
        SetFocus();
    }

    /// <summary>
    /// Does nothing until a room detail exists. A full InfoUpdate is retried only when the last one
    /// saw an empty team, no update is running, and retries are left. Otherwise GetTime just
    /// reloads the room detail, which also resets m_Time and the phase.
    /// </summary>
    void Update()
    {
        if (RoomDeatilInfo.HasValue)
        {
            if (DateTime.Now - prevInfoTime >= TimeSpan.FromSeconds(updateInterval))
            {
                if (isInfoUpdateFailed && !isConnecting && currentRetryCount < RETRY_MAX)
                {
                    currentRetryCount++;
                    StartCoroutine(InfoUpdate());
                }
                else
                {
                    StartCoroutine(GetTime());
                }
                prevInfoTime = DateTime.Now;
            }
            // The Wait phase rolls over into the Play phase once the wait countdown passes zero.
            // The new Play time is duration_sec less the time already past zero. For
            // example, with wait 30 and duration 600, the Play countdown starts at 600.
            if (m_TimeCountMode == TimeCountMode.Wait && m_Time < 0)
            {
                m_TimeCountMode = TimeCountMode.Play;
                m_Time = RoomDeatilInfo.Value.duration_sec + m_Time;
            }
            else if (m_Time <= 0)
            {
                RemainingTimeLabel.text = "--:--";
                return;
            }
            m_Time -= Time.deltaTime;
            if (m_TimeCountMode == TimeCountMode.Play)
            {
                RemainingTimeTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3375);
            }
            else
            {
                RemainingTimeTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2345);
            }
            // The countdown is cut to whole seconds, so 125.7 seconds is passed as 125.
            RemainingTimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)m_Time, false);
        }
    }


    /// <summary>
    /// 情報のアップデート 
    /// </summary>
    /// <returns></returns>
    private IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();
        isConnecting = true;
        prevInfoTime = DateTime.Now;
        // Refreshes RoomDeatilInfo and resets the countdown before any team logic runs. If the
        // room detail cannot be read, the coroutine stops here. In that case isConnecting is
        // cleared and the connect dialog is closed, and Update does nothing because RoomDeatilInfo
        // has no value.
        yield return StartCoroutine(GetTime());
        if (!RoomDeatilInfo.HasValue)
        {
            isConnecting = false;
            CommonUtilBase.DeleteConnectDialog();
            yield break;
        }
        // Stays empty if no member of the player's side is in the room, giving a member count of
        // 0.
        PvpRoomPalyerInfo[] playerInfos = new PvpRoomPalyerInfo[] { };
        PvpRoomDetailInfo roomInfo = RoomDeatilInfo.Value;
        GameConstants.TeamType teamType = GameConstants.TeamType.NONE;
        var tmp_TeamInfo = new List<PvpRoomTeamInfo>(roomInfo.teamInfoS);
        // PvP and GvG tournaments look up the tournament team members by tournament_no. Other
        // types use the player's guild member list. Either list goes to the matching
        // GetTeamMenberInfos overload, which also reports the player's team through the callback.
        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
        {
            OfficialPvPteamMemberData[] members = new OfficialPvPteamMemberData[] { };
            yield return CommonApi.OPvPGetMemberinfo((OfficialPvPteamMemberData[] dst) =>
            {
                members = dst;
            }, PvInSessionEle.tournament_no);
            playerInfos = GetTeamMenberInfos(type => { teamType = type; }, members);
        }
        else
        {
            GuildMemberInfo[] members = new GuildMemberInfo[] { };
            yield return (CommonApi.GetGuildInfoStart((GuildInfo arg1, GuildMemberInfo[] arg2) =>
            {
                members = arg2;
            }, 0, true));
            playerInfos = GetTeamMenberInfos(type => { teamType = type; }, members);
        }
        myTeamMemberNum = playerInfos.Length;

        // When watching, the join button is hidden if the player has no team in the room. Room
        // players with team type NONE are counted as spectators, and the NONE entry is dropped
        // from the team list.
        if (isWatching)
        {
            if (myTeamMemberNum <= 0)
            {
                ParticipationButtonObj.SetActive(false);
                WatchingButtonObj.transform.localPosition = BUTTON_CENTER_POS;
            }
            watchingNum = 0;
            for (int i = 0; i < roomInfo.playerInfoS.Length; i++)
            {
                if (roomInfo.playerInfoS[i].team_type == GameConstants.TeamType.NONE)
                {
                    watchingNum++;
                }
            }
            tmp_TeamInfo.RemoveAll(info => info.team_type == GameConstants.TeamType.NONE);
            roomInfo.teamInfoS = tmp_TeamInfo.ToArray();
        }
        else
        {
            // When joining, both the NONE entry and the player's own team are dropped, so only
            // opposing teams get bars. The member label shows the own count and team_max_num with
            // string-table text between them.
            tmp_TeamInfo.RemoveAll(info => info.team_type == GameConstants.TeamType.NONE || info.team_type == teamType);
            roomInfo.teamInfoS = tmp_TeamInfo.ToArray();
            TeamMemberNumLabel.text = (myTeamMemberNum + StringTable.GetStringTable((StringTable.TableData)2896) + PvInSessionRule.team_max_num);
        }

        DeleteTeamBar();
        updateInterval = 10;
        isInfoUpdateFailed = false;
        // Each team gets an entry here before the null check, so the indices stay aligned with
        // teamInfoS even if a bar fails to build.
        PlayTeamTypes = new GameConstants.TeamType[roomInfo.teamInfoS.Length];
        for (int i = 0; i < PlayTeamTypes.Length; i++)
        {
            PlayTeamTypes[i] = roomInfo.teamInfoS[i].team_type;
            GameObject obj = CommonApiBase.CreatePreUI(opponentTeamBarPrefab, OpponentBarGrid.transform);
            if (obj == null)
            {
                continue;
            }
            OfficialPvOpponentTeamBar opponentBar = obj.GetComponent<OfficialPvOpponentTeamBar>();
            string name = string.Empty;
            string count = string.Empty;
            // A team counts as filled when it has a leader character or a guild. Its name comes
            // from the leader's profile for PvP and GvG, and from the guild info otherwise. Its
            // count is the room players with that team type, compared with team_max_num.
            if (roomInfo.teamInfoS[i].leader_character_no > 0 || roomInfo.teamInfoS[i].guild_no > 0)
            {
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
                {
                    yield return (CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) =>
                    {
                        name = prof.character_name;
                    }, roomInfo.teamInfoS[i].leader_character_no));
                }
                else
                {
                    yield return (CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] mem) =>
                    {
                        name = info.name;
                    }, roomInfo.teamInfoS[i].guild_no, false));
                }
                count = (GetTeamMemberCount(roomInfo.teamInfoS[i].team_type) +
                       StringTable.GetStringTable((StringTable.TableData)2896) + PvInSessionRule.team_max_num);

                opponentBar.SetInfo(this.gameObject, OPPONENT_BAR_SELECT_EXEC, roomInfo.teamInfoS[i].team_type, name, count);
                opponentTeamBarList.Add(opponentBar);
                // The flags are reset before the loop, so any empty team keeps
                // isInfoUpdateFailed true.
            }
            else
            {
                // Empty teams get a bar with no target and a placeholder name. They are kept out
                // of opponentTeamBarList, so they cannot be selected or focused, and the refresh
                // interval drops to 1 second.
                opponentBar.SetInfo(null, string.Empty, roomInfo.teamInfoS[i].team_type, "---", string.Empty);
                updateInterval = 1;
                isInfoUpdateFailed = true;
            }
            teamBarList.Add(obj);
        }
        OpponentBarGrid.Reposition();

        // In join mode the list shows the player's own team if it has anyone. In watching mode the
        // first listed team is selected automatically; with no teams the player list is left as it
        // was.
        if (!isWatching)
        {
            if (playerInfos.Length > 0)
            {
                TeamInfoUpdate(playerInfos);
            }
        }
        else if (roomInfo.teamInfoS.Length > 0)
        {
            OpponentBarSelectExec(PlayTeamTypes[0]);
        }

        isConnecting = false;
        CommonUtilBase.DeleteConnectDialog();
    }
    /// <summary>
    /// Rebuilds the player list from the given players and attaches a UIDragPanelContents to each
    /// bar, so dragging a bar scrolls DraggablePanel. After repositioning, the focus list is
    /// rebuilt to include the new bars, and the scroll position is reset.
    /// </summary>
    private void TeamInfoUpdate(PvpRoomPalyerInfo[] playerInfos)
    {
        DeleteBar();
        TeamMemberNumLabel.text = (playerInfos.Length + StringTable.GetStringTable((StringTable.TableData)2896) + PvInSessionRule.team_max_num);
        foreach (var playerInfo in playerInfos)
        {
            GameObject obj = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (obj != null)
            {
                UIDragPanelContents dragPanel = obj.AddComponent<UIDragPanelContents>();
                dragPanel.draggablePanel = DraggablePanel;

                PlayerInfoBar teamBar = obj.GetComponent<PlayerInfoBar>();
                teamBar.SetInfo(null, string.Empty, playerInfo.name, playerInfo.base_lv,
                    GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(playerInfo.feature_no), playerInfo.character_no, 240);

                barList.Add(obj);
            }
        }

        Grid.Reposition();
        ResetFocud();
        DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        if (DraggablePanel.panel != null)
        {
            DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        }
    }

    /// <summary>
    /// DestroyImmediate is used because Destroy is deferred to the end of the frame.
    /// Grid.Reposition, which follows right after in TeamInfoUpdate, would otherwise still lay out
    /// the old bars.
    /// </summary>
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(barList[i]);
            }
            barList.Clear();
        }
    }
    /// <summary>
    /// Destroys every opponent bar at once for the same reason. It also clears opponentTeamBarList,
    /// whose components live on those same objects.
    /// </summary>
    private void DeleteTeamBar()
    {
        if (teamBarList != null)
        {
            for (int i = 0; i < teamBarList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(teamBarList[i]);
            }
            teamBarList.Clear();
            opponentTeamBarList.Clear();
        }
    }
    /// <summary>
    /// 指定したチームの情報を取得
    /// </summary>
    /// <param name="team_type"></param>
    /// <returns></returns>
    private PvpRoomPalyerInfo[] GetTeamMenberInfos(GameConstants.TeamType team_type)
    {
        var tmpList = new List<PvpRoomPalyerInfo>();
        PvpRoomPalyerInfo pool;
        var roomInfos = RoomDeatilInfo.Value.playerInfoS;
        for (int i = 0; i < roomInfos.Length; i++)
        {
            pool = roomInfos[i];
            if (team_type == pool.team_type)
            {
                tmpList.Add(pool);
            }
        }
        return tmpList.ToArray();
    }

    /// <summary>
    /// Counts the room players in team_type. It reads the full player list, including players in
    /// teams dropped from teamInfoS.
    /// </summary>
    private int GetTeamMemberCount(GameConstants.TeamType team_type)
    {
        int count = 0;
        PvpRoomPalyerInfo pool;
        var roomInfos = RoomDeatilInfo.Value.playerInfoS;
        for (int i = 0; i < roomInfos.Length; i++)
        {
            pool = roomInfos[i];
            if (team_type == pool.team_type)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 指定したチームの情報を取得（公式戦組み合わせ表専用）
    /// </summary>
    /// <param name="type"></param>
    /// <param name="members"></param>
    /// <returns></returns>
    private PvpRoomPalyerInfo[] GetTeamMenberInfos(Action<GameConstants.TeamType> type, OfficialPvPteamMemberData[] members)
    {
        PvpRoomDetailInfo myinfo = RoomDeatilInfo.Value;
        PvpRoomPalyerInfo? pool = null;
        PvpRoomPalyerInfo[] roomInfos = myinfo.playerInfoS;
        var tmpList = new List<PvpRoomPalyerInfo>();
        for (int i = 0; i < roomInfos.Length; i++)
        {
            PvpRoomPalyerInfo roomInfo = roomInfos[i];
            if (pool == null)
            {
                foreach (var member in members)
                {
                    if (roomInfo.character_no == member.char_no)
                    {
                        pool = roomInfo;
                    }
                }
            }
        }
        if (pool == null)
        {
            type(GameConstants.TeamType.NONE);
        }
        else
        {
            roomInfos = myinfo.playerInfoS;
            for (int j = 0; j < roomInfos.Length; j++)
            {
                PvpRoomPalyerInfo roomInfo = roomInfos[j];
                if (roomInfo.team_type == pool.Value.team_type)
                {
                    tmpList.Add(roomInfo);
                }
            }

            type(pool.Value.team_type);
        }
        return tmpList.ToArray();
    }
    /// <summary>
    /// 指定したチームの情報を取得（ギルド戦組み合わせ表専用）
    /// </summary>
    /// <param name="type"></param>
    /// <param name="members"></param>
    /// <returns></returns>
    private PvpRoomPalyerInfo[] GetTeamMenberInfos(Action<GameConstants.TeamType> type, GuildMemberInfo[] members)
    {
        PvpRoomDetailInfo myinfo = RoomDeatilInfo.Value;
        PvpRoomPalyerInfo? pool = null;
        PvpRoomPalyerInfo[] roomInfos = myinfo.playerInfoS;
        var tmpList = new List<PvpRoomPalyerInfo>();
        for (int i = 0; i < roomInfos.Length; i++)
        {
            PvpRoomPalyerInfo roomInfo = roomInfos[i];
            if (pool == null)
            {
                foreach (var member in members)
                {
                    if (roomInfo.character_no == member.charactor_no)
                    {
                        pool = roomInfo;
                    }
                }
            }
        }
        if (pool == null)
        {
            type(GameConstants.TeamType.NONE);
        }
        else
        {
            roomInfos = myinfo.playerInfoS;
            for (int j = 0; j < roomInfos.Length; j++)
            {
                PvpRoomPalyerInfo roomInfo = roomInfos[j];
                if (roomInfo.team_type == pool.Value.team_type)
                {
                    tmpList.Add(roomInfo);
                }
            }

            type(pool.Value.team_type);
        }

        return tmpList.ToArray();
    }

    /// <summary>
    /// Reloads the room detail by room_uid and resets the countdown from it. A positive
    /// waitTime_sec starts the Wait phase. Otherwise Play time is duration_sec plus the zero or
    /// negative wait, so duration 600 with wait -45 gives 555 seconds. A null detail leaves m_Time
    /// and the phase unchanged.
    /// </summary>
    private IEnumerator GetTime()
    {
        yield return (CommonApi.PvpGetRoomDetailStart((roomdetil) =>
        {
            RoomDeatilInfo = roomdetil;

            if (RoomDeatilInfo.HasValue)
            {
                if (RoomDeatilInfo.Value.waitTime_sec > 0)
                {
                    m_Time = RoomDeatilInfo.Value.waitTime_sec;
                    m_TimeCountMode = TimeCountMode.Wait;
                }
                else
                {
                    m_Time = RoomDeatilInfo.Value.duration_sec + RoomDeatilInfo.Value.waitTime_sec;
                    m_TimeCountMode = TimeCountMode.Play;
                }
            }
        },RoomInfo.room_uid));

    }
    ///<summary> 参加ボタン通信処理</summary>
    private IEnumerator ParticipationExec()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return (CommonApi.PvpReserveStart((res) =>
        {
            CommonUtilBase.DeleteConnectDialog();
            if (ServerApiResult.GAMEAPIRESULT_OK == res)
            {
                OkWindowExec.Create((o_res) =>
                {
                    CommonApi.PvpEnterMap(RoomInfo.room_uid);
                    UnityEngine.Object.Destroy(gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)3372), StringTable.GetStringTable((StringTable.TableData)3377));
            }
            else
            {
                OkWindowExec.Create((o_res) =>
                {
                }, StringTable.GetStringTable((StringTable.TableData)3372), StringTable.GetStringTable((StringTable.TableData)3378));
            }
        }, RoomInfo.room_uid));
    }

    ///<summary>観戦ボタン通信処理</summary>
    private IEnumerator WatchingExec()
    {
        CommonApi.PvpEnterMap(RoomInfo.room_uid);
        yield return null;
        UnityEngine.Object.Destroy(gameObject);
    }
    ///<summary>対戦チームバー選択</summary>
    private void OpponentBarSelectExec(GameConstants.TeamType team_type)
    {
        if (team_type != GameConstants.TeamType.NONE)
        {
            if (!isWatching)
            {
                return;
            }

            foreach (var bar in opponentTeamBarList)
            {
                bar.BackColorCheck(team_type);
            }
            TeamInfoUpdate(GetTeamMenberInfos(team_type));
        }
    }
    /// <summary>
    /// Gets the number of battles still possible from the PvP or GvG affiliation table. Any other
    /// tournament type reports 0, which OnClickTask treats as no battles left.
    /// </summary>
    private IEnumerator GetBattleRemainingCount(Action<int> dst)
    {
        int remaining = 0;
        CommonUtilBase.CreateConnectDialog();
        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp)
        {
            yield return CommonApi.OPvPGetAffTable((OPvPGetAffTableData arg1) =>
            {
                remaining = arg1.possTimes;
            }, PvInSessionEle.tournament_no);
        }
        else if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
        {
            yield return CommonApi.OGvGGetAffTable((OGvGGetAffTableData arg1) =>
            {
                remaining = arg1.possTimes;
            }, PvInSessionEle.tournament_no);
        }
        CommonUtilBase.DeleteConnectDialog();
        dst(remaining);
    }
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Buttons are told apart by GameObject name. For joining, the checks run in this order: too
    /// little play time left, own team full (join mode only), then the server-side battle count,
    /// and only then the reservation. The first failing check shows a notice and stops.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        if (component.name == "UI_btn_participation")
        {
            // Only the Play phase is limited, so joining during Wait is always allowed by this
            // check. With 119.5 seconds left in Play, joining is refused but watching is still
            // allowed until 60.
            if (m_TimeCountMode == TimeCountMode.Play && m_Time <= LIMIT_TIME)
            {
                OkWindowExec.Create((res) => { },
                    StringTable.GetStringTable((StringTable.TableData)3383),
                    StringTable.GetStringTable((StringTable.TableData)3384));
                yield break;
            }

            if (!isWatching && myTeamMemberNum >= PvInSessionRule.team_max_num)
            {
                OkWindowExec.Create((res) => { },
                    StringTable.GetStringTable((StringTable.TableData)3383),
                    StringTable.GetStringTable((StringTable.TableData)3387));
                yield break;
            }

            int remaining = 0;
            yield return StartCoroutine(GetBattleRemainingCount((count) =>
            {
                remaining = count;
            }));

            if (remaining <= 0)
            {
                OkWindowExec.Create((res) => { },
                    StringTable.GetStringTable((StringTable.TableData)3388),
                    StringTable.GetStringTable((StringTable.TableData)3389));
                yield break;
            }

            yield return StartCoroutine(ParticipationExec());
        }
        else if (component.name == "UI_btn_watching")
        {
            if (m_TimeCountMode == TimeCountMode.Play && m_Time <= WATCHING_LIMIT_TIME)
            {
                OkWindowExec.Create((res) => { },
                    StringTable.GetStringTable((StringTable.TableData)3383),
                    StringTable.GetStringTable((StringTable.TableData)3384));
                yield break;
            }

            // In watching mode, watching is refused during the Wait phase and once the counted
            // spectators reach watch_max_num. In join mode, these checks are skipped.
            if (isWatching)
            {
                if (m_TimeCountMode == TimeCountMode.Wait)
                {
                    OkWindowExec.Create((res) => { },
                        StringTable.GetStringTable((StringTable.TableData)3383),
                        StringTable.GetStringTable((StringTable.TableData)3385));
                    yield break;
                }

                if (watchingNum >= PvInSessionEle.watch_max_num)
                {
                    OkWindowExec.Create((res) => { },
                        StringTable.GetStringTable((StringTable.TableData)3383),
                        StringTable.GetStringTable((StringTable.TableData)3386));
                    yield break;
                }
            }

            yield return StartCoroutine(WatchingExec());
        }
        else if (component.name == "UI_btn_cancel")
        {
            result.Invoke(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The back key is ignored while an overlay panel exists; otherwise it acts like the cancel
    /// button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result.Invoke(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// Replaces the focus targets with the current bars after a player list rebuild.
    /// </summary>
    private void ResetFocud()
    {
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    /// <summary>
    /// Focus order is the opponent bars, cancel button, player bars, watch button, then join
    /// button. Buttons are found as the parents of their labels, and hidden buttons are still
    /// included.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        foreach (var bar in opponentTeamBarList)
        {
            list.Add(bar.gameObject);
        }
        list.Add(CancelButtonLabel.transform.parent.gameObject);
        foreach (var obj in barList)
        {
            list.Add(obj);
        }
        list.Add(WatchingButtonLabel.transform.parent.gameObject);
        list.Add(ParticipationButtonLabel.transform.parent.gameObject);

        return list;
    }


}
