// @file DungeonControllerSuperClass.cs


using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using UGUI.DungeonController;

using _M = Module;


/// <summary>
/// DungeonControllerSuperClass.cs
/// ダンジョンやバトル系クラスの継承用クラス
/// </summary>
public abstract class DungeonControllerSuperClass : MonoBehaviour
{
    /// <summary>
    /// The name is resolved once per instance when the field initializer runs, before Awake, and
    /// stays fixed because the field is readonly.
    /// </summary>
    protected readonly string BACKGROUND_SPRITE_NAME = _M.gxn<string>(2576913019u);
    /// <summary>
    /// These are durations in seconds. They are readonly instance fields rather than constants, so
    /// their initializers run for each controller before Awake.
    /// </summary>
    protected readonly float DISP_TIME = 5f;
    protected readonly float RESULT_DISP_TIME = 30f;
    protected readonly float RESULTDISP_WAIT_TIME = 4f; // リザルト表示開始時間

    /// <summary>
    /// Only Challenge has an explicit value. Each later member is one more than the one before it,
    /// so Defense is 2, QuestMap is 6 and TotalPointRanking is 11.
    /// </summary>
    public enum RoomType : int
    {
        None = 0,
        Challenge = 1,
        Defense,
        Evolution,
        OfficialPv,	
        PvGv,
        QuestMap,
        QuestWorldBoss,
        TechBattle,		
        TowerAttack,
        UserRaid,
        TotalPointRanking,
    }
    /// <summary>
    /// Each concrete subclass reports which kind of room it drives.
    /// </summary>
    abstract public RoomType roomType { get; }

    /// <summary>
    /// These are the resource paths that CountUICreate and Count2ndUICreate pass to
    /// UIUtil.CreateUI.
    /// </summary>
    public const string CountPanelPath = "UGUI/DungeonController/CountPanel";
    public const string CountPanel2ndPath = "UGUI/DungeonController/CountPanel2nd";

    /// <summary>
    /// 入場待機秒数(Sec)
    /// </summary>
    public const int MAX_WAIT_TIME = 600;
    /// <summary>
    /// 入場時間(Sec)
    /// </summary>
    public const int MAX_PLAY_TIME = 3600;

    /// <summary>
    /// 個人(参加者1人)
    /// </summary>
    public const int SINGLE_MAX_JOIN_MEMBER = 1;
    /// <summary>
    /// パーティー(参加者6人)
    /// </summary>
    public const int PARTY_MAX_JOIN_MEMBER = 6;
    /// <summary>
    /// ギルド(参加者20人)
    /// </summary>
    public const int GUILD_MAX_JOIN_MEMBER = 20;


    // ■基底ステート
    protected PvController.PvState state;

    // ■ルーム情報
    protected PvpRoomDetailInfo myRoomDetailInfo;
    // ■リストアップ用
    protected PvpRoomPalyerInfo[] beforeRoomPlayerInfoS;

    /// <summary>
    /// This starts far in the past. The first Update in an active state therefore passes the
    /// 10-second check at once and requests room details immediately.
    /// </summary>
    protected DateTime prevInfoTime = DateTime.FromFileTime(0);

    // Whether the controller has seen the login finished (before that, the login that makes it runs).
    private bool loginFinished;

    // ■カウント時間
    protected float countStartTime = 0.0f;
    /// <summary>
    /// This holds a duration in seconds, not an absolute time. GetCountTimeRaw subtracts the
    /// elapsed time since countStartTime from it, and it is only written through SetCountTime.
    /// </summary>
    private float countEndTime = 0.0f;

    // ■表示開始時間
    protected float dispTime;

    // ■演出コンポーネント
    protected Designer.PvpStageEffect[] stageEffects;

    #region UI
    // ↓---UI---↓
    UGUI.DungeonController.CountPanel countPanel { get; set; }
    /// <summary>
    /// This returns null when no panel exists. Unity's overloaded truth test also treats a
    /// destroyed panel as missing.
    /// </summary>
    protected virtual GameObject countObj
    {
        get { return this.countPanel ? this.countPanel.gameObject : null; }
    }
    /// <summary>
    /// The label is read straight from the panel with no null test, so callers need CountUICreate
    /// to have run first.
    /// </summary>
    protected virtual Text countLabel
    {
        get { return this.countPanel.countLabel; }
    }

