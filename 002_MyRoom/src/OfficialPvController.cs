/*
 * Runs one official player-versus-player room as a Unity component. The Create coroutine builds it
 * from server room details and picks a starting state from the wait and duration seconds. From
 * there, one override per PvState drives the countdown panel, the spectator exit button, damage
 * suppression through NetManager.isDamageAnnul, and the result window. Room updates strip audience
 * teams and recompute the remaining time and scores: spectators see both team scores, players see
 * their rank and score. Server notifications move the room to End, recheck it, or leave after a
 * cancel message. Awake publishes the static instance and changes shortcut and draw-radius
 * settings, and OnDestroy reverts them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UGUI.DungeonController;
using UGUI;

public class OfficialPvController : DungeonControllerSuperClass
{
    /// <summary>
    /// Prefab path loaded by CountUICreate for the top-right count panel.
    /// </summary>
    private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
    /// <summary>
    /// Index of the local player's team in the audience-free teamInfoS array, or -1 when
    /// GetTeamIndex finds no match; RoomInfoUpdate reads that team's score through it.
    /// </summary>
    private int		myTeam;
    /// <summary>
    /// Set once in Awake when the local player is on the Audience team; it selects the spectator
    /// branches throughout.
    /// </summary>
    private bool	m_IsWatching;
    /// <summary>
    /// Maps each team type to its rank; RankUpdate rebuilds it from scratch on each Playing room
    /// update.
    /// </summary>
    private CompactDictionary<GameConstants.TeamType, int> teamRank;

    /// <summary>
    /// Assigned in Awake; Create returns early while it is non-null, so only one controller is
    /// built at a time.
    /// </summary>
    public static OfficialPvController m_inst;
    
    public override DungeonControllerSuperClass.RoomType roomType { get { return RoomType.OfficialPv; } }
    protected override bool isMemberDisp { get { return false; } }
    //--------------------------------------
    public override bool enableNameColorChange
    {
        get
        {
            // Name colours may change only once the match is Playing or has reached End.
            if (IsGamePlaying())
            {
                return true;
            }
            return false;
        }
    }
    public override bool isWatching { get { return m_IsWatching; } }

    //--------------------------------------
    protected PvpCountPanel countPanel { get; set; }
    /// <summary>
    /// These label getters dereference countPanel directly, so they need CountUICreate to have run;
    /// countObj instead returns null when no panel exists and serves as the existence check.
    /// </summary>
    private Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
    private Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }
    protected override Text countLabel { get { return countPanel.countLabel; } }
    protected override GameObject countObj { get { return countPanel ? countPanel.gameObject : null; } }

    /// <summary>
    /// Returns the current match state.
    /// </summary>
    /// <returns>PvState</returns>
    public PvController.PvState GetPvState()
    {
        return state;
    }

    /// <summary>
    /// Whether the match is being played or has ended.
    /// </summary>
    public bool IsGamePlaying()
    {
        if (GetPvState() == PvController.PvState.Playing ||
           GetPvState() == PvController.PvState.End)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the controller for the given room.
    /// </summary>
    /// <param name="in_roomDetailInfo">Room information</param>
    public static IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo)
    {
        // A second Create while an instance exists does nothing.
        if (OfficialPvController.m_inst != null)
        {
            yield break;
        }

        PvpRoomDetailInfo info = in_roomDetailInfo;
        GameObject obj = new GameObject("OfficialPvController");
        // AddComponent on an active object runs Awake at once, which assigns m_inst, so the later
        // m_inst lines configure this same controller.
        OfficialPvController controller = obj.AddComponent<OfficialPvController>();
        if (controller == null)
        {
            yield break;
        }

        OfficialPvController.m_inst.myRoomDetailInfo = info;
        // Audience teams must be removed before GetTeamIndex below, so that myTeam indexes the
        // filtered array.
        controller.RoomTeamInfoSetUp(ref controller.myRoomDetailInfo);
        OfficialPvController.m_inst.beforeRoomPlayerInfoS = info.playerInfoS;

        controller.waitMsg = StringTable.GetStringTable(StringTable.TableData.Common_Waiting);

        OfficialPvController.m_inst.myTeam = controller.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);

        // waitTime_sec can be negative, meaning time already elapsed. With wait 10, the room
        // starts in Create with a 10 s count. With wait -20 and duration 300, it joins Playing
        // with 280 s left. With wait -400 and duration 300, the sum is -100, so it goes straight
        // to End.
        if (info.waitTime_sec > 0)
        {
            controller.state = PvController.PvState.Create;
            controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.waitTime_sec);
        }
        else if (info.waitTime_sec + info.duration_sec > 0)
        {
            // Joining a match already in progress re-enables damage at once.
            NetManager.inst.isDamageAnnul = false;
            controller.state = PvController.PvState.Playing;
            controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.duration_sec + in_roomDetailInfo.waitTime_sec);
        }
        else
        {
            controller.state = PvController.PvState.End;
            controller.SetCountTime(Time.unscaledTime, in_roomDetailInfo.duration_sec + in_roomDetailInfo.waitTime_sec);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
        // A player on the Audience team is treated as a spectator.
        if(PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.Audience)
        {
            m_IsWatching = true;
            ShortCutManager.m_inst.IsPvpWatching = true;
        }
        else
        {
            ShortCutManager.m_inst.ShortcutItemUnavailable = true;
        }
        teamRank = new CompactDictionary<GameConstants.TeamType, int>();

        // Widens the object receive radius to the PvP maximum draw distance; OnDestroy restores
        // the normal distance.
        CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
    }

#region RoomUpdate
    /// <summary>
    /// Applies updated room information.
    /// </summary>
    /// <param name="in_info">Updated room information</param>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info)
    {
        base.RoomInfoUpdate(in_info);
        // The base update stores the new info, and the audience teams are stripped again so
        // indexes stay consistent with myTeam.
        RoomTeamInfoSetUp(ref myRoomDetailInfo);

        // A finished room switches to End only while no fade is running; otherwise the update
        // falls through to the timer refresh below.
        if (in_info.finished && FadeView.instance.isIdle)
        {
            state = PvController.PvState.End;
            return;
        }

        if (state == PvController.PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
        }
        else if (state == PvController.PvState.Playing)
        {
            // Unlike Create, which adds the wait to the length, this shifts the count start by
            // waitTime_sec and keeps duration_sec as the length.
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);

            if (m_IsWatching == true)
            {
                // Spectators see team index 0 on the red label and index 1 on the blue label,
                // which needs at least two non-audience teams.
                ResultCountSet(0, myRoomDetailInfo.teamInfoS[0].score);
                ResultCountSet(1, myRoomDetailInfo.teamInfoS[1].score);
            }
            else
            {
                RankUpdate();
                // Players see their team's rank out of the team count on the red label and their
                // own score on the blue label.
                ResultCountSet(teamRank[PlayerController.inst.fieldPlayer.teamType], myRoomDetailInfo.teamInfoS.Length, myRoomDetailInfo.teamInfoS[myTeam].score);
            }
        }
    }
#endregion

#region StateExec
    protected override void CreateStateExec()
    {
        // The Create state lasts DISP_TIME past dispTime and then moves to Waiting; only
        // spectators get an exit button here.
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {
            dispTime = 0;
            state = PvController.PvState.Waiting;
            if(m_IsWatching == true)
            {
                UIManager.CreateExitButton(OnExitButtonClick, null);
            }
        }
    }

    protected override void WaitingStateExec()
    {
        // Damage stays suppressed for the whole waiting period.
        if (NetManager.inst.isDamageAnnul == false)
        {
            NetManager.inst.isDamageAnnul = true;
        }
        if (m_IsWatching == true)
        {
            // The exit button is made at most once, tracked by createdExitButton, and not while
            // the local player is dead.
            if (createdExitButton == false && PlayerController.inst.isDead == false)
            {
                UIManager.CreateExitButton(OnExitButtonClick, null);
            }
        }
        if (countObj == null)
        {
            CountUICreate();
        }
        // A negative count means the wait has run out: the panel is removed and the state moves to
        // Stundby.
        int count = GetCountTime();
        if (count >= 0)
        {
            if (countLabel != null)
            {
                countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(count, false);
            }
        }
        else
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
    }

    protected override void StundbyStateExec()
    {
        // Nothing here advances the state; it changes only from outside, for example through
        // ResponseNotify or RoomRemove.
        CountUIDelete();
    }

    protected override void PlayingStateExec()
    {
        if (m_IsWatching == true)
        {
            if (createdExitButton == false && PlayerController.inst.isDead == false)
            {
                UIManager.CreateExitButton(OnExitButtonClick, null);
            }
        }
        // CountUICreate builds a panel only when none exists, so calling it every frame keeps one
        // panel alive, and countLabel is safe to use below.
        CountUICreate();
        int count = GetCountTime();

        if (count >= 0)
        {
            countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(count, false);
        }
        else
        {
            CountUIDelete();
        }
    }
    
    protected override void EndStateExec()
    {
        // End blocks play, hides the UI, suppresses damage and idles the player before the result
        // window opens.
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        NetManager.inst.isDamageAnnul = true;
        PlayerController.inst.DoIdling();

        OfficialPvElement official_element = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(myRoomDetailInfo.any_master_id);
        if (m_IsWatching == true)
        {
            // This local variable shadows the state property, which is why the last line writes
            // this.state explicitly.
            var state = OfficialPvMenuManager.GetOfficialPvState(official_element, true);
            int rule_no;
            // The final-selection rule applies only in the FinalSelection phase; every other phase
            // uses the qualifying rule. Both rule positions then get a portal back to reception.
            if( state == OfficialPvMenuManager.OfficialPvState.FinalSelection )
            {
                rule_no = official_element.finalselection_rule_no;
            }
            else
            {
                rule_no = official_element.qualifying_rule_no;
            }
            OfficialPvRulesElement rulesEle = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(rule_no);
            SceneManager.portalManager.AddNewEtcPortal(rulesEle.portal1_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
            SceneManager.portalManager.AddNewEtcPortal(rulesEle.portal2_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
        }

        // Closing the result window restores damage, play and the main UI. Players then leave for
        // reception, while spectators stay and can use the portals.
        OfficialPvResultWindow.Create((res) =>
        {
            NetManager.inst.isDamageAnnul = false;
            SceneManager.invalidGamePlay = false;
            UIManager.MainUIVisible = true;

            if (m_IsWatching == false)
            {
                ExitExec();
            }
        }, official_element);
        // Moving to Non makes the End handling run a single time.
        this.state = PvController.PvState.Non;
    }
#endregion
    
#region ServerResponce
    public override void ResponseNotify(PvpNotifyType in_type)
    {
        if (in_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            // On Stop, the attack collisions of the local player, the game system and every other
            // field player are disposed before the room is rechecked.
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();
            foreach (FieldPlayerController fieldPlayer in OPCManager.inst)
            {
                fieldPlayer.attackCollisionManager.Dispose();
            }
            StartCoroutine(RoomRemove());
        }
        else if (in_type == PvpNotifyType.PvpNotifyType_Start)
        {
            state = PvController.PvState.End;
        }
        else if (in_type == PvpNotifyType.PvpNotifyType_CountDownStart)
        {
            StartCoroutine(PvCancel());
        }
    }

    /// <summary>
    /// Rechecks the room after a cancel and leaves it when the match cannot go on.
    /// </summary>
    IEnumerator RoomRemove()
    {
        // Clears the countdown and exit button before asking the server for the current room.
        state = PvController.PvState.Non;
        CountUIDelete();
        UIManager.DestroyExitButton();
        bool flag = false;

        yield return CommonApi.PvpGetRoomDetailStart((info) =>
        {
            // Without room data, or with fewer than two non-audience teams, flag stays false, so
            // the cancel message is shown and the player leaves after 3 s.
            if (info.HasValue == false)
            {
                return;
            }
            PvpRoomDetailInfo detail = info.Value;
            RoomTeamInfoSetUp(ref detail);
            if (detail.teamInfoS.Length < 2)
            {
                return;
            }
            // The match restarts as Playing, with damage enabled and the full duration on the
            // count.
            flag = true;
            myRoomDetailInfo = detail;
            BattleStartUICreate();
            beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
            NetManager.inst.isDamageAnnul = false;
            state = PvController.PvState.Playing;
            CountUICreate();
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
        });

        if (flag == false)
        {
            InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.OPC_Cancel_Start), false);
            yield return new WaitForSeconds(3f);
            ExitExec();
        }
    }

    /// <summary>
    /// Informs that the opponent cancelled and leaves the room.
    /// </summary>
    IEnumerator PvCancel()
    {
        InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.OPC_Foe_Cancel_Start), false);
        yield return new WaitForSeconds(3f);
        ExitExec();
    }

#endregion

#region ElementCreate
    /// <summary>
    /// Creates the count panel at the top right.
    /// </summary>
    protected override void CountUICreate()
    {
        if (countPanel == null)
        {
            // The panel is created once and registered with the main UI.
            countPanel = UIUtil.CreateUI<PvpCountPanel>( CountPrefabPath, null );
            UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
        }
    }

    /// <summary>
    /// Deletes the count panel at the top right.
    /// </summary>
    protected override void CountUIDelete()
    {
        if (countObj != null)
        {
            Destroy(countObj);
            // Setting the field to null makes countObj return null at once, even though Destroy
            // takes effect later, so CountUICreate can rebuild the panel.
            countPanel = null;
        }
    }
    /// <summary>
    /// Shows the own team's rank and score.
    /// </summary>
    /// <param name="numRank">Own rank</param>
    /// <param name="teamMax">Number of teams</param>
    /// <param name="numScore">Own score</param>
    private void ResultCountSet(int numRank, int teamMax, int numScore)
    {
        // For example, rank 2 of 3 teams with score 15 puts "2", the KI text and "3" on the red
        // label, and "15" with the TEN text on the blue label.
        this.redResultCountLabel.text = numRank + StringTable.GetStringTable(StringTable.TableData.P2V_CountText_KI) + teamMax;
        this.blueResultCountLabel.text = numScore + StringTable.GetStringTable(StringTable.TableData.P2V_CountText_TEN);
    }
    /// <summary>
    /// Shows the score of one team.
    /// </summary>
    /// <param name="in_team">Team index</param>
    /// <param name="numScore">Score</param>
    private void ResultCountSet(int in_team, int numScore)
    {
        // Team 0 writes the red label; any other index writes the blue one.
        if (in_team == 0)
        {
            this.redResultCountLabel.text = numScore + StringTable.GetStringTable(StringTable.TableData.P2V_CountText_TEN);
            return;
        }
        this.blueResultCountLabel.text = numScore + StringTable.GetStringTable(StringTable.TableData.P2V_CountText_TEN);
    }

    /// <summary>
    /// Removes the audience from the team list.
    /// </summary>
    /// <param name="roomInfo">Room information</param>
    private void RoomTeamInfoSetUp(ref PvpRoomDetailInfo roomInfo)
    {
        // PvpRoomDetailInfo is a struct, as its nullable use in RoomRemove shows, so ref is what
        // lets the filtered array reach the caller's copy.
        List<PvpRoomTeamInfo> list = new List<PvpRoomTeamInfo>(roomInfo.teamInfoS);
        list.RemoveAll((info) => info.team_type == GameConstants.TeamType.Audience);
        roomInfo.teamInfoS = list.ToArray();
    }
    
    /// <summary>
    /// Returns the index of the given team in the room, or -1.
    /// </summary>
    /// <param name="teamType">Team</param>
    public override int GetTeamIndex(GameConstants.TeamType teamType)
    {
        // A linear search that returns the first team whose type matches.
        for (int i = 0; i < myRoomDetailInfo.teamInfoS.Length; ++i)
        {
            if (myRoomDetailInfo.teamInfoS[i].team_type != teamType)
            {
                continue;
            }
            return i;
        }
        return -1;
    }
    /// <summary>
    /// Updates the team ranks by score.
    /// </summary>
    void RankUpdate()
    {
        // A team's rank is 1 plus the number of other teams with a strictly higher score, so ties
        // share a rank: scores 30, 20 and 20 give ranks 1, 2 and 2.
        GenericDictionaryExtention.Clear(teamRank);
        PvpRoomTeamInfo getInfo;
        for (int i = 0; i < myRoomDetailInfo.teamInfoS.Length; i++)
        {
            getInfo = myRoomDetailInfo.teamInfoS[i];
            int rank = 1;
            PvpRoomTeamInfo compareInfo;
            for (int j = 0; j < myRoomDetailInfo.teamInfoS.Length; j++)
            {
                compareInfo = myRoomDetailInfo.teamInfoS[j];
                if (getInfo.team_type == compareInfo.team_type)
                {
                    continue;
                }
                else if (getInfo.score < compareInfo.score)
                {
                    rank++;
                }
            }
            GenericDictionaryExtention.Add(teamRank, getInfo.team_type, rank);
        }
    }

    /// <summary>
    /// Asks whether to exit.
    /// </summary>
    /// <param name="res">Exit decision</param>
    protected override IEnumerator ExitButtonExec(System.Action<bool> res)
    {
        GameObject yesNoWindow = GuildManager.CreateYesNoWindow((result) => res(result),
                                  StringTable.GetStringTable(StringTable.TableData.Common_Confirmation_Title),
                                  StringTable.GetStringTable(StringTable.TableData.FieldPvp_To_Init),
                                  GameConstants.UI_ROOT_PATH);
        // The loop waits while the count panel exists; once it is gone, the window is destroyed
        // immediately, and the destroyed object compares false, which ends the loop.
        while (yesNoWindow)
        {
            if (countObj)
            {
                yield return null;
            }
            else
            {
                DestroyImmediate(yesNoWindow);
            }
        }
    }

    /// <summary>
    /// Leaves for the reception field.
    /// </summary>
    protected override void ExitExec()
    {
        // Moves to a random position around PV_RETURN_CENTER_POS in the PvP reception field.
        CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS);
    }
    
    /// <summary>
    /// Makes the player invincible for a while during the match.
    /// </summary>
    public void StartInvincible()
    {
        if (GetPvState() != PvController.PvState.Playing)
        {
            return;
        }
        // The default is 5 s, replaced by the first value of the PV_INVINCIBLE_TIME constant when
        // that entry exists and is non-empty.
        int sec = 5;
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PV_INVINCIBLE_TIME);
        if (constElement != null && constElement.value[0] != string.Empty)
        {
            sec = int.Parse(constElement.value[0]);
        }
        NetManager.inst.SpecifiedSecondDamageAnnul(sec);
    }

    private void OnDestroy()
    {
        // Reverts what Awake changed. Shortcut items are re-enabled even for spectators, and the
        // watching flag is cleared only for them.
        ShortCutManager.m_inst.ShortcutItemUnavailable = false;
        NetManager.inst.isDamageAnnul = false;
        if (m_IsWatching)
        {
            ShortCutManager.m_inst.IsPvpWatching = false;
        }
        CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
    }
#endregion
}
