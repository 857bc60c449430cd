/*
 * Runs the client side of a quest world boss room as a single scene controller driven through the
 * base class's state handlers. Create builds the component, picks the starting state from the
 * server's remaining wait time and a forced-start request, then fills the participant list and the
 * countdown. Each handler moves the room forward: Create to Waiting after a minimum display time,
 * and Waiting to Stundby once the countdown passes zero. Server notifications move the room into
 * Playing, End or exit. End runs once, turning into a 300-second ExitWait with return portals, and
 * when ExitWait expires the player is teleported back and the exit command is sent.
 */
using System.Collections;
using UGUI;
using UnityEngine;

/// <summary>
/// フィールド通信
/// </summary>
public class QuestWorldBossMapController : DungeonControllerSuperClass
{
    /// <summary>
    /// Points at the live controller; both Create and Awake assign it, and Create will not build a
    /// second controller while it is set.
    /// </summary>
    private static QuestWorldBossMapController s_instance;
    /// <summary>
    /// Latches after the first EndStateExec so the EndState coroutine starts only once per
    /// controller.
    /// </summary>
    private bool m_endStateStart = false;
    /// <summary>
    /// Length of the ExitWait countdown in seconds; EndState also divides it by 60 for the minutes
    /// shown in the notice, so 300 gives 5.
    /// </summary>
    private readonly float EXIT_WAIT_TIME = 300;
    /// <summary>
    /// Entrance number used both for the teleport target in ExitExec and for the portals that
    /// EndState places.
    /// </summary>
    private readonly int QUEST_MAP_ENTRANCE_NO = 6;
    public override RoomType roomType { get { return RoomType.QuestWorldBoss; } }
    protected override bool isMemberDisp { get { return false; } }
    public override bool enableNameColorChange { get { return false; } }
    public override bool isWatching { get { return false; } }
    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static QuestWorldBossMapController instance { get { return s_instance; } }

    public static IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
    {
        // A second call while a controller exists ends at once and leaves the existing one
        // untouched.
        if (instance != null)
        {
            yield break;
        }
        var roomDetailInfo = _roomDetailInfo;
        var go = new GameObject("QuestWorldBossMapController");
        // AddComponent runs Awake immediately, which already stores the instance; the next line
        // assigns the same object again.
        var obj = go.AddComponent<QuestWorldBossMapController>();
        s_instance = obj;

        if (s_instance != null)
        {
            // A positive waitTime_sec means the room is still in its countdown. A forced start is
            // requested first: INVAILD_PARAMETER means the fight has already begun, so the
            // controller goes straight to Stundby. Any other result shows the waiting message and
            // begins from Create.
            if (roomDetailInfo.waitTime_sec > 0)
            {
                // Result starts as OK, so if the callback never sets it the code takes the Create
                // branch.
                ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
                yield return CommonApi.PvpForceStart((ServerApiResult dst) =>
                {
                    result = dst;
                });
                if (result == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
                {
                    s_instance.state = PvController.PvState.Stundby;
                }
                else
                {
                    s_instance.state = PvController.PvState.Create;
                    s_instance.waitMsg = StringTable.GetStringTable(StringTable.TableData.SCREEN_2903);
                }
            }
            else
            {
                // No wait time left means the fight is already running.
                s_instance.state = PvController.PvState.Playing;
            }

            s_instance.ParticipantListSet(roomDetailInfo);
            // The countdown starts now and runs for the remaining wait; RoomInfoUpdate below may
            // reset it to match the chosen state.
            s_instance.SetCountTime(Time.unscaledTime, roomDetailInfo.waitTime_sec);
            s_instance.RoomInfoUpdate(roomDetailInfo);
        }
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
    }


    private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        var info = _roomDetailInfo.playerInfoS;
        for (int i = 0; i < info.Length; i++)
        {
            var item = info[i];
            participantList.Add(item.character_no);

        }
        // The local player's number is moved to the end, so authority goes to the first other
        // participant: with infos 5, 8, 3 and local 8 the list becomes 5, 3, 8 and authority is 5.
        // If the local player is alone, authority is the local player.
        int myPlayerNo = PlayerController.inst.fieldPlayer.playerNo;
        participantList.Remove(myPlayerNo);
        participantList.Add(myPlayerNo);
        authorityPlayer = participantList[0];
    }

