/*
 * Drives the status screen. Create instantiates the prefab, and Awake registers the instance in
 * Inst, loads the screen strings and starts Initialize. Initialize builds the main and status-up
 * windows and reloads the bag list and the taking pet from the server, each behind a connect
 * dialog. Depending on the tutorial flag, it then either shows the main window or closes
 * everything. The switch methods move between the main, status-up and simulation views; each hides
 * m_NowWindow first and then records the window it shows. CloseAll destroys the manager and both
 * windows and shows the main UI again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> ステータス画面のマネージャ処理 </summary>
public class StatusWindowManager : MonoBehaviour
{
    #region プロパティ
    /// <summary>  シミュレーションウィンドウを開ける状態か </summary>
    protected virtual bool isNoWindowMode { get; set; }

    /// <summary> 全部の初期化が終わったか </summary>
    private bool _isInitialize = false;
    /// <summary>
    /// Turns true only after GetPetInfo has finished inside Initialize, so callers can poll it to
    /// know the pet data is ready.
    /// </summary>
    public bool isInitialize { get { return _isInitialize; } }

    /// <summary> WVW中か </summary>
    private bool m_IsWvW = false;
    /// <summary>
    /// Assigned only by SetWvW; nothing in this class resets it to false.
    /// </summary>
    public bool IsWvW { get { return m_IsWvW; } }

    /// <summary> インスタンス </summary>
    public static StatusWindowManager Inst { get; set; }

    /// <summary> ペットが投入されているか </summary>
    public bool IsTakePet { get { return m_TakingPetData.HasValue; } }

    /// <summary> TakePetData: getter </summary>
    public PetData? TakingPetData { get { return this.m_TakingPetData; } }

    /// <summary> takingペットのstatus_effectを返す </summary>
    /// <remarks>Hasパターンが面倒なため</remarks>
    public PetGetStatusEffectResponse.Info TakingPetEffect { get { return this.m_TakingPetEffect.Value; } }

    /// <summary>
    /// 持ち物リスト
    /// </summary>
    public List<InventoryListResponsePacket.Bag> ItemList
    {
        set { this.m_BagItemList = value; }
        get { return this.m_BagItemList; }
    }

    /// <summary>
    /// Initialize sets STATUS_UP when a window is shown, ChangeStatusUp moves REFLECTION back to
    /// CONFIRMATION, and CloseAll compares the state against CLOSE.
    /// </summary>
    public TUTORIAL_STATE tutorialState { get; set; } = TUTORIAL_STATE.NONE;
    #endregion

    /// <summary> 画面文字列 </summary>
    public enum TEXT_KEY
    {
        /// <summary>
        /// Each member's integer value is a key in m_TextDict. LoadText adds one entry per member,
        /// so a new member also needs its own assignment there, or it keeps the placeholder text.
        /// </summary>
        STATUS_PT,                          // ステPt
        STATUS_UP,                          // ステUP
        CLOSE,                              // 閉じる
        INSPECTION,                         // インスペクション
        STATUS_TITLE,                       // ステータス
        CANCEL,                             // キャンセル
        SIM_OK,                             // このステータスに決定
        SIM_TITLE,                          // ステPtシミュレーター
        ST_UP_MSG,                          // ステータスアップの確認メッセージ
        ST_UP_CHECK,                        // ステータスアップの確認
        RESULT_SUCCESS_TITLE,               // ステータスアップ成功!
        RESULT_SUCCESS_MSG,                 // ステータスアップが完了しました
        RESULT_FAIL_TITLE,                  // ステータスアップに失敗しました
        RESULT_FAIL_MSG,                    // ステPtが足りないため、ステータスアップに失敗しました
        OK,                                 // OK
        INSP_OPEN,                          // 開く
        INSP_CLOSE,                         // 閉じる
        INSP_RANK,
        INSP_RATE,
    }

    /// <summary>チュートリアル状態</summary>
    public enum TUTORIAL_STATE
    {
        /// <summary>
        /// Declaration order matters: CloseAll uses a less-than test against CLOSE, so NONE through
        /// REFLECTION trigger its tutorial call.
        /// </summary>
        NONE = 0,           // 無し
        STATUS_UP,          // ステ上げ
        CONFIRMATION,       // 確認
        REFLECTION,         // 反映
        CLOSE,              // 閉じる
        DONE,               // チュートリアル完了
    }

    /// <summary> ステータス文字列ディクショナリー </summary>
    public CompactDictionary<int, string> m_TextDict;

    /// <summary> 文字列の読み込み </summary>
    private void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();

        // One placeholder entry is added per TEXT_KEY member (19 members give keys 0 to 18), so
        // the indexer assignments below replace existing entries.
        for (int i = 0; i < Enum.GetNames(typeof(TEXT_KEY)).Length; ++i)
        {
            string name = "TEXT_KEY";
            m_TextDict.Add(i, name);
        }
        // All 19 keys get their display text here. Some table names differ from the key names:
        // STATUS_TITLE reads STATUS_MAIN, and SIM_TITLE reads STATUS_SIMURATE.
        m_TextDict[(int)TEXT_KEY.STATUS_PT] = StringTable.GetStringTable(StringTable.TableData.STATUS_PT);
        m_TextDict[(int)TEXT_KEY.STATUS_UP] = StringTable.GetStringTable(StringTable.TableData.STATUS_UP);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        m_TextDict[(int)TEXT_KEY.INSPECTION] = StringTable.GetStringTable(StringTable.TableData.INSPECTION);
        m_TextDict[(int)TEXT_KEY.STATUS_TITLE] = StringTable.GetStringTable(StringTable.TableData.STATUS_MAIN);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_TextDict[(int)TEXT_KEY.SIM_OK] = StringTable.GetStringTable(StringTable.TableData.STATUS_OK);
        m_TextDict[(int)TEXT_KEY.SIM_TITLE] = StringTable.GetStringTable(StringTable.TableData.STATUS_SIMURATE);
        m_TextDict[(int)TEXT_KEY.ST_UP_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_UP_CHECK_MSG);
        m_TextDict[(int)TEXT_KEY.ST_UP_CHECK] = StringTable.GetStringTable(StringTable.TableData.ST_UP_CHECK);
        m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.RESULT_ST_SUCCESS_TITLE);
        m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.RESULT_ST_SUCCESS_TEXT);
        m_TextDict[(int)TEXT_KEY.RESULT_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.RESULT_ST_FAILED_TITLE);
        m_TextDict[(int)TEXT_KEY.RESULT_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.RESULT_ST_FAILED_TEXT);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
        m_TextDict[(int)TEXT_KEY.INSP_OPEN] = StringTable.GetStringTable(StringTable.TableData.INSPECTION_OPEN);
        m_TextDict[(int)TEXT_KEY.INSP_CLOSE] = StringTable.GetStringTable(StringTable.TableData.INSPECTION_CLOSE);
        m_TextDict[(int)TEXT_KEY.INSP_RANK] = StringTable.GetStringTable(StringTable.TableData.INSPECTION_ST_RANK);
        m_TextDict[(int)TEXT_KEY.INSP_RATE] = StringTable.GetStringTable(StringTable.TableData.INSPECTION_ST_RATE);
    }

    /// <summary> プレハブから呼ばれる生成処理 </summary>
    public static StatusWindowManager Create(bool noWindowMode = false)
    {
        StatusWindowManager manager = null;
        // For an active prefab, Unity runs the component's Awake during Instantiate, so Awake has
        // already started Initialize before isNoWindowMode is assigned below.
        var go = Instantiate((GameObject)Resources.Load("UITaskForceMark/StatusWindowManager"));
        manager = go.GetComponent<StatusWindowManager>();
        // Initialize first reads isNoWindowMode only after yielding on BagUpdateTask, so it sees
        // this assignment.
        manager.isNoWindowMode = noWindowMode;

        return manager;
    }

    #region 初期化処理
    /// <summary> 初期化処理 </summary>
    private void Awake()
    {
        // インスタンス
        Inst = this;
        // The strings, both lists and the coroutine are set up here, so m_TextDict and ItemList
        // exist as soon as Instantiate returns.
        LoadText();
        m_MyPetList = new List<PetData>();
        m_BagItemList = new List<InventoryListResponsePacket.Bag>();

        StartCoroutine(Initialize());
    }

    /// <summary> 初期化オーケストレーション </summary>
    IEnumerator Initialize()
    {
        // UI生成
        CreateWindow();

        // バックパックを更新
        yield return BagUpdateTask();

        // Outside no-window mode, the tutorial starts at its status-up step.
        if (isNoWindowMode == false)
        {
            tutorialState = TUTORIAL_STATE.STATUS_UP;
        }

        // Kept false across GetPetInfo, so isInitialize reports true only once the pet data is in.
        _isInitialize = false;
        // サーバから投入中のペット情報取得
        yield return GetPetInfo();

        _isInitialize = true;

        // チュートリアルの状態に応じて表示を切り替え (no tutorial manager outside the tutorial's fields)
        if (!TutorialFlowManager.instance || TutorialFlowManager.instance.IsViewStatusUp == false)
        {
            // m_NowWindow is still the main window here, so ChangeMain hides it, shows it again
            // and starts its Init.
            ChangeMain();
        }
        else
        {
            // 閉じる
            CloseAll();
        }

        // Hides the main UI only when the window is shown, not after CloseAll, which has set it
        // visible again.
        if (isNoWindowMode == false && (!TutorialFlowManager.instance || TutorialFlowManager.instance.IsViewStatusUp == false))
        {
            UIManager.MainUIVisible = false;
            // no tutorial manager outside the tutorial's fields
            if (TutorialFlowManager.instance)
            {
                TutorialFlowManager.instance.Call(TutorialFlowManager.TUTORIAL_REPRODUCED.TEAM_MARK);
            }
        }

    }

    /// <summary>サーバから投入中のペット情報取得</summary>
    public IEnumerator GetPetInfo()
    {
        // 投入ペットリストのクリア
        this.m_TakingPetEffect = null;
        // Reading TakingPetEffect while this field is null throws InvalidOperationException from
        // Nullable.Value.
        this.m_MyPetList.Clear();
        // IsTakePet reports false from here until a matching pet is found below.
        this.m_TakingPetData = null;

        // 通信ロックのためのコネクトダイアログを作る
        CommonUtilBase.CreateConnectDialog();

        // The callback appends the received array to m_MyPetList, which was emptied above.
        yield return CommonApi.PetListingStart( (ary) => {
            // リストに追加する
            m_MyPetList.AddRange(ary);
        });

        CommonUtilBase.DeleteConnectDialog();

        // ペットリストを取得が終わったら、有効なペットのみを選びだす
        using (var enumerator = m_MyPetList.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                PetData pData = enumerator.Current;
                // 投入中のペット以外は対象外
                if (pData.taking_mode != 1)
                {
                    continue;
                }
                // 投入されているペットであれば、データを取得する
                if (pData.taking_character_no == PlayerController.inst.playerStatus.charaNo)
                {
                    // Only a pet assigned to the current player's character is kept. If several
                    // match, the last one in list order wins, because each match overwrites
                    // m_TakingPetData.
                    this.m_TakingPetData = pData;
                }
            }
        }
    }

    /// <summary> 画面生成 </summary>
    void CreateWindow()
    {
        // メイン画面を生成
        m_statusMainWindowObj = CommonApiBase.CreateUi("UITaskForceMark", "UI_Status_Main");
        m_statusMainCom = m_statusMainWindowObj.GetComponent<StatusMainWindow>();
        // The main window starts as the current window, which is what ChangeMain hides first
        // during Initialize.
        m_NowWindow = m_statusMainWindowObj;

        // ステアップ用のウィンドウを生成
        m_StatusUpObj = CommonApiBase.CreateUi("UITaskForceMark", "UI_Status_Up");
        m_StatusUpCom = m_StatusUpObj.GetComponent<StatusUpWindow>();
        // The status-up window is created hidden together with its children; ChangeStatusUp turns
        // them on again.
        CommonUtilBase.SetActiveRecursively(m_StatusUpObj, false);

        m_statusMainCom.SetManager(this);
        m_StatusUpCom.SetMane(this);
    }
    #endregion

    #region その他UI
    public void CloseAll()
    {
        // The inspection-notify call is started and not waited on before teardown.
        CommonApi.ActionInspectionNotifyStart();

        // Unity's Destroy takes effect at the end of the frame, so the rest of this method still
        // runs.
        Destroy(this.gameObject);
        // Unity's null check also covers a window that is already destroyed.
        if (m_statusMainWindowObj != null)
        {
            Destroy(m_statusMainWindowObj);
        }
        if (m_StatusUpObj != null)
        {
            Destroy(m_StatusUpObj);
        }

        // The main UI is shown on every call, which is why Initialize checks the tutorial flag
        // again before hiding it.
        UIManager.MainUIVisible = true;

        // Only states before CLOSE (NONE, STATUS_UP, CONFIRMATION, REFLECTION) call the tutorial
        // manager back with VOICE_AND_E_MAIL.
        if (TutorialFlowManager.instance == true &&
            tutorialState < TUTORIAL_STATE.CLOSE )
        {
            TutorialFlowManager.instance.Call(null, (int)TutorialFlowManager.TUTORIAL_REPRODUCED.VOICE_AND_E_MAIL);
        }
    }

    public void ChangeStatusUp(bool isBack)
    {
        // Going forward copies the main window's current status and status points into the
        // status-up window. Coming back keeps what the status-up window already holds, and steps
        // the tutorial from REFLECTION back to CONFIRMATION.
        if (isBack == false)
        {
            m_StatusUpCom.SetStatus(m_statusMainCom.m_Status);
            m_StatusUpCom.SetStatusPt(m_statusMainCom.m_StatusPt);
        }
        else if (tutorialState == TUTORIAL_STATE.REFLECTION)
        {
            // チュートリアル進行状態を更新
            tutorialState = TUTORIAL_STATE.CONFIRMATION;
        }
        m_NowWindow.SetActive(false);
        // CreateWindow hid its parts with it (bars, OK): they show with it again, before its OnEnable
        // hides the OK and the description.
        CommonUtilBase.SetChildActiveRecursively(m_StatusUpObj, true);
        m_StatusUpObj.SetActive(true);
        m_NowWindow = m_StatusUpObj;
    }

    public void ChangeMain()
    {
        m_NowWindow.SetActive(false);
        m_statusMainWindowObj.SetActive(true);

        // StartCoroutine runs Init up to its first yield at once. After that, the points are set
        // from the status-up window's currentStatusPt, which starts at 0.
        StartCoroutine(m_statusMainCom.Init(false));
        m_statusMainCom.SetStatusPt(m_StatusUpCom.currentStatusPt);

        m_NowWindow = m_statusMainWindowObj;
    }

    public void ChangeSimulate(StatusMainWindow.StatusValue in_Status, StatusMainWindow.StatusValue in_Diff, short m_NowStatusPt)
    {
        m_NowWindow.SetActive(false);

        m_statusMainWindowObj.SetActive(true);
        // Init(true) runs to its first yield before m_diffStatus and m_diffStatusPt are assigned
        // below, so only Init code after that yield sees the new differences.
        StartCoroutine(m_statusMainCom.Init(true));
        m_statusMainCom.m_diffStatus = in_Diff;
        // The simulated point value arrives in the parameter named m_NowStatusPt and is stored as
        // the main window's m_diffStatusPt.
        m_statusMainCom.m_diffStatusPt = m_NowStatusPt;

        m_NowWindow = m_statusMainWindowObj;
    }

    #endregion

    /// <summary> アイテムのリストを作成 </summary>
    public IEnumerator BagUpdateTask()
    {
        // 初期化
        this.m_BagItemList.Clear();

        // As in GetPetInfo, a connect dialog is shown for the length of the request.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.ListupBagStart((bagArray, length)=> {
            // Appends bagArray as a whole to the list cleared above; ItemList returns this same
            // list instance.
            this.m_BagItemList.AddRange(bagArray);
        });
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary> WvW中か設定 </summary>
    public void SetWvW()
    {
        // Once set, IsWvW stays true for the lifetime of this manager.
        m_IsWvW = true;
    }

    #region 変数
    /// <summary> ステータスメインウインドウのオブジェクト </summary>
    private GameObject m_statusMainWindowObj;

    /// <summary> ステータスメインウインドウのコンポーネント </summary>
    private StatusMainWindow m_statusMainCom;

    /// <summary> ステータスアップのウインドウ </summary>
    private GameObject m_StatusUpObj;

    /// <summary> ステータスアップのウインドウ </summary>
    private StatusUpWindow m_StatusUpCom;

    /// <summary> 今使っているウィンドウ </summary>
    private GameObject m_NowWindow;

    #region API取得情報

    /// <summary> TaskForceMarkの情報 </summary>
    public ChrStatResponsePacket m_StatusPacket;

    /// <summary> ペットリスト </summary>
    private List<PetData> m_MyPetList;

    /// <summary> takingペットのステータス </summary>
    /// <remarks>Hasパターンが面倒なため</remarks>
    private PetGetStatusEffectResponse.Info? m_TakingPetEffect;

    /// <summary> takingペットのデータ </summary>
    private PetData? m_TakingPetData;

    #endregion

    /// <summary> バックパック取っているアイテムすべてのリスト </summary>
    private List<InventoryListResponsePacket.Bag> m_BagItemList;
    #endregion
}
