/*
 * Runs an official PV matching dialog in Unity, moving through states that decide which buttons
 * and labels are shown, whether the dots animate, and what the OK button does. Pressing the
 * matching button runs MatchingExec. It either watches a room returned by a first list call,
 * reserves an open room from the room list, or creates a new room. It then polls room details
 * until a non-player team of another guild appears. The polling coroutine and the click handler
 * share InterruptionFlag to end waiting early, and waitRoomUID holds the room later entered or
 * cancelled. The caller's callback receives OK or Cancel just before the window destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 公式PVマッチングウィンドウコンポーネント
/// </summary>
public class OfficialPvMatchingWindow : UiPanelControl
{
    #region Enum

    /// <summary>
    /// マッチング状態
    /// </summary>
    private enum MatchingState
    {
        Check = 0,          // 確認
        Matching = 1,       // マッチング中
        Complete = 2,       // マッチング完了
        Retry = 3,          // もう一度マッチング
        Create = 4,         // 部屋を作った
    }

    #endregion

    #region Field

    /// <summary> タイトル表記： </summary>
    [SerializeField]
    private UILabel TitleLabel;
    /// <summary> マッチングボタン表記： </summary>
    [SerializeField]
    private UILabel MatchingButtonLabel;
    /// <summary> キャンセルボタン表記： </summary>
    [SerializeField]
    private UILabel CancelButtonLabel;
    /// <summary> OKボタン表記： </summary>
    [SerializeField]
    private UILabel OkButtonLabel;
    /// <summary> ルール説明文： </summary>
    [SerializeField]
    private UILabel RuleDetailLabel;
    /// <summary> マッチング中表記： </summary>
    [SerializeField]
    private UILabel MatchingLabel;
    /// <summary> マッチング結果表記： </summary>
    [SerializeField]
    private UILabel MatchingTextLabel;
    /// <summary> ローディングアニメスプライト：　</summary>
    [SerializeField]
    private UISprite MatchingSprite;
    /// <summary> マッチングボタン </summary>
    [SerializeField]
    private GameObject MatchingButtonObj;
    /// <summary> キャンセルボタン </summary>
    [SerializeField]
    private GameObject CancelButtonObj;
    /// <summary> OKボタン </summary>
    [SerializeField]
    private GameObject OkButtonObj;
    /// <summary> ローディングアニメ： </summary>
    [SerializeField]
    private TweenRotation MatchingTweenRota;

    /// <summary> 参加中のPVイベント情報 </summary>
    private OfficialPvElement PvInSessionEle;
    /// <summary> 参加中の公式PV参加ルール情報 </summary>
    private OfficialPvRulesElement PvInSessionRule;
    /// <summary> ルーム情報 </summary>
    private PvpRoomInfo? RoomInfo;

    /// <summary>割り込み判定フラグ</summary>
    private bool InterruptionFlag;

    /// <summary> ギルドNo </summary>
    private int TeamNo;


    //--Common--------------------------

    /// <summary>文字格納変数退避項目</summary>
    private string baseText = string.Empty;
    /// <summary>Time格納変数</summary>
    private float timer;
    /// <summary> マッチング文字カウント・・・</summary>
    private readonly int DOT_MAX = 4;
    /// <summary>マッチング文字カウント移行時間：　</summary>
    private readonly float DOT_INTERVAL = 0.7f;
    /// <summary>マッチング文字カウント・・・、のもと</summary>
    private readonly char DOT_CHAR = '・';
    /// <summary>マッチング文字カウント</summary>
    private int dotCount;
    /// <summary>選択ピンの現在状態</summary>
    private OfficialPvMenuManager.OfficialPvState pvState = OfficialPvMenuManager.OfficialPvState.Qualifying;

    //-----------------------------------

    private readonly float LIMIT_TIME = 180f; // 3分(入場時間残り)
    /// <summary>
    /// Room id written by the observe callbacks and by the reservation callback; the OK button in
    /// Complete enters this room, and MatchingInterruptionExec cancels it.
    /// </summary>
    private long waitRoomUID;

    /// <summary> フォーカス </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary> マッチング状態 </summary>
    private MatchingState matchingState;

    /// <summary> 結果 </summary>
    private Action<GameConstants.WindowResult> result;

    #endregion

    #region Function

    /// <summary>
    /// Holds no setup; fields are filled by Init, which only Create calls, so a window made any
    /// other way has no callback or rule data.
    /// </summary>
    public OfficialPvMatchingWindow()
    {
    }

    /// <summary>
    /// ウィンドウ作成
    /// </summary>
    /// <param name="res">結果</param>
    public static OfficialPvMatchingWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule,int _team_no, OfficialPvMenuManager.OfficialPvState state)
    {
        // The instantiated prefab must carry this component, since GetComponent returns null
        // otherwise and the Init call below would fail.
        OfficialPvMatchingWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OfficialPvMatchingWindow")
            .GetComponent<OfficialPvMatchingWindow>();
        window.Init(res, ele, rule, _team_no, state);

        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="res">結果</param>
    private void Init(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, int _team_no, OfficialPvMenuManager.OfficialPvState state)
    {
        result = res;
        PvInSessionEle = ele;
        PvInSessionRule = rule;
        TeamNo = _team_no;
        pvState = state;

        //ステートを待機状態
        baseText = StringTable.GetStringTable(StringTable.TableData.Matching);
        // The rule must be non-null here because its description is read at once.
        RuleDetailLabel.text = PvInSessionRule.description;
        SetStateWindow(MatchingState.Check);
        SetFocus();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // The dots animate only while matching. timer and dotCount are never reset, so a later
        // matching run continues from the previous count.
        if (matchingState != MatchingState.Matching)
        {
            return;
        }

        timer += Time.deltaTime;

        // After more than 0.7 s the timer goes back to zero, so any time past the interval is
        // dropped. dotCount runs 1, 2, 3 and then wraps to 0, which shows the base text with no
        // dots.
        if (timer > DOT_INTERVAL)
        {
            timer = 0f;
            dotCount++;
            if (dotCount >= DOT_MAX)
            {
                dotCount = 0;
            }

            // The label is rebuilt from baseText each time rather than appended to, so dots never
            // pile up past three.
            MatchingLabel.text = baseText;
            for (int i = 0; i < dotCount; i++)
            {
                MatchingLabel.text = MatchingLabel.text + DOT_CHAR;
            }
        }
    }

    /// <summary>
    /// ウィンドウの状態設定
    /// </summary>
    /// <param name="state">マッチング状態</param>
    private void SetStateWindow(MatchingState state)
    {
        matchingState = state;

        // Each case sets all three buttons and all four display parts, so nothing shown carries
        // over between states. A label a case doesn't write keeps its earlier text.
        switch (matchingState)
        {
            case MatchingState.Check:
                {
                    MatchingButtonObj.SetActive(true);
                    CancelButtonObj.SetActive(true);
                    OkButtonObj.SetActive(false);

                    MatchingLabel.enabled = false;
                    MatchingTextLabel.enabled = true;
                    MatchingSprite.enabled = false;
                    MatchingTweenRota.enabled = false;

                    TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MultiplayMatchingTitle);
                    MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StartMatching);
                    CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GlobalCancel);
                    MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ReadyMatching);
                }
                break;

            case MatchingState.Matching:
                {
                    MatchingButtonObj.SetActive(false);
                    CancelButtonObj.SetActive(false);
                    // While matching, the OK button is relabelled as a cancel, and pressing it
                    // sets InterruptionFlag to stop the polling.
                    OkButtonObj.SetActive(true);

                    MatchingLabel.enabled = true;
                    MatchingTextLabel.enabled = false;
                    MatchingSprite.enabled = true;
                    MatchingTweenRota.enabled = true;

                    TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Matching);
                    OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CancelMatching);
                    MatchingLabel.text = StringTable.GetStringTable(StringTable.TableData.Matching);
                }
                break;

            case MatchingState.Complete:
                {
                    MatchingButtonObj.SetActive(false);
                    CancelButtonObj.SetActive(false);
                    OkButtonObj.SetActive(true);

                    MatchingLabel.enabled = false;
                    MatchingTextLabel.enabled = true;
                    MatchingSprite.enabled = false;
                    MatchingTweenRota.enabled = false;

                    TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MatchingComplete);
                    OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GlobalOk);
                    MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MatchMessageComplete);
                }
                break;

            case MatchingState.Retry:
                {
                    MatchingButtonObj.SetActive(true);
                    CancelButtonObj.SetActive(true);
                    OkButtonObj.SetActive(false);

                    MatchingLabel.enabled = false;
                    MatchingTextLabel.enabled = true;
                    MatchingSprite.enabled = false;
                    MatchingTweenRota.enabled = false;

                    TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MatchingTimeOut);
                    MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RetryMatching);
                    CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GlobalCancel);
                    MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ReMatchingMessage);
                }
                break;

            case MatchingState.Create:
                {
                    MatchingButtonObj.SetActive(false);
                    CancelButtonObj.SetActive(false);
                    OkButtonObj.SetActive(true);

                    MatchingLabel.enabled = false;
                    MatchingTextLabel.enabled = true;
                    MatchingSprite.enabled = false;
                    MatchingTweenRota.enabled = false;

                    TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RoomCreateTitle);
                    OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GlobalOk);
                    MatchingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PvRoomMessage);
                }
                break;
        }
    }

    /// <summary>
    /// マッチング実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator MatchingExec()
    {
        // The connect dialog opened here is closed on each path at a different point: at once when
        // a room comes back from the first list call, inside the reservation callback, or after
        // room creation.
        CommonUtilBase.CreateConnectDialog();

        //ステートをマッチング状態
        SetStateWindow(MatchingState.Matching);

        long uid = 0;
        PvpRoomInfo[] rooms = new PvpRoomInfo[0];
        // Clearing the room here makes the HasValue test below reflect only this run's search.
        RoomInfo = null;

        // 参加済みルームの検索
        yield return CommonApi.OfficialPvpListRoomStart((long _uid, PvpRoomInfo[] _rooms) => { uid = _uid; rooms = _rooms; }, 3, PvInSessionEle.tournament_no);

        // When the first list call returns any room, the first one is watched rather than a new
        // room being searched for.
        if (rooms.Length > 0)
        {
            // The dialog closes before watching so the dots and spinner stay visible during
            // polling.
            CommonUtilBase.DeleteConnectDialog();

            RoomInfo = rooms[0];
            bool mach = false;

            // The known room id is passed so the task skips its own list lookup. Six checks with 5
            // s waits cover about 30 s plus request time. The callback clears InterruptionFlag so
            // an earlier OK press cannot cut short the next attempt.
            yield return MatchingOvservExec((bool dst, long room_uid) => { InterruptionFlag = false; mach = dst; waitRoomUID = room_uid; }, TeamNo, 6, 5f, RoomInfo.Value.room_uid);

            // On a match, this window hides and the participation menu takes over; that menu's OK
            // or Cancel is passed on to this window's caller before this window is destroyed.
            if (mach)
            {
                gameObject.SetActive(false);
                OfficialPvParticipationMenuWindow.Create((GameConstants.WindowResult res) =>
                {
                    if (res == GameConstants.WindowResult.OK)
                    {
                        result(GameConstants.WindowResult.OK);
                        Destroy(gameObject);
                    }
                    else
                    {
                        result(GameConstants.WindowResult.Cancel);
                        Destroy(gameObject);
                    }
                }, PvInSessionEle, PvInSessionRule, RoomInfo.Value, false);
            }
            else
            {
                // No match, or an interrupted wait, cancels the watched room and moves to the
                // retry state.
                yield return MatchingInterruptionExec(waitRoomUID);
            }
        }
        else
        {
            // ルーム一覧API
            yield return CommonApi.OfficialPvpListRoomStart((long _uid, PvpRoomInfo[] _rooms) => { rooms = _rooms; }, 0, PvInSessionEle.tournament_no);

            // Takes the first room that has the same tournament number, passes the team count test
            // and has at least LIMIT_TIME seconds left.
            for (int i = 0; i < rooms.Length; i++)
            {
                if (rooms[i].mission_no != PvInSessionEle.tournament_no)
                {
                    continue;
                }

                // Team count test, for example: with join_team_max 2, a room with team_amount 2
                // passes because 2 > 1, while team_amount 3 fails because 2 > 2 is false.
                if (PvInSessionRule.join_team_max > rooms[i].team_amount - 1)
                {
                    // A room with 179 seconds left is skipped, while one with 180 is kept.
                    if (rooms[i].rest_time_sec < LIMIT_TIME)
                    {
                        continue;
                    }

                    RoomInfo = rooms[i];
                    break;
                }
            }

            if (RoomInfo.HasValue)
            {
                // ルーム予約
                yield return CommonApi.PvpReserveStart((ServerApiResult res) =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    // The room id is stored before the result is checked, so a failed reservation
                    // still leaves waitRoomUID pointing at that room.
                    waitRoomUID = RoomInfo.Value.room_uid;

                    if (res == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        SetStateWindow(MatchingState.Complete);
                    }
                    else
                    {
                        SetStateWindow(MatchingState.Retry);
                    }
                }, RoomInfo.Value.room_uid);
            }
            else
            {
                //入室可能ルームが無かった場合ルームを作る
                ServerApiResult makeResult;
                FieldVsRule vsRule;

                // Pvp and Gvg tournaments use the plain official rules and every other type uses
                // the free variants. Within each group, the Qualifying state picks qualifying and
                // any other state picks final.
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp
                    || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg)
                {
                    vsRule = (pvState == OfficialPvMenuManager.OfficialPvState.Qualifying) ? FieldVsRule.OfficialPvQualifying : FieldVsRule.OfficialPvFinal;
                }
                else
                {
                    vsRule = (pvState == OfficialPvMenuManager.OfficialPvState.Qualifying) ? FieldVsRule.OfficialPvFreeQualifying : FieldVsRule.OfficialPvFreeFinal;
                }

                // Starting from FAIL means that if the callback never sets a result, the run ends
                // in the retry state.
                makeResult = ServerApiResult.GAMEAPIRESULT_FAIL;

                // The capacity passed is the team limit times the per-team size, for example 2
                // teams × 4 = 8.
                yield return CommonApi.OfficialPvpMakeRoomStart((ServerApiResult res) => { makeResult = res; },
                    PvInSessionRule.mapNo,
                    PvInSessionRule.join_team_max * PvInSessionRule.team_max_num,
                    PvInSessionRule.game_time,
                    60,
                    string.Empty,
                    string.Empty,
                    vsRule,
                    0,
                    PvInSessionEle.tournament_no,
                    1,
                    ReincarnationUtilBase.GetMaxLevelFromReinCountMax());

                CommonUtilBase.DeleteConnectDialog();

                if (makeResult == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    bool mach = false;

                    // No room id is given, so the task looks up the id from the room list itself
                    // before polling.
                    yield return MatchingOvservExec((bool dst, long room_uid) => { InterruptionFlag = false; mach = dst; waitRoomUID = room_uid; }, TeamNo, 6, 5f);

                    if (mach)
                    {
                        // Even a room this client created ends in Complete, so OK enters it
                        // through waitRoomUID.
                        SetStateWindow(MatchingState.Complete);
                    }
                    else
                    {
                        yield return MatchingInterruptionExec(waitRoomUID);
                    }
                }
                else
                {
                    SetStateWindow(MatchingState.Retry);
                }
            }
        }
    }

    /// <summary>
    /// マッチング開始監視
    /// </summary>
    /// <param name="team_no">ギルド加入No</param>
    /// <param name="roop_count">繰り返し</param>
    /// <param name="waitTime">待機時間</param>
    /// <returns></returns>
    private Coroutine MatchingOvservExec(Action<bool, long> dst, int team_no, int roop_count, float waitTime)
    {
        // Passing 0 makes MatchingOvservTask fetch the room id from the room list.
        return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, 0));
    }

    /// <summary>
    /// マッチング開始監視
    /// </summary>
    /// <param name="team_no">ギルド加入No</param>
    /// <param name="roop_count">繰り返し</param>
    /// <param name="waitTime">待機時間</param>
    /// <returns></returns>
    private Coroutine MatchingOvservExec(Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
    {
        return StartCoroutine(MatchingOvservTask(dst, team_no, roop_count, waitTime, in_room_id));
    }

    /// <summary>
    /// マッチング開始判定追加処理
    /// </summary>
    /// <param name="team_no"></param>
    /// <param name="roop_count"></param>
    /// <param name="waitTime"></param>
    /// <param name="in_room_id"></param>
    /// <returns></returns>
    private IEnumerator MatchingOvservTask(Action<bool, long> dst, int team_no, int roop_count, float waitTime, long in_room_id)
    {
        // Any id of zero or below counts as no room.
        long uid = in_room_id;
        PvpRoomDetailInfo? detail = null;

        int roopCount = 0;

        if (0 >= uid)
        {
            // ルーム一覧API
            yield return CommonApi.OfficialPvpListRoomStart((long _uid, PvpRoomInfo[] _rooms) => { uid = _uid; }, 0, PvInSessionEle.tournament_no);
        }

        // If no id is found, the callback gets false along with that id, and the caller goes on to
        // cancel it.
        if (0 >= uid)
        {
            dst.Invoke(false, uid);
            yield break;
        }

        // ルーム監視
        while (matchingState == MatchingState.Matching && roopCount < roop_count)
        {
            if (InterruptionFlag)
            {
                break;
            }

            PvpRoomDetailInfo? foundRoomDetail = null;

            yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? roomdetail) => { foundRoomDetail = roomdetail; }, uid);

            // A missing room detail ends the task at once with false.
            if (!foundRoomDetail.HasValue)
            {
                dst.Invoke(false, uid);
                yield break;
            }

            // A match is any team whose guild differs from team_no and whose type is not PLAYER;
            // teams failing either test are skipped.
            for (int i = 0; i < foundRoomDetail.Value.teamInfoS.Length; i++)
            {
                if (team_no == foundRoomDetail.Value.teamInfoS[i].guild_no)
                {
                    continue;
                }

                if (foundRoomDetail.Value.teamInfoS[i].team_type == GameConstants.TeamType.PLAYER)
                {
                    continue;
                }

                dst.Invoke(true, uid);
                yield break;
            }

            // The wait is timed with the system clock, not Unity's scaled time, and it yields each
            // frame so an interruption is noticed within one frame.
            DateTime time = System.DateTime.Now;

            while (DateTime.Now - time < TimeSpan.FromSeconds(waitTime))
            {
                if (InterruptionFlag)
                {
                    // This only leaves the wait; the counter still rises and the outer loop then
                    // breaks on the same flag.
                    break;
                }

                yield return null;
            }

            roopCount++;
        }

        // One more check runs after the loop ends for any reason, so a team that arrives during an
        // interruption still counts as a match.
        yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? roomdetail) => { detail = roomdetail; }, uid);

        if (detail.HasValue)
        {
            for (int i = 0; i < detail.Value.teamInfoS.Length; i++)
            {
                if (team_no != detail.Value.teamInfoS[i].guild_no && detail.Value.teamInfoS[i].team_type != GameConstants.TeamType.PLAYER)
                {
                    dst.Invoke(true, uid);
                    yield break;
                }
            }
        }

        dst.Invoke(false, uid);
    }

    /// <summary>
    /// マッチング割り込み処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator MatchingInterruptionExec(long uid)
    {
        CommonUtilBase.CreateConnectDialog();

        // The cancel result is ignored; the window moves to retry either way.
        yield return CommonApi.PvpCancelStart((ServerApiResult res) => { }, uid);

        // The dialog stays up for 1.5 s of scaled time before the retry state shows.
        yield return new WaitForSeconds(1.5f);

        CommonUtilBase.DeleteConnectDialog();

        SetStateWindow(MatchingState.Retry);
    }

    /// <summary>
    /// 子コンポーネントクリック時コールバック
    /// </summary>
    /// <param name="component">クリックされたコンポーネント</param>
    public override void OnChildClick(GameObject component)
    {
        // Each click starts its own coroutine so long work such as matching doesn't block the
        // click handler.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// クリック時タスク
    /// </summary>
    /// <returns>実行中タスク</returns>
    /// <param name="component">クリックされたコンポーネント</param>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch goes by GameObject name, so the button objects must be named exactly
        // MatchingButton, CancelButton and OkButton.
        switch (component.name)
        {
            //マッチング実施
            case "MatchingButton":
                {
                    yield return MatchingExec();
                    break;
                }
            //キャンセル
            case "CancelButton":
                {
                    result(GameConstants.WindowResult.Cancel);
                    Destroy(this.gameObject);
                    break;
                }
            //決定
            case "OkButton":
                {
                    //マッチング決定後の処理状態に応じて決定
                    switch (matchingState)
                    {
                        //マッチング処理
                        case MatchingState.Matching:
                            {
                                // Only sets the flag; the running poll ends and its caller does
                                // the cancel and the move to retry.
                                InterruptionFlag = true;
                                break;
                            }

                        //マッチング完了
                        case MatchingState.Complete:
                            {
                                //ルーム入室
                                CommonApi.PvpEnterMap(waitRoomUID);
                                break;
                            }

                        //マッチング部屋作成済み
                        case MatchingState.Create:
                            {
                                // In this state the room id comes from a fresh list call instead
                                // of waitRoomUID.
                                long uid = 0;
                                yield return CommonApi.OfficialPvpListRoomStart((long _uid, PvpRoomInfo[] _rooms) => { uid = _uid; }, 0, PvInSessionEle.tournament_no);

                                //ルーム入室
                                CommonApi.PvpEnterMap(uid);
                                break;
                            }
                    }
                    break;
                }
        }

        yield return null;
    }

    /// <summary>
    /// 戻るキー
    /// </summary>
    public override void OnBackKey()
    {
        // Back is ignored while an overlay panel exists; otherwise the window closes as a cancel
        // whatever the matching state.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        result(GameConstants.WindowResult.Cancel);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスの設定
    /// </summary>
    private void SetFocus()
    {
        // The focus list is built once, and hidden buttons stay in it as states change.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus((GetFocusObjList().ToArray()), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカスオブジェクトリストの作成
    /// </summary>
    /// <returns>フォーカスオブジェクトリスト</returns>
    public List<GameObject> GetFocusObjList()
    {
        // Focus order is matching, cancel, then OK.
        List<GameObject> ret = new List<GameObject>();

        ret.Add(MatchingButtonObj);
        ret.Add(CancelButtonObj);
        ret.Add(OkButtonObj);

        return ret;
    }

    #endregion
}