    // 2ndカウントパネル(汎用表示用)
    UGUI.DungeonController.CountPanel countPanel2nd { get; set; }
    /// <summary>
    /// Like countObj, this yields null when the second panel is missing or destroyed.
    /// </summary>
    protected virtual GameObject count2ndObj
    {
        get { return this.countPanel2nd ? this.countPanel2nd.gameObject : null; }
    }
    /// <summary>
    /// Unlike countLabel, this getter is null-safe.
    /// </summary>
    protected virtual Text count2ndLabel
    {
        get { return this.countPanel2nd ? this.countPanel2nd.countLabel : null; }
    }

    // 終了ボタン
    protected bool createdExitButton
    {
        // This mirrors UIManager's own flag rather than anything this controller creates.
        get { return UIManager.existExitButton; }
    }

    // 参加者数ボタン
    protected GameObject memberCountButton { get; set; }
    /// <summary>
    /// This is filled from the member button's child Text in MemberCountUICreate.
    /// </summary>
    protected Text memberLabel { get; set; }
    // 参加者数UI表示有無
    abstract protected bool isMemberDisp { get; }

    /// <summary>
    /// The property is write-only. Writes are silently dropped while no member label exists, which
    /// covers the time before MemberCountUICreate and after the button is destroyed.
    /// </summary>
    protected string memberLabelText
    {
        set { if (this.memberLabel) { this.memberLabel.text = value; } }
    }

    // 戦闘開始エフェクト
    protected GameObject startEffect { get; set; }
    // 戦闘終了エフェクト
    protected GameObject finishEffect { get; set; }

    // 開戦ボタン
    protected GameObject autoButton;     // オート開戦ボタン
    /// <summary>
    /// Update destroys this button when the local player is not the first entry in the room's
    /// player list.
    /// </summary>
    protected GameObject startButton;    // 開戦ボタン

    // ↑---UI---↑

    // セレクタの名前の色変更
    abstract public bool enableNameColorChange { get; }
    #endregion

    // 観戦中かどうか
    abstract public bool isWatching { get; }


    // ■基本ロジック

    public PvController.PvState GetState()
    {
        return this.state;
    }
    public GameObject StartButtonObj
    {
        get
        {
            return this.startButton;
        }
    }

    // 権限を持つプレイヤーのNO
    protected int authorityPlayer = 0;
    /// <summary>
    /// MemberExitCheck moves this to the first remaining entry of participantList when a player
    /// leaves.
    /// </summary>
    public int AuthorityPlayer
    {
        get
        {
            return this.authorityPlayer;
        }
    }

    // バトル開始前メッセージ
    protected string waitMsg = String.Empty;

    // 参加者リスト
    protected List<int> participantList;

