/*
 * Runs a quest-map room through its states: create, waiting for members with an optional rescue
 * request, standby, timed play with an enemy count, and an exit wait that ends in a map change
 * back to a field gate. Create adds the component, and Awake stores it as the static instance.
 * Init then fills the participant list, sets the countdown and picks the first state. The base
 * class's state methods overridden here drive the UI, while ResponseNotify and
 * ReceiveEnemyCountNotify apply server notices. EndState reserves the clear, opens a portal and
 * switches to ExitWait, whose expiry calls ExitExec.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UGUI;

/// <summary>
/// クエストマップのコントローラです
/// </summary>
public class QuestMapController : DungeonControllerSuperClass
{
    // ルーム作成者として最初に入室したか
    public static bool isAuthorFirstEnter = false;

    // エンド状態開始のフラグ
    private bool m_endStateStart = false;

    // クエスト情報
    private QuestElement m_quest = null;

    // レスキュー申請コントローラー
    private RescueBoard.Ctrl.RescueRequestController rescueRequestCtrl = null;

    // レスキュー依頼があるかのフラグ
    private bool isRescueable = false;

    // 残りの敵カウント
    private int remainingCount = 0;

    // 敵の最大カウント
    private int maxCount = 0;

    // 退場待機カウントの時間
    private readonly float EXIT_WAIT_TIME = 300.0f;

    // 通常帰還ゲート
    private readonly int QUEST_MAP_ENTRANCE_NO = 6;

    // イベント帰還ゲート
    private readonly int QUEST_MAP_EVENT_ENTRANCE_NO = 7;

    /// <summary>
    /// クエスト帰還ゲートのタイプ　
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// ReturnCheck picks this when the player has no rescue, party or authority reason to stay;
        /// ReturnEntrance also uses it as the fallback message for any unmatched value.
        /// </summary>
        Forcing,        // 強制
        Own,            // 自分だけだったとき
        Participants,   // 複数人参加時
    }

    // マルチプレイヤーのルームタイプ
    public override RoomType roomType
    {
        get { return RoomType.QuestMap; }
    }

    protected override bool isMemberDisp
    {
        get { return false; }
    }

    public override bool enableNameColorChange
    {
        get { return false; }
    }

    public override bool isWatching
    {
        get { return false; }
    }

    // クエストマップのコントローラー
    public static QuestMapController instance { get; private set; }

    // 参加人数
    public int ParticipantNum
    {
        // Counts the character numbers added by ParticipantListSet, including duplicates if the
        // room info repeats one.
        get { return participantList.Count; }
    }

    // クエスト帰還ゲートナンバー
    private int ReturnEntranceNo
    {
        // An event special defense quest returns through gate 7; any other quest, or no quest yet,
        // uses gate 6. m_quest stays null until RoomInfoUpdate looks it up.
        get { return (m_quest != null) ? (m_quest.isEventSplDefQuest ? QUEST_MAP_EVENT_ENTRANCE_NO : QUEST_MAP_ENTRANCE_NO) : QUEST_MAP_ENTRANCE_NO; }
    }

    // レスキュー依頼が可能か
    public bool IsRescueable
    {
        get { return this.isRescueable; }
    }

    /// <summary>
    /// 作成処理
    /// </summary>
    /// <param name="_roomDetailInfo">ルーム情報</param>
    public static IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
    {
        // AddComponent on an active new GameObject runs Awake at once, which already assigns
        // instance, so the next line stores the same component again.
        var obj = new GameObject("QuestMapCtrl");
        QuestMapController.instance = obj.AddComponent<QuestMapController>();

        // 初期化処理
        if (QuestMapController.instance != null)
            QuestMapController.instance.Init(_roomDetailInfo);

        // Nothing is awaited, so all the work happens on the coroutine's first step.
        yield break;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="_roomDetailInfo">ルーム情報</param>
    private void Init(PvpRoomDetailInfo _roomDetailInfo)
    {
        // レスキュー依頼があるか
        var rescueable = GlobalResources.GLOBAL_RESOURCES.rescueableQuestData.find(_roomDetailInfo.any_master_id);
        // The room can request rescue only if the rescue master data has an entry for the room's
        // master id. Below, a wait time of zero or less skips Create and Waiting and starts play
        // at once.
        this.isRescueable = (rescueable == null) ? false : true;

        // 参加者リスト
        this.ParticipantListSet(_roomDetailInfo);

        // カウントタイム
        this.SetCountTime(Time.unscaledTime, _roomDetailInfo.waitTime_sec);

        // 制限時間無しならプレイ状態へ
        if (_roomDetailInfo.waitTime_sec <= 0)
            this.state = PvController.PvState.Playing;
        else
        {
            // 状態
            this.state = PvController.PvState.Create;

            // 待機メッセージ
            this.waitMsg = StringTable.GetStringTable(StringTable.TableData.GQL_WaitingFullMember);
        }

        // クエストMAPの参加人数
        this.RoomInfoUpdate(_roomDetailInfo);
    }

    protected override void Awake()
    {
        base.Awake();
        // Holds the newest controller; a second instance would replace the first.
        QuestMapController.instance = this;
    }

    protected override void Start()
    {
        base.Start();
        // Start runs after Create has called Init, so ReturnCheck reads a filled participant list
        // and rescue flag.
        StartCoroutine(this.ReturnCheck());
    }

    private void OnDestroy()
    {
        // Removes the rescue request object along with this controller.
        if (this.rescueRequestCtrl != null)
            this.DestroyRescueCtrl();
    }

    /// <summary>
    /// 帰還処理チェック
    /// </summary>
    private IEnumerator ReturnCheck()
    {
        // 毎フレーム判定は重いので 2秒後に帰還チェック
        yield return new WaitForSeconds(2.0f);

        // レスキューでもパーティでもなく、ルーム権限者でもなければ強制帰還
        if (!this.isRescueable
            && !PartyManager.inst.IsPartyAffiliation()
            && this.AuthorityPlayer != NetManager.inst.mainPlayer.playerNo)
            this.ReturnEntrance(ReturnType.Forcing);

        // 最大人数を超えて参加していたら帰還
        if (this.myRoomDetailInfo.maximum_join < this.participantList.Count)
            this.ReturnEntrance(ReturnType.Participants);
    }

    /// <summary>
    /// Only forwards to the base, which is expected to dispatch to the state methods below.
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 参加者リスト設定処理
    /// </summary>
    /// <param name="_roomDetailInfo">ルーム情報</param>
    private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        // パーティーメンバー情報を保存
        var _playerS = _roomDetailInfo.playerInfoS;
        // Copies character numbers in the order the room info lists them.
        for (int i = 0; i < _playerS.Length; ++i )
        {
            var nowPlayer = _playerS[i];
            this.participantList.Add(nowPlayer.character_no);
        }

        // authorNo holds the local field player's number.
        var authorNo = PlayerController.inst.fieldPlayer.playerNo;

        // ルーム権限者
        this.authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
        // A stored authority of 0 means none was handed over, so the first list entry becomes
        // authority. A first-entering author keeps the order; otherwise the local player is moved
        // to the end. Example: list [5,9,3], local 9 not first → [5,3,9], authority 5. With the
        // flag set and an empty list, the index read throws.
        if (this.authorityPlayer == 0)
        {
            if (isAuthorFirstEnter)
                isAuthorFirstEnter = false;
            else
            {
                // 自分をリストの最後へ
                this.participantList.Remove(authorNo);
                this.participantList.Add(authorNo);
            }

            this.authorityPlayer = this.participantList[0];
            return;
        }

        // A handed-over authority number is used once, then cleared so the next room starts from
        // 0.
        NetManager.inst.instRoomAuthorityPlayerNo = 0;
    }

    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);

        // 最大人数に到達したらレスキュー依頼を終了する
        if (this.participantList.Count >= _info.maximum_join)
            this.DestroyRescueCtrl();

        // Refreshed on every room update; ReturnEntranceNo and EndState read it.
        this.m_quest = GlobalResources.GLOBAL_RESOURCES.questData.find(_info.any_master_id);

        // While waiting, each update restarts the wait countdown from now with the full wait time.
        if (this.state == PvController.PvState.Waiting)
        {
            this.SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
            this.StartButtonCreate();
            return;
        }

        if (this.state == PvController.PvState.Playing)
        {
            // During play the countdown start is shifted by the wait seconds. Example: wait 60,
            // duration 600, unscaledTime 1000 → start 1060, length 600.
            this.SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
            return;
        }
    }

    protected override void CreateStateExec()
    {
        // Create lasts until DISP_TIME has passed since dispTime, then moves to Waiting with an
        // exit button.
        if (Time.unscaledTime > this.dispTime + DISP_TIME)
        {
            this.dispTime = 0f;

            // 待機状態へ遷移
            this.state = PvController.PvState.Waiting;
            this.CreateExitButton();
        }
    }

    protected override void WaitingStateExec()
    {
        // レスキュー待機中は戦闘不能にならないように
        if (!NetManager.inst.isDamageAnnul)
            NetManager.inst.isDamageAnnul = true;

        // Retried on each pass until createdExitButton is set, and skipped while the player is
        // dead.
        if (!this.createdExitButton && !PlayerController.inst.isDead)
            this.CreateExitButton();

        // レスキュー依頼 (ルーム権限者のみ)
        if (this.isRescueable
            && this.rescueRequestCtrl == null
            && this.AuthorityPlayer == PlayerController.inst.fieldPlayer.playerNo)
            this.rescueRequestCtrl = RescueBoard.Ctrl.RescueRequestController.Create(this.myRoomDetailInfo.room_uid);

        // 残り人数ダイアログ作成
        if (this.countObj == null)
        {
            // The first pass only builds the count UI and start button; the countdown is read from
            // the next pass.
            this.CountUICreate();
            this.StartButtonCreate();
            return;
        }

        // 残り時間調査
        var remainTime = this.GetCountTime();

        // 待機時間が切れた時の処理
        if (remainTime < 0)
        {
            // DestroyImmediate nulls countObj at once, which also makes StartButtonExec close an
            // open confirm dialog.
            GameObject.DestroyImmediate(this.countObj);
            this.state = PvController.PvState.Stundby;
            return;
        }

        if (this.countLabel != null)
            this.countLabel.text = GetCountTimeMinutesText(remainTime);
    }

    protected override void StundbyStateExec()
    {
        // Standby removes the count UI and rescue request and then waits for a start, finish or
        // stop notice.
        if (this.countObj != null)
            GameObject.DestroyImmediate(countObj);
        this.DestroyRescueCtrl();
    }

    protected override void PlayingStateExec()
    {
        // The start button is no longer needed once play begins.
        if (this.startButton != null)
            Destroy(this.startButton);

        this.DestroyRescueCtrl();

        // レスキュー待機が終わったのでダメージ無効を解除
        if (NetManager.inst.isDamageAnnul)
            NetManager.inst.isDamageAnnul = false;

        if (!this.createdExitButton && !PlayerController.inst.isDead)
            this.CreateExitButton();

        // Only built if an earlier state did not leave one.
        if(this.countObj == null)
            this.CountUICreate();

        this.Count2ndUICreate();
        this.UpdateEnemyCountText();

        // The first pass builds the auto button and returns before the countdown label is read.
        if (this.autoButton == null)
        {
            this.AutoButtonCreate();
            return;
        }

        // 残り時間の更新
        var remainTime = this.GetCountTime();
        // Unlike Waiting, countLabel is written without a null check.
        this.countLabel.text = GetCountTimeMinutesText(remainTime);
    }

    protected override void EndStateExec()
    {
        // The flag is never reset, so EndState starts only once for this controller.
        if (!this.m_endStateStart)
        {
            this.m_endStateStart = true;
            StartCoroutine(this.EndState());
        }
    }

    protected override void ExitWaitStateExec()
    {
        // The first pass builds the exit countdown; later passes read it.
        if (this.countObj == null)
        {
            // 帰還待機カウント表示
            this.CountUICreate();
            return;
        }

        // 残り時間の更新
        var remainTime = this.GetCountTime();

        // 待機時間終了でワールドへ
        if (0 >= remainTime)
        {
            // Leaving ExitWait before ExitExec keeps this branch from requesting the map change
            // again.
            GameObject.DestroyImmediate(this.countObj);
            this.state = PvController.PvState.Non;
            this.ExitExec();
            return;
        }

        if (this.countLabel != null)
            this.countLabel.text = GetCountTimeMinutesText(remainTime);
    }

    public override void ResponseNotify(PvpNotifyType _type)
    {
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            // The start notification starts play at once: the play countdown restarts from now, and
            // every pending attack collision, for this player, the system and each other player,
            // is cleared.
            this.state = PvController.PvState.Playing;
            this.BattleStartUICreate();
            this.CountUICreate();
            this.AutoButtonCreate();
            this.SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
            this.Count2ndUICreate();
            this.UpdateEnemyCountText();

            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();
            foreach (var nowPlayer in OPCManager.inst)
            {
                nowPlayer.attackCollisionManager.Dispose();
            }
            return;
        }

        if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            // The finish notification ends the quest and begins the exit; a stop only begins the
            // exit and leaves the state as it is.
            this.state = PvController.PvState.End;
            this.ExitStart();
            return;
        }

        if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            this.ExitStart();
            return;
        }
    }

    protected override IEnumerator StartButtonExec(System.Action<bool> _res)
    {
        // 確認ダイアログ
        var dialog = GuildManager.CreateYesNoWindow((flag) => { _res(flag); },
                                                    StringTable.GetStringTable(StringTable.TableData.GQL_GuildDonateYesNo),
                                                    StringTable.GetStringTable(StringTable.TableData.GQL_RoomEndMessage_QuestRoom), // QuestRoom 実行確認
                                                    GameConstants.UI_ROOT_PATH);

        // Polls once per frame; Unity's null check turns true when the dialog object is destroyed
        // by a button press.
        while (dialog != null)
        {
            // カウント表示が消えたら確認ダイアログを消す
            if (this.countObj == null)
            {
                GameObject.DestroyImmediate(dialog);
                yield break;
            }

            yield return null;
        }
    }

    protected override IEnumerator ExitButtonExec(System.Action<bool> _res)
    {
        // 確認ダイアログ
        var dialog = GuildManager.CreateYesNoWindow((flag) => { _res(flag); },
                                                              StringTable.GetStringTable(StringTable.TableData.GQL_RoomOkButton),
                                                              StringTable.GetStringTable(StringTable.TableData.GQL_RoomExitMessage_QuestRoom), // QuestRoom 退室確認
                                                              GameConstants.UI_ROOT_PATH);

        while (dialog != null)
        {
            // カウント表示が消えたら確認ダイアログを消す (スタンバイ中は除く)
            if (this.countObj == null && this.state != PvController.PvState.Stundby)
            {
                GameObject.DestroyImmediate(dialog);
                yield break;
            }

            yield return null;
        }
    }

    protected override void ExitExec()
    {
        // クエスト帰還ゲートの取得
        var entrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, (byte)this.ReturnEntranceNo);

        // With no gate entry for the last field and gate number, only the field is requested;
        // otherwise the gate's position and angle are sent too.
        if (entrance == null)
            GameCommandApi.RequestCommand(GameCommandApi.COMMAND_CHANGE_MAP, NetManager.inst.LastEnteredFieldNo);
        else
            GameCommandApi.RequestCommand(GameCommandApi.COMMAND_CHANGE_MAP, entrance.field_no, entrance.position_x, entrance.position_y, entrance.position_z, entrance.angle);
    }

    /// <summary>
    /// 退室ボタンを作成します
    /// </summary>
    private void CreateExitButton()
    {
        // OnExitButtonClick handles the click.
        UIManager.CreateExitButton(new UnityEngine.Events.UnityAction(this.OnExitButtonClick),
                                   StringTable.GetStringTable(StringTable.TableData.GQL_RoomExitButton));
    }

    #region END STATE
    /// <summary>
    /// クリアリザーブ通信を行い、終了状態に遷移する
    /// </summary>
    private IEnumerator EndState()
    {
        // The exit button and rescue request go first so the player can't leave or be rescued
        // during the clear.
        UIManager.DestroyExitButton();
        this.DestroyRescueCtrl();

        // Yielding on the request makes the portal, message and countdown wait for it; the
        // response is ignored.
        yield return CommonApi.QuestClearReserveStart(_response =>
        {

        }, myRoomDetailInfo.any_master_id);

        // ワールドゲート表示
        SceneManager.portalManager.AddNewMapQuestPortal(this.m_quest.portalPos,
                                                        NetManager.inst.LastEnteredFieldNo,
                                                        this.ReturnEntranceNo);

        string strTable = StringTable.GetStringTable(StringTable.TableData.GQL_ChangeScene);
        // The wait is shown in minutes: 300 / 60 = 5.
        UGUI.InformTextWindow.ShowText(string.Format(strTable, this.EXIT_WAIT_TIME / 60f), true);

        // Restarts the shared countdown for ExitWaitStateExec to read.
        this.SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
        this.BattleFinishUICreate();

        //クエスト進行管理情報の現在進行中のクエストならクリアチェック
        if (this.m_quest.quest_id == SceneManager.questProgressManager.progressQuestId)
            SceneManager.questProgressManager.CurrentProgressClearCheck();

        // 終了状態に遷移する
        this.state = PvController.PvState.ExitWait;
    }

    #endregion

    #region Return Entrance
    /// <summary>
    /// 参加者が自分だけなら帰還ゲートへ戻る
    /// </summary>
    public IEnumerator CheckReturnEntrance()
    {
        // Zero or one participant both count as alone.
        if (this.participantList.Count <= 1)
            this.ReturnEntrance(ReturnType.Own);

        yield break;
    }

    /// <summary>
    /// 帰還ゲートへ戻る処理
    /// </summary>
    /// <param name="type">帰還のタイプ</param>
    public void ReturnEntrance(ReturnType type)
    {
        // Participants and Own have their own messages; Forcing and any other value share the
        // forcing one.
        string mes = string.Empty;

        if (type == ReturnType.Participants)
            mes = StringTable.GetStringTable(StringTable.TableData.GQL_QuestExitMessage_Party);
        else if (type == ReturnType.Own)
            mes = StringTable.GetStringTable(StringTable.TableData.GQL_QuestExitMessage_Own);
        else
            mes = StringTable.GetStringTable(StringTable.TableData.GQL_QuestExitMessage_Forcing);

        // The main UI is hidden while the notice is open, and ExitStart runs whatever result the
        // window returns.
        UIManager.MainUIVisible = false;

        // ここでワールドゲートへ戻る
        var okWindow = OkWindowExec.Create(new System.Action<bool>((res) => { this.ExitStart(); }),
                                           StringTable.GetStringTable(StringTable.TableData.GQL_RoomOkButton),
                                           mes);
    }
    #endregion

    #region Rescue
    /// <summary>
    /// レスキューの解体
    /// </summary>
    private void DestroyRescueCtrl()
    {
        if (this.rescueRequestCtrl != null)
        {
            // Unparented first so it leaves its parent's hierarchy now, since Destroy only takes
            // effect at the end of the frame.
            this.rescueRequestCtrl.transform.parent = null;
            Destroy(this.rescueRequestCtrl.gameObject);
            // Nulling the field makes later calls from the Standby, Playing and End paths do
            // nothing.
            this.rescueRequestCtrl = null;
        }
    }
    #endregion

    public override void ReceiveEnemyCountNotify(int _remainingCount, int _maxCount)
    {
        // Kept in fields so UpdateEnemyCountText can show them once the second count label exists.
        this.remainingCount = _remainingCount;
        this.maxCount = _maxCount;
        this.UpdateEnemyCountText();
    }

    private void UpdateEnemyCountText()
    {
        // The label is null until Count2ndUICreate runs; the stored counts are shown on the next
        // call, e.g. remaining 3 and max 10 formatted into the enemy count text.
        if(this.count2ndLabel != null)
            this.count2ndLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GQL_QuestEnemyCount),
                                                    this.remainingCount,
                                                    this.maxCount);
    }
}