    /// <summary>
    /// 部屋情報データ更新受診
    /// </summary>
    /// <param name="_info">更新情報</param>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);
        if (state == PvController.PvState.Waiting)
        {
            // While waiting, the countdown restarts from now with the server's remaining wait, and
            // the start button is offered again.
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
            StartButtonCreate();
        }
        else if (state == PvController.PvState.Playing)
        {
            // While playing, the match timer begins where the wait ends: now 100, wait 20 and
            // duration 600 give a 600-second count starting at 120.
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
        }
    }

    #region PvState実行関数
    /// <summary>
    /// 【状態】部屋作成
    /// </summary>
    protected override void CreateStateExec()
    {
        //部屋作成から最低でもMIN_UI_DISP_TIME秒は表示
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {//全員待ち状態に移行
            // Resets the display timer so the next room creation measures its minimum display time
            // afresh.
            dispTime = 0;
            state = PvController.PvState.Waiting;

            //退出ボタン
            CreateExitButton();
        }
    }

    /// <summary>
    /// 【状態】全員待ち
    /// </summary>
    protected override void WaitingStateExec()
    {
        if (!NetManager.inst.isDamageAnnul)
        {
            // Damage stays cancelled for the whole wait so no one is hurt before the fight;
            // PlayingStateExec switches it back off.
            NetManager.inst.isDamageAnnul = true;
        }
        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            //退出ボタン
            CreateExitButton();
        }
        // A missing count UI, whether on first entry or after it was deleted, brings back both the
        // countdown and the start button.
        if (countObj == null)
        {
            base.CountUICreate();
            StartButtonCreate();
        }
        int curTime = GetCountTime();
        // The check is strictly below zero, so the zero second is still shown before the move to
        // Stundby; ExitWait instead ends at zero.
        if (curTime < 0)
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
        else if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(curTime, false);
        }
    }
    /// <summary>
    /// 【状態】魂に戻る中
    /// </summary>
    protected override void StundbyStateExec()
    {
        CountUIDelete();
    }

    /// <summary>
    /// 【状態】プレイ中
    /// </summary>
    protected override void PlayingStateExec()
    {
        if (startButton != null)
        {
            // Once the fight is running the start button has no use.
            Destroy(startButton);
        }
        if (NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = false;
        }
        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }
    }
    /// <summary>
    /// 【状態】終了中
    /// </summary>
    protected override void EndStateExec()
    {
        //初回のみ動作
        if (!m_endStateStart)
        {
            m_endStateStart = true;
            StartCoroutine(EndState());
        }
    }
    /// <summary>
    /// 【状態】退出待ち
    /// </summary>
    protected override void ExitWaitStateExec()
    {
        if (countObj == null)
        {
            CountUICreate();
        }
        int curTime = GetCountTime();
        if (curTime <= 0)
        {
            CountUIDelete();
            // State goes to Non before ExitExec so the next frame does not run the exit a second
            // time.
            state = PvController.PvState.Non;
            ExitExec();
        }
        else if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(curTime, false);
        }
    }

    public override void ResponseNotify(PvpNotifyType _type)
    {
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            // Start restarts the timer from now for the full duration. It also disposes the attack
            // collision managers of the local player, the game system and each entry of
            // OPCManager, dropping any attack collisions left over from the wait.
            state = PvController.PvState.Playing;
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();
            foreach (var opc in OPCManager.inst)
            {
                opc.attackCollisionManager.Dispose();
            }
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            state = PvController.PvState.End;
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            // Stop leaves through ExitStart and skips the end sequence with its portals.
            ExitStart();
        }
    }

    /// <summary>
    /// 起動待ちボタン処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator StartButtonExec(System.Action<bool> _res)
    {
        var windowObj = GuildManager.CreateYesNoWindow(
                (bool flag) =>
                {
                    _res(flag);
                }
                , StringTable.GetStringTable(StringTable.TableData.SCREEN_1101)
                , StringTable.GetStringTable(StringTable.TableData.SCREEN_2898)
                , GameConstants.UI_ROOT_PATH);
        while (windowObj)
        {
            // The dialog is torn down as soon as the countdown UI disappears, as when the wait
            // ends or Stundby deletes it, so it never outlives the waiting phase.
            if (!countObj)
            {
                DestroyImmediate(windowObj);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 退出待ちボタン処理
    /// </summary>
    /// <returns></returns>
    override protected IEnumerator ExitButtonExec(System.Action<bool> _res)
    {
        //退出
        var windowObj = GuildManager.CreateYesNoWindow(
                (bool flag) =>
                {
                    _res(flag);
                }
                , StringTable.GetStringTable(StringTable.TableData.SCREEN_2899)
                , StringTable.GetStringTable(StringTable.TableData.SCREEN_2900)
                , GameConstants.UI_ROOT_PATH);
        // Holds the coroutine open until the player closes the dialog.
        while (windowObj)
        {
            yield return null;
        }
    }

    protected override void ExitExec()
    {
        // Looks up the return entrance in the field the player last entered.
        var pos = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, (byte)QUEST_MAP_ENTRANCE_NO);

        if (pos != null)
        {
            // The teleport is requested only when that entrance exists.
            GameCommandApi.RequestCommand("TELEPORT", new object[] {
            pos.field_no
            ,pos.position_x
            ,pos.position_y
            ,pos.position_z
            ,pos.angle});
        }

        // The exit command is sent whether or not the entrance was found.
        GameCommandApi.RequestCommand("EXIT_QBOSS", new object[] {
            NetManager.inst.LastEnteredFieldNo
        });

    }
    #endregion

    /// <summary>
    /// 退出ボタン生成
    /// </summary>
    void CreateExitButton()
    {
        UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.SCREEN_2901));
    }

    /// <summary>
    /// 【状態】終了中
    /// </summary>
    /// <returns></returns>
    IEnumerator EndState()
    {
        // The exit button is removed because leaving now goes through the portal or the countdown.
        if (createdExitButton)
        {
            UIManager.DestroyExitButton();
        }

        //stateを終了待ちに変更
        state = PvController.PvState.ExitWait;

        //崩壊のお知らせ
        InformTextWindow.ShowText(
            string.Format(StringTable.GetStringTable(StringTable.TableData.SCREEN_2902), EXIT_WAIT_TIME / 60f), true);

        //終了時間
        SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);

        //----------------------------------
        ///退出予約
        //----------------------------------
        object reserveResponse;
        // The clear reservation is awaited before the portals appear; its response callback
        // ignores the result.
        yield return reserveResponse = CommonApi.QuestClearReserveStart(
            (QuestClearReserveResponse _response)=> { }, myRoomDetailInfo.any_master_id);

        //黄色い玉設置

        QuestElement q = GlobalResources.GLOBAL_RESOURCES.questData.find(myRoomDetailInfo.any_master_id);
        // The return portal sits at the quest's portalPos and leads to the entrance in the last
        // entered field.
        var portal = SceneManager.portalManager.AddNewMapQuestPortal(q.portalPos, NetManager.inst.LastEnteredFieldNo, QUEST_MAP_ENTRANCE_NO);
        portal.SetText(StringTable.GetStringTable(StringTable.TableData.SCREEN_2901));
        portal.DispNameTall = 2.5f;

        // A next-quest portal appears only when the quest names a following quest with a positive
        // id that is also found in the quest data.
        if (q.graid_next_quest > 0)
        {
            var next_q = GlobalResources.GLOBAL_RESOURCES.questData.find(q.graid_next_quest);
            if (next_q != null)
            {
                var next_portal = SceneManager.portalManager.AddNewGraidQuestNextPortal(q.graid_next_portalPos, NetManager.inst.LastEnteredFieldNo, QUEST_MAP_ENTRANCE_NO, q.graid_next_quest);
                next_portal.SetText(StringTable.GetStringTable(StringTable.TableData.SCREEN_2904));
                next_portal.DispNameTall = 2.5f;
            }
        }
    }
}