    /// <summary>
    /// The count panels go first. Destroy on the controller's own object is deferred to the end of
    /// the frame, while the auto button is destroyed immediately. Deactivating the object stops
    /// further Update calls before that deferred destruction happens.
    /// </summary>
    public virtual void Delete()
    {
        this.CountUIDelete();

        this.Count2ndUIDelete();

        Destroy(this.gameObject);

        if (this.autoButton != null)
        {
            DestroyImmediate(this.autoButton, true);
        }

        this.gameObject.SetActive(false);
    }
    // 初期化
    protected virtual void Awake()
    {
        // The list must exist before any room info arrives, because MemberEntryCheck and
        // MemberExitCheck add to it and remove from it.
        this.participantList = new List<int>();

        // DungeonControllerクラスのインスタンスを取得
        GameSystem.inst.dungeonController = this;

        // Awake registers this instance as the global dungeon controller, so the most recently
        // awakened controller wins.
        UIManager.pvpPanelActive = true;

        ShortCutManager.m_inst.SetNormalMode(); //Pvp時のショートカットキーを通常モードへ変更する

        // 演出コンポーネントを収集
        this.stageEffects = FindObjectsOfType<Designer.PvpStageEffect>();
    }
    // 起動時処理
    protected virtual void Start()
    {
        // What Start does depends on the state set before it runs. Create shows the wait message
        // with the remaining time, Playing spawns the start effect, and every other state does
        // nothing here.
        switch (this.state)
        {
            // 部屋作成待機
            case PvController.PvState.Create:
                {
                    this.dispTime = Time.unscaledTime;
                    {
                        // Entry 2405 is used only when the subclass left waitMsg empty. The
                        // message is then used as a format string that receives the remaining-time
                        // text as its first argument.
                        this.waitMsg = string.IsNullOrEmpty(this.waitMsg) ? StringTable.GetStringTable((StringTable.TableData)2405/*対戦開始まで時間が残っています。*/) : this.waitMsg;
                        // GetCountTime clamps the remaining seconds at zero.
                        // GetCountTimeMinutesText then splits them, so 125 seconds becomes 2
                        // minutes and 5 seconds.
                        UGUI.InformTextWindow.ShowText(string.Format(this.waitMsg, GetCountTimeMinutesText(this.GetCountTime())), true);
                    }
                }
                break;
            // 対戦中
            case PvController.PvState.Playing:
                {
                    // 開戦時演出UI生成
                    this.BattleStartUICreate();
                }
                break;
        }
    }
    // 更新処理
    protected virtual void Update()
    {
        // Losing the login tears the controller down at once and skips all state handling for this
        // frame. A controller that a field's login makes waits for that login to finish.
        if (!NetManager.inst.isLogin)
        {
            // While a login is in progress and none has finished yet, the controller simply waits.
            // Once loginFinished is true, any later loss of login deletes it, even if a new login
            // is working.
            if (NetManager.inst.isLoginWorking && !this.loginFinished)
            {
                return;
            }
            this.Delete();
            return;
        }
        // This is set on every logged-in frame and never cleared.
        this.loginFinished = true;

        // １０秒に１回はルーム情報を取りに行く
        if (this.state != default(PvController.PvState) && this.state != PvController.PvState.End)
        {
            // Polling runs only in states other than the default one and End. prevInfoTime is
            // stamped before the request is sent, so frames that pass while a reply is pending do
            // not send another request.
            if (DateTime.Now - prevInfoTime >= TimeSpan.FromSeconds(10))
            {
                prevInfoTime = DateTime.Now;

                CommonApi.PvpGetRoomDetailStart(dst =>
                {
                    // On a null reply the stored room info stays as it was, but the owner check
                    // below still runs against the last known player list.
                    if (dst != null)
                    {
                        RoomInfoUpdate(dst.Value);
                    }

                    // The owner check needs a live start button and a non-empty player list.
                    if (startButton == null || this.myRoomDetailInfo.playerInfoS == null || this.myRoomDetailInfo.playerInfoS.Length == 0)
                        return;

                    // The first entry of the player list is treated as the owner. DestroyImmediate
                    // makes the field compare equal to null, so later polls stop at the check
                    // above.
                    if (this.myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo)
                    {
                        // オーナーでなければ開始ボタンを削除
                        UnityEngine.Object.DestroyImmediate(this.startButton);
                    }
                });
            }
        }

        // ステートに応じたステート処理の振り分け
        {
            // ExitWaitStateExec sets the state to Non, which has no case here, so after that no
            // state handler runs.
            switch (this.state)
            {
                case PvController.PvState.Create:			CreateStateExec();		break;
                case PvController.PvState.Waiting:			WaitingStateExec();		break;
                case PvController.PvState.Stundby:			StundbyStateExec();		break;
                case PvController.PvState.Playing:			PlayingStateExec();		break;
                case PvController.PvState.End:				EndStateExec();			break;
                case PvController.PvState.ExitWait:			ExitWaitStateExec();	break;
                default:
                    break;
            }
        }

        // Pvp用演出の更新
        // (Fieldシーン上で演出を見たい等、フィールドへ設置された側から演出を見に来る形としている為)
        {
            // The raw value can be negative once the count has run out. Stage effects receive it
            // unclamped, unlike the text shown by GetCountTime.
            int countTimeRaw = this.GetCountTimeRaw();

            // The effects array is gathered only once, in Awake, so effects created later receive
            // no updates.
            Designer.PvpStageEffect[] stageEffectS = this.stageEffects;
            for (int arrayNo = 0; arrayNo < stageEffectS.Length; ++arrayNo)
            {
                stageEffectS[arrayNo].UpdatePvState(this.state, countTimeRaw);
            }
        }
    }
    // ルーム情報を更新する
    protected virtual void RoomInfoUpdate(PvpRoomDetailInfo in_info)
    {
        // The previous player list is kept before being overwritten. When none was stored yet it
        // is null, both checks return early, and the first list received becomes the baseline with
        // no join or leave messages.
        this.beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
        this.myRoomDetailInfo = in_info;

        // Entries are processed before exits, so a player who appears in the new list is added
        // before any departures are removed from participantList.
        this.MemberEntryCheck();
        this.MemberExitCheck();

        // The reply also stamps the poll time, so the next request waits 10 seconds from the reply
        // rather than from the request.
        this.prevInfoTime = DateTime.Now;
    }
    #region ステート別処理
    // -------------------------------------------
    //   ↓ステート別処理
    // -------------------------------------------

