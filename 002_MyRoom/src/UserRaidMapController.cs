/*
 * Runs one user raid room as a state machine whose per-state Exec methods are called by the base
 * class. Create builds the single instance, records the participants and starts the wait timer.
 * Control then moves from Create through Waiting, Stundby and Playing to End and ExitWait.
 * ResponseNotify reacts to server notifications by switching to Playing or End and setting the
 * clear flag that EndState reads later. One countdown is shared by every state: SetCountTime
 * starts it and GetCountTime reads it. When the room ends, a return portal appears, a reward NPC
 * is added if the raid was cleared, and after the exit wait the player is sent back to the
 * reception map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 玩家突袭地图用的控制器
/// </summary>
public class UserRaidMapController : DungeonControllerSuperClass 
{
    //=========================================================================
    /// <summary>
    /// instance的read-only版本(主要给其他类调用的时候用)
    /// </summary>
    public static UserRaidMapController instance { get { return s_instance; } }
    /// <summary>
    /// instance储存变量
    /// </summary>
    private static UserRaidMapController s_instance;

    /// <summary>
    /// 结束流程开始判定
    /// </summary>
    private bool m_endStateStart = false;

    /// <summary> 是否通关 </summary>
    private bool m_clear;

    /// <summary> 退出等待时间(秒) </summary>
    private readonly float EXIT_WAIT_TIME = 600f;

    /// <summary> 接待地图的入口编号 </summary>
    private readonly int RECEPTION_MAP_ENTRANCE_NO = 1;

    /// <summary> 地图类型 </summary>
    public override RoomType roomType
    {
        get
        {
            return RoomType.UserRaid;
        }
    }

    /// <summary> 是否显示参加成员一览 </summary>
    protected override bool isMemberDisp
    {
        get
        {
            return false;
        }
    }

    /// <summary> 是否改变名字颜色 </summary>
    public override bool enableNameColorChange
    {
        get
        {
            return false;
        }
    }

    /// <summary> 是否是观赏模式 </summary>
    public override bool isWatching
    {
        get
        {
            return false;
        }
    }

    //=========================================================================

    /// <summary> 创建 </summary>
    /// <param name="_roomDetailInfo"></param>
    /// <returns></returns>
    public static IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
    {
        // Only one controller may exist, so a second call ends without touching the room that is
        // already running.
        if (instance != null)
        {
            yield break;
        }

        PvpRoomDetailInfo info = _roomDetailInfo;

        GameObject mapObj = new GameObject("UserRaidMapController");
        UserRaidMapController cont = mapObj.AddComponent<UserRaidMapController>();

        // Awake, which runs inside AddComponent, has already set s_instance; it is set again here
        // before the null check.
        s_instance = cont;

        if (cont == null)
        {
            yield break;
        }

        // A positive wait time starts in Create so the waiting countdown is shown first; a wait of
        // zero or less goes straight to Playing.
        if (info.waitTime_sec > 0)
        {
            instance.state = PvController.PvState.Create;
        }
        else
        {
            instance.state = PvController.PvState.Playing;
        }

        instance.ParticipantListSet(info);

        // The countdown is based on unscaled time, so changes to Time.timeScale do not stretch it.
        instance.SetCountTime(Time.unscaledTime, info.waitTime_sec);
        instance.RoomInfoUpdate(info);
    }

    /// <summary> 初期化 </summary>
    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    /// <summary> 毎フレーム処理 </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary> 参加者リストの生成 </summary>
    private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        int playerNo = PlayerController.inst.fieldPlayer.playerNo;
        PvpRoomPalyerInfo[] infoS = _roomDetailInfo.playerInfoS;

        for (int i = 0; i < infoS.Length; i++)
        {
            PvpRoomPalyerInfo info = infoS[i];
            participantList.Add(info.character_no);
        }

        // Removing and re-adding the local player's number moves it to the end. For example, a
        // list of 5, 7 with local player 5 becomes 7, 5, and 7 then gets authority below.
        participantList.Remove(playerNo);
        participantList.Add(playerNo);

        // 操作権限付加を判定(仮)
        authorityPlayer = participantList[0];
    }

    /// <summary> ルーム情報アップデート処理 </summary>
    /// <param name="_info"></param>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);

        // The base update runs first, and the countdown is then reset from the refreshed room info
        // for the current state.
        if (state == PvController.PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
        }
        else if (state == PvController.PvState.Playing)
        {
            // While playing, the count is offset by the wait period. With a wait of 30, a duration
            // of 600 and an unscaled time of 100, the count is based at 130 and runs for 600
            // seconds.
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
        }

        // スタートボタンを作る処理
        StartButtonCreate();
    }

    /// <summary> 作成中状態の処理 </summary>
    protected override void CreateStateExec()
    {
        // The Create state is held for DISP_TIME seconds after dispTime before the waiting
        // countdown and exit button appear.
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {
            // 表示変更
            dispTime = 0f;

            // 時間表示開始
            state = PvController.PvState.Waiting;

            // ExitButton作成
            CreateExitButton();
        }
    }

    /// <summary> 待機中状態の処理 </summary>
    protected override void WaitingStateExec()
    {
        // Damage is suppressed while waiting; PlayingStateExec turns the suppression back off.
        if (!NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = true;
        }

        // ExitButton作成
        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            // This is tried every frame until createdExitButton is set, and is skipped while the
            // local player is dead.
            CreateExitButton();
        }

        if (countObj == null)
        {
            CountUICreate();
        }

        int sec = GetCountTime(); // あと何秒？

        // Only a negative count ends the wait, so a count of 0 is still shown for a frame.
        if (sec < 0)
        {
            // 時間になったらスタートボタンを作って待機へ
            StartButtonCreate();

            state = PvController.PvState.Stundby;

            CountUIDelete();

            return;
        }

        // 時間表示
        if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(sec, false);
        }
    }

    /// <summary> 待機中状態の処理 </summary>
    protected override void StundbyStateExec()
    {
        // Stundby has no countdown, so the count UI is removed every frame. ExitButtonExec
        // excludes this state for that reason.
        CountUIDelete();
    }

    /// <summary> メイン状態の処理 </summary>
    protected override void PlayingStateExec()
    {
        // The start button is only useful before play, so it is removed once Playing is reached.
        if (startButton != null)
        {
            Destroy(startButton);
        }

        if (NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = false;
        }

        // ExitButton作成
        if (!createdExitButton && !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }

        if (countObj == null)
        {
            CountUICreate();
        }

        int sec = GetCountTime(); // あと何秒？
        // Playing uses the day and hour format, because the duration can be far longer than the
        // minute-based waits.
        countLabel.text = DungeonControllerSuperClass.GetCountDayHoursTimeText(sec);
    }

    /// <summary> 終了フラグ折った時一度だけ呼ばれます </summary>
    protected override void EndStateExec()
    {
        // 終了処理
        if (!m_endStateStart)
        {
            // The flag is set before the coroutine starts, so later calls while in End do not run
            // EndState a second time.
            m_endStateStart = true;

            StartCoroutine(EndState());
        }
    }

    /// <summary> 退出待機中状態の処理 </summary>
    protected override void ExitWaitStateExec()
    {
        if (countObj == null)
        {
            CountUICreate();
        }

        int sec = GetCountTime(); // あと何秒？

        if (sec > 0)
        {
            // 時間表示
            if (countLabel != null)
            {
                countLabel.text = GetCountTimeMinutesText(sec, false);
            }
        }
        else
        {
            CountUIDelete();

            // ExitExec runs once, and the state is then set to Non so that no further state
            // handlers act on this room.
            ExitExec();

            state = PvController.PvState.Non;
        }
    }

    /// <summary> 応答 </summary>
    public override void ResponseNotify(PvpNotifyType _type)
    {
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            // The start notification starts a fresh count of duration_sec from now and removes
            // every attack collision: the local player's, the game system's and each OPC's.
            state = PvController.PvState.Playing;

            // カウンタスタート
            CountUICreate();
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

            // 当たり判定を削除
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();

            // OPCの当たり判定も削除
            foreach (FieldPlayerController pbj in OPCManager.inst)
            {
                pbj.attackCollisionManager.Dispose();
            }
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            // Only Finish marks the raid as cleared; Stop ends it uncleared. Other notification
            // types are ignored.
            m_clear = true;
            state = PvController.PvState.End;
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            m_clear = false;
            state = PvController.PvState.End;
        }
    }

    /// <summary> 開始ボタンの処理(コンフィルムウィンドウの開始ボタンが押された時に呼ばれる) </summary>
    /// <param name="_res"></param>
    /// <returns></returns>
    protected override IEnumerator StartButtonExec(System.Action<bool> _res)
    {
        GameObject yesNoPrefab = GuildManager.CreateYesNoWindow((flag) =>
            {
                // The window's answer is passed unchanged to the caller's callback.
                _res(flag);
            },
            StringTable.GetStringTable(StringTable.TableData.MSTRING_YESNOMSG_START),
            StringTable.GetStringTable(StringTable.TableData.SYSMES_CONFIRM_WAR_START),
            GameConstants.UI_ROOT_PATH
        );

        while (true)
        {
            // Unity reports a destroyed object as null, so the loop ends once the window closes
            // itself after an answer.
            if (yesNoPrefab == null)
            {
                break;
            }

            // カウント表示が消えたらウィンドウを閉じる
            if (countObj == null)
            {
                // If the countdown UI is gone, the moment to start has passed, so the window is
                // destroyed at once and _res is not called.
                DestroyImmediate(yesNoPrefab);
                break;
            }

            yield return null;
        }
    }

    /// <summary> 中止の処理(コンフィルムウィンドウのExitボタンが押された時に呼ばれる) </summary>
    /// <param name="_res"></param>
    /// <returns></returns>
    protected override IEnumerator ExitButtonExec(System.Action<bool> _res)
    {
        GameObject yesNoPrefab = GuildManager.CreateYesNoWindow((flag) =>
            {
                _res(flag);
            },
            StringTable.GetStringTable(StringTable.TableData.MSTRING_YESNOMSG_EXIT),
            StringTable.GetStringTable(StringTable.TableData.SYSMES_CONFIRM_WAR_RETIRE),
            GameConstants.UI_ROOT_PATH
        );

        while (true)
        {
            if (yesNoPrefab == null)
            {
                break;
            }

            // 待機中以外でカウント表示が消えたらウィンドウを閉じる
            if (state != PvController.PvState.Stundby && countObj == null)
            {
                // Stundby is excluded because StundbyStateExec deletes the count UI every frame,
                // which would otherwise close this window as soon as it opened.
                DestroyImmediate(yesNoPrefab);
                break;
            }

            yield return null;
        }
    }

    /// <summary> 退出処理 </summary>
    protected override void ExitExec()
    {
        // The return map is chosen from the current room info, so myRoomDetailInfo must still be
        // set at exit.
        UserRaidUtil.ChangeMapUserRaidReception(myRoomDetailInfo);
    }

    private void CreateExitButton()
    {
        // ExitButtonを作る処理
        UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.USER_RAID_EXIT_TEXT));
    }

    /// <summary> 終了時のルーチン(勝ち、負け、流れる) </summary>
    private IEnumerator EndState()
    {
        // Setting ExitWait first moves the state machine to ExitWaitStateExec, which counts down
        // the EXIT_WAIT_TIME set below. The 600 seconds are shown in the message as 600 / 60 = 10.
        state = PvController.PvState.ExitWait;

        // あと、表示を消してClearなら成功のNPC、配置、
        if (createdExitButton)
        {
            UIManager.DestroyExitButton();
        }

        // 通用UI基準位置で表示--------------------
        UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.USER_RAID_EXITWAIT), EXIT_WAIT_TIME / 60f), true);

        // 退出までのカウントダウン表示
        SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);

        // 帰還ポータル生成
        UserRaidElement element = GlobalResources.GLOBAL_RESOURCES.userRaidData.find(myRoomDetailInfo.raid_id);
        // The portal is placed at the raid's portal_pos and leads to entrance
        // RECEPTION_MAP_ENTRANCE_NO of the last entered field.
        SceneManager.portalManager.AddNewMapQuestPortal(element.portal_pos, 
                                           NetManager.inst.LastEnteredFieldNo, RECEPTION_MAP_ENTRANCE_NO);
        // A stopped raid gets only the portal. On clear, the NPC number is taken from the first
        // value of a constant entry; int.Parse throws if that text is not numeric.
        if (m_clear)
        {
            // 報酬NPC生成
            int npcNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_REWARD_NPC_NO).value[0]);
            NPCElement npcElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
            if (npcElement != null)
            {
                // The facing is written onto the NPC element before spawning, so the NPC appears
                // with reward_rot.
                npcElement.directionY = element.reward_rot;

                CommonUtilBase.StartCoroutine(SceneManager.npcManager.AddNPCTask((actor) =>
                {
                    // The spawned actor is moved to reward_pos and tagged with the room's
                    // any_master_id inside the callback, which runs after the NPC is created.
                    actor.transform.position = new Vector3(element.reward_pos.x, element.reward_pos.y, element.reward_pos.z);
                    actor.userRaidUID = myRoomDetailInfo.any_master_id;
                }, npcElement));
            }
        }

        // All the steps above run in the first step of the coroutine; it does not wait for
        // anything.
        yield break;
    }
}