    // 作成
    protected virtual void CreateStateExec()
    {
        // オーバーライド用
    }
    // 待機中
    protected virtual void WaitingStateExec()
    {
        // オーバーライド用
    }
    // 開始待機
    protected virtual void StundbyStateExec()
    {
        // オーバーライド用
    }
    // 対戦中
    protected virtual void PlayingStateExec()
    {
        // オーバーライド用
    }
    // 対戦終了
    protected virtual void EndStateExec()
    {
        // オーバーライド用
    }
    // 退室後
    protected virtual void ExitWaitStateExec()
    {
        // After one ExitWait frame the controller drops to Non and stops dispatching state
        // handlers.
        this.state = PvController.PvState.Non;
    }
    // -------------------------------------------
    //   ↑ステート別処理
    // -------------------------------------------
    #endregion

    #region UI生成・破棄


    // カウント用UI生成
    protected virtual void
    CountUICreate()
    {
        // すでに存在していたら生成しない
        if (this.countObj) { return; }

        // The early return above makes this idempotent. Registering the panel with the main UI
        // places it among the PvP panels.
        this.countPanel = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>(CountPanelPath, null);
        UIManager.inst.mainUI.RegistPvpPanel(this.countObj);
    }
    // カウント用UI破棄
    protected virtual void
    CountUIDelete()
    {
        if (this.countObj)
        {
            Destroy(this.countObj);
            // The reference is cleared because Destroy is deferred. Without this, countObj would
            // still return the live object for the rest of the frame, and CountUICreate would
            // refuse to build a new one.
            this.countPanel = null;
        }
    }
    // カウント2nd用UI生成
    protected virtual void
    Count2ndUICreate()
    {
        // 第1カウントが無ければ生成しない
        if (!this.countObj) { return; }

        // すでに存在していたら生成しない
        if (this.count2ndObj) { return; }

        // 第2カウントを生成
        this.countPanel2nd = UGUI.UIUtil.CreateUI<UGUI.DungeonController.CountPanel>(CountPanel2ndPath, null);

        // The second panel depends on the first existing, but deleting the first panel does not
        // delete it.
        UIManager.inst.mainUI.RegistPvpPanel(this.count2ndObj);
    }
    // カウント2nd用UI破棄
    protected virtual void
    Count2ndUIDelete()
    {
        if (this.count2ndObj)
        {
            Destroy(this.count2ndObj);
            this.countPanel2nd = null;
        }
    }

    // オート開戦ボタン生成
    protected virtual void AutoButtonCreate()
    {
        if (this.countObj)
        {
            if (!this.autoButton)
            {
                // The auto button is built only while the count panel exists, and at most once.
                this.autoButton = UIUtil.CreateUI("UGUI/PvpController/PvpAutoButton", null);
                UIManager.inst.mainUI.RegistPvpPanel(this.autoButton);
                // オート開戦ボタンはX座標だけ移動
                float posx = this.countObj.RectTransform().sizeDelta.x;
                this.autoButton.RectTransform().anchoredPosition = new Vector2(posx, 0f);
            }
        }
    }

    // 開始ボタン生成
    protected virtual void StartButtonCreate()
    {
        if (this.countObj)
        {
            if (!this.startButton)
            {
                this.startButton = UIUtil.CreateUI("UGUI/PvpController/PvpStartButton", null);

                // A click runs OnStartButtonClick, which starts StartButtonClickTask.
                this.startButton.GetComponent<Button>().onClick.AddListener(this.OnStartButtonClick);
                // The label text comes from string table entry 1091.
                this.startButton.GetComponentInChildren<Text>().text = StringTable.GetStringTable((StringTable.TableData)1091); // たたかいをはじめる!

                UIManager.inst.mainUI.RegistPvpPanel(this.startButton);
                // 開始ボタンはX座標だけ移動
                float posx = this.countObj.RectTransform().sizeDelta.x;
                // Like the auto button, the start button is shifted by the count panel's width.
                this.startButton.RectTransform().anchoredPosition = new Vector2(posx, 0f);
            }
        }
    }
    // 開始ボタン破棄
    protected virtual void StartButtonDelete()
    {
        if (this.startButton != null)
        {
            Destroy(this.startButton);
        }
    }



    // 開戦時の演出UI生成
    protected void BattleStartUICreate()
    {
        if (this.startEffect)
        {
            return;
        }
        // The guard above blocks a second start effect only while the first one is alive. After
        // its one-second lifetime, Unity's null test allows a new one.
        this.startEffect = UGUI.UIUtil.CreateUI("UGUI/PvpController/effect_pvp_battlestart", UGUI.CanvasManager.Layer.Top);
        GameObject.Destroy(this.startEffect, 1.0f);
    }

    // 戦闘終了時の演出UI生成
    protected void BattleFinishUICreate()
    {
        if (this.finishEffect)
        {
            return;
        }

        // This follows the same pattern as the start effect: one instance at a time, removed after
        // one second.
        this.finishEffect = UGUI.UIUtil.CreateUI("UGUI/PvpController/effect_pvp_battleend", UGUI.CanvasManager.Layer.Top);

        // 演出の長さに合わせること。UGUIはアニメがループするのでようしゃなく削除される
        GameObject.Destroy(this.finishEffect, 1.0f);
    }

    // 参加者ボタン生成
    protected virtual void MemberCountUICreate()
    {
        // The member button needs both the display flag and an existing count panel.
        if (!this.isMemberDisp) { return; }
        if (!this.countObj) { return; }

        if (!this.memberCountButton)
        {
            this.memberCountButton = UIUtil.CreateUI("UGUI/DungeonController/PlayerCount", null);
            this.memberCountButton.GetComponent<Button>().onClick.AddListener(this.OnMemberButtonClick);

            this.memberLabel = this.memberCountButton.GetComponentInChildren<Text>();

            UIManager.inst.mainUI.RegistPvpPanel(this.memberCountButton);

            // カウントボタンは情報を更新する
            this.UpdateMemberCountUI();
        }
    }
    // 参加者ボタン破棄
    protected virtual void MemberCountUIDelete()
    {
        if (this.memberCountButton)
        {
            Destroy(this.memberCountButton);
            this.memberCountButton = null;
        }
    }
    #endregion
    #region UI更新
    // 参加者数の情報を更新
    protected virtual void UpdateMemberCountUI()
    {
        // 参加者表示フラグによる非表示ならスキップする
        if (!this.isMemberDisp) { return; }

        // This counts every entry in the room's player list, enemy team included, against
        // maximum_join. For example, 3 entries with maximum_join 6 give "3" and "6" to format
        // string 4606.
        int memberCount = this.myRoomDetailInfo.playerInfoS.Length;
        int maxCount = this.myRoomDetailInfo.maximum_join;
        this.memberLabelText = string.Format(StringTable.GetStringTable((StringTable.TableData)4606), memberCount, maxCount);
    }

    /// <summary>
    /// 参加者数ボタン押下
    /// </summary>
    virtual protected void OnMemberButtonClick()
    {
        // The coroutine runs on this MonoBehaviour and stops if the object is destroyed or
        // deactivated.
        StartCoroutine(this.MemberCountButtonExec());
    }


    /// <summary>
    /// 参加者数ボタン押下
    /// </summary>
    [DebuggerHidden]
    private IEnumerator MemberCountButtonExec()
    {
        // The main UI stays hidden until the member window closes.
        UIManager.MainUIVisible = false;

        // 参加者リスト取得
        FriendInfo[] firendInfo = new FriendInfo[0];
        CommonUtilBase.CreateConnectDialog();
        // firendInfo starts as an empty array, so the window gets an empty list unless the
        // callback replaces it.
        yield return CommonApi.ListingFriend((FriendInfo[] info) => { firendInfo = info; }, true);
        CommonUtilBase.DeleteConnectDialog();

        // UI生成
        RoomMemberListExec window = RoomMemberListExec.Create(
            (res) => 
            {
            },
            firendInfo);

        // ウィンドウが閉じられるまで待機
        yield return new WaitWhile(() => window);

        // WaitWhile polls the window's Unity truth value every frame, so the main UI returns only
        // after the window object is gone.
        UIManager.MainUIVisible = true;
    }
    #endregion

    // カウント開始
    virtual protected void SetCountTime(float startTime, float endTime)
    {
        // Both values are in seconds. GetCountTimeRaw treats endTime as the length of the count,
        // measured from startTime on the unscaled clock.
        this.countStartTime = startTime;
        this.countEndTime = endTime;
    }

    // カウント更新
    virtual protected int GetCountTime()
    {
        // The negative raw values that appear after expiry are clamped to 0 for display.
        int time = this.GetCountTimeRaw();
        if (time < 0)
            time = 0;
        return time;
    }
    virtual protected int GetCountTimeRaw()
    {
        // Remaining time is endTime minus the time elapsed since startTime. For example, a start
        // of 100, an end of 60 and a current time of 130 give 30. The int cast truncates toward
        // zero, so -0.5 becomes 0 and the value turns negative only once a full second has passed.
        return (int)(this.countEndTime - (Time.unscaledTime - this.countStartTime));
    }

    // 参加チェック
    virtual protected void MemberEntryCheck()
    {
        // This skips the baseline list, as described in RoomInfoUpdate.
        if (this.beforeRoomPlayerInfoS == null)
        {
            return;
        }

        PvpRoomPalyerInfo[] afterRoomPlayerInfoS = this.myRoomDetailInfo.playerInfoS;
        // Each non-enemy player in the new list is looked up by character_no in the old list.
        // Players not found there are appended to participantList in join order and announced in
        // chat.
        for (int afterNo = 0; afterNo < afterRoomPlayerInfoS.Length; ++afterNo)
        {
            PvpRoomPalyerInfo afterRoomPlayerInfo = afterRoomPlayerInfoS[afterNo];

            if (afterRoomPlayerInfo.team_type == GameConstants.TeamType.ENEMY)
            {
                continue;
            }

            bool endFlag = false;
            PvpRoomPalyerInfo[] beforeRoomPlayerInfoS = this.beforeRoomPlayerInfoS;
            for (int beforeNo = 0; beforeNo < beforeRoomPlayerInfoS.Length; ++beforeNo)
            {
                PvpRoomPalyerInfo beforeRoomPlayerInfo = beforeRoomPlayerInfoS[beforeNo];
                if (afterRoomPlayerInfo.character_no == beforeRoomPlayerInfo.character_no)
                {
                    endFlag = true;
                    break;
                }
            }

            if (!endFlag)
            {
				this.participantList.Add (afterRoomPlayerInfo.character_no);
                this.PlayerAccessLogCreate(afterRoomPlayerInfo.name, true);
            }
        }
    }
    // 退室チェック
    private void MemberExitCheck()
    {
        // This mirrors MemberEntryCheck: each non-enemy player in the old list who is missing from
        // the new list counts as having left.
        if (this.beforeRoomPlayerInfoS == null)
        {
            return;
        }

        PvpRoomPalyerInfo[] beforeRoomPlayerInfoS = this.beforeRoomPlayerInfoS;
        for (int beforeNo = 0; beforeNo < beforeRoomPlayerInfoS.Length; ++beforeNo)
        {
            PvpRoomPalyerInfo beforeRoomPlayerInfo = beforeRoomPlayerInfoS[beforeNo];

            if (beforeRoomPlayerInfo.team_type == GameConstants.TeamType.ENEMY)
            {
                continue;
            }

            bool endFlag = false;
            PvpRoomPalyerInfo[] afterRoomPlayerInfoS = this.myRoomDetailInfo.playerInfoS;
            for (int afterNo = 0; afterNo < afterRoomPlayerInfoS.Length; ++afterNo)
            {
                PvpRoomPalyerInfo afterRoomPlayerInfo = afterRoomPlayerInfoS[afterNo];
                if (beforeRoomPlayerInfo.character_no == afterRoomPlayerInfo.character_no)
                {
                    endFlag = true;
                    break;
                }
            }

            if (!endFlag)
            {
                // Remove affects only the first matching entry and does nothing if the number is
                // absent. participantList holds only players that MemberEntryCheck recorded
                // joining.
                participantList.Remove(beforeRoomPlayerInfo.character_no);

                // Authority passes to the earliest remaining recorded participant. If the list is
                // empty, authorityPlayer keeps its previous value.
                if (0 < participantList.Count)
                {
                    authorityPlayer = participantList[0];
                }

                this.PlayerAccessLogCreate(beforeRoomPlayerInfo.name, false);
            }
        }
    }


    protected virtual void PlayerAccessLogCreate(string name, bool access)
    {
        // Entry 1097 is used for an arrival and entry 1098 for a departure. Each is formatted with
        // the player's name, and the result is posted to chat as a system message.
        string text = access ? string.Format(StringTable.GetStringTable((StringTable.TableData)1097), name) : string.Format(StringTable.GetStringTable((StringTable.TableData)1098), name);
        Chat.AddSystemMessage(text);
    }

    [DebuggerHidden]
    protected virtual IEnumerator StartButtonExec(Action<bool> res)
    {
        // By default the dialog answers false immediately, so StartButtonClickTask never
        // force-starts unless a subclass overrides this.
        res(false);
        yield return null;
    }

    [DebuggerHidden]
    protected virtual IEnumerator ExitButtonExec(Action<bool> res)
    {
        // By default this answers false, so OnExitButtonClick only restores the main UI unless a
        // subclass overrides it.
        res(false);
        yield return null;
    }
    // 退室処理
    protected virtual void ExitExec() { }

    // 退出開始処理
    protected void
    ExitStart()
    {
        // The count panel and start button are removed and isDamageAnnul is cleared before the
        // subclass's ExitExec runs.
        this.CountUIDelete();
        this.StartButtonDelete();

        NetManager.inst.isDamageAnnul = false;

        this.ExitExec();
    }


    /// <summary>
    /// 自動マッチング開始リクエスト＆強制開始待機
    /// </summary>
    [DebuggerHidden]
    protected IEnumerator PvpForceStart()
    {
        // A force start can only be requested in the Waiting state.
        if (state != PvController.PvState.Waiting)
        {
            yield break;
        }

        // The result defaults to OK, so nothing changes if the callback never sets it.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        yield return CommonApi.PvpForceStart((dst) => result = dst);

        // Only an invalid-parameter result removes the count UI and start button and moves the
        // state to Stundby.
        if (result == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
        {
            // カウントと開始ボタンを削除
            CountUIDelete();
            StartButtonDelete();
            // The state is checked again because it may have changed while the request was
            // pending.
            if (state == PvController.PvState.Waiting)
            {
                state = PvController.PvState.Stundby;
            }
        }
    }

    // 開始ボタン押下
    virtual protected void OnStartButtonClick()
    {
        StartCoroutine(this.StartButtonClickTask());
    }

    [DebuggerHidden]
    private IEnumerator StartButtonClickTask()
    {
        bool yesNoFlag = false;

        // Clicks outside the Waiting state are ignored.
        if (this.state == PvController.PvState.Waiting)
        {
            UIManager.MainUIVisible = false;

            // The confirmation coroutine reports its answer through the callback. A true answer
            // leads to the force-start request.
            yield return this.StartButtonExec(res => yesNoFlag = res);

            if (yesNoFlag)
            {
                yield return this.PvpForceStart();
            }

            UIManager.MainUIVisible = true;
        }
    }

    // 退室ボタン押下
    protected void OnExitButtonClick()
    {
        UIManager.MainUIVisible = false;
        StartCoroutine(ExitButtonExec(res =>
        {
            // The controller may be destroyed while the dialog is open. In that case, or on a
            // false answer, only the main UI is restored.
            if (this && res)
            {
                if (PlayerController.inst.autoGuideController.IsRunning)
                {
                    // A running auto guide is stopped with message 5905 before leaving.
                    PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable((StringTable.TableData)5905));
                }

                ExitStart();
            }
            else
            {
                UIManager.MainUIVisible = true;
            }
        }));
    }

    private void OnDestroy()
    {
        // Destruction also clears isDamageAnnul, as ExitStart does.
        NetManager.inst.isDamageAnnul = false;
    }

    // 通知を受け取る(汎用)
    public virtual void ResponseNotify(PvpNotifyType in_type)
    {

    }

    // 敵の残りカウント通知
    public virtual void ReceiveEnemyCountNotify(int _remainingCount, int _maxCount)
    { }
    

    public virtual int GetTeamIndex(GameConstants.TeamType teamType)
    {
        // -1 means no team index. Subclasses override this to return real indexes.
        return -1;
    }

    /// <summary>
    /// Seconds are rendered as minutes, seconds and hundredths, so 75.25 gives "01:15:25".
    /// TimeSpan.Minutes only covers 0 to 59, so 3725 seconds gives "02:05:00" with the hour
    /// dropped.
    /// </summary>
    public static string GetCountTimeText(float in_time)
    {
        if (in_time <= 0)
        {
            return "00:00:00";
        }

        TimeSpan timeCount = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", timeCount.Minutes, timeCount.Seconds, timeCount.Milliseconds / 10);
    }

    public static string GetCountTimeText(int in_time)
    {
        // The integer is taken as milliseconds, so 1500 becomes 1.5 seconds and gives "00:01:50".
        return GetCountTimeText(in_time * 0.001f);
    }

    /// <summary>
    /// With includeHour, the hours are folded into the minutes, so 3725 seconds gives 62 minutes
    /// and 5 seconds. Without it the result is 2 minutes and 5 seconds. Days are dropped in both
    /// cases.
    /// </summary>
    public static string GetCountTimeMinutesText(int in_time, bool includeHour = false)
    {
        TimeSpan timeCount = TimeSpan.FromSeconds(in_time);
        return string.Format(_M.gxl<string>(1017631911u), timeCount.Hours * (includeHour ? 60 : 0) + timeCount.Minutes, timeCount.Seconds);
    }

    /// <summary>
    /// Non-positive input returns a fixed string. Otherwise only minutes (0 to 59) and seconds are
    /// formatted.
    /// </summary>
    public static string GetCountTimeMinutesText2(int in_time)
    {
        if (in_time <= 0)
        {
            return _M.gxp<string>(3239089170u);
        }

        TimeSpan timeCount = TimeSpan.FromSeconds(in_time);
        return string.Format(_M.gxp<string>(3973579565u), timeCount.Minutes, timeCount.Seconds);
    }

    /// <summary>
    /// This gives hours, minutes and seconds with days dropped, so 3725 gives "01:02:05".
    /// Non-positive input returns an empty string.
    /// </summary>
    public static string GetCountHoursTimeText(float in_time)
    {
        if (in_time <= 0)
        {
            return string.Empty;
        }

        TimeSpan timeCount = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", timeCount.Hours, timeCount.Minutes, timeCount.Seconds);
    }

    /// <summary>
    /// Days are folded into hours, so 90061 seconds (one day, one hour, one minute and one second)
    /// gives 25 hours, 1 minute and 1 second. Non-positive input returns an empty string.
    /// </summary>
    public static string GetCountDayHoursTimeText(float in_time)
    {
        if (in_time <= 0)
        {
            return string.Empty;
        }

        TimeSpan timeCount = TimeSpan.FromSeconds(in_time);
        return string.Format(_M.gxm<string>(1813068941u), timeCount.Days * 24 + timeCount.Hours, timeCount.Minutes, timeCount.Seconds);
    }
}
