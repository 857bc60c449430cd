/*
 * Runs the second-job change menu that an NPC opens. Start first loads job storage and character
 * status from the server. Then, by job rank, base level, storage entry and job EXP, it either
 * shows an NPC message and closes, offers to unlock the second job and closes, or runs Init. Init
 * loads learned skills, equipment and bag items, builds the selectable job list, may show a
 * one-time master notice and a bonus-skill window, then creates three windows. The Change methods
 * swap which window is active, and Close destroys them all and restores the main UI. The unlock
 * prompt runs through CommonUtilBase rather than this component, so it goes on after Start closes
 * this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class SecondJobChangeMenuManager : MonoBehaviour {
    /// <summary>
    /// Text IDs passed with the NPC number to npcTextData. TEXT_NONLV serves both the initial-rank
    /// case and the too-low-level case in Start.
    /// </summary>
    private const byte TEXT_NONLV = 1;
    private const byte TEXT_LOCKUI = 2;
    private const byte TEXT_NONJEXP = 3;
    private const byte TEXT_UNLOCKUI = 4;
    /// <summary>Prefab of one job bar of the menu.</summary>
    public const string m_SecondJobChangeBarName = "SecondJobChangeMenuBar";


    /// <summary>
    /// Set in Awake and cleared first thing in Close, so Inst returns null once the menu starts
    /// closing.
    /// </summary>
    static SecondJobChangeMenuManager inst;

    // 現在のウィンドウ
    GameObject m_NowWindow;

    // メインメニュー
    SecondJobChangeMenu m_MainMenu;

    // アンロックメニュー
    SecondJobChangeUnlockMenu m_UnlockMenu;

    // スキル一覧メニュー
    SecondJobChangeSkillListMenu m_SkillListMenu;

    // 習得中のスキルリスト
    List<int> m_LearningSkillList;

    // 表示するジョブ情報
    List<JobElement> m_DispJobInfo;

    // 自分の全バックアイテムのリスト
    List<InventoryListResponsePacket.Bag> m_MyItemList;

    // 全ジョブストレージ履歴
    List<JobStrageRespons.JobStrageInfo> m_JobStrageInfo;

    // 転生履歴情報
    ReincarnationHistoryInfo[] m_ReincarnationHistoryInfo;

    // 現在のJOB EXP
    int m_NowJobEXP;

    // 現在のjobNO
    int m_NowJobNo;

    // 現在のbaseJobNO
    int m_BaseJobNo;

    // 装備アイテムリスト
    EquipListResponsePacket m_EquipItem;

    // 現在のレベル
    int m_NowLevel;

    // 会話をしているNPC
    int m_NPCNo;
    /// <summary>
    /// The talking NPC's name, looked up by the NPCNo setter and shown as the speaker by
    /// PagedMassageExec.
    /// </summary>
    string npcName;

    // NPC番号
    public int NPCNo {
        // Must be set before Start shows its first message, because PagedMassageExec reads both
        // m_NPCNo and npcName.
        set {
            m_NPCNo = value;
            npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_NPCNo).name;
        }
    }

    // 現在のレベル
    public int NowLevel {
        get { return m_NowLevel; }
    }

    //--- 値取得メソッド ---

    // インスタンス
    public static SecondJobChangeMenuManager Inst {
        get { return inst; }
    }

    // 自分の所持アイテムリスト
    public List<InventoryListResponsePacket.Bag> ItemList {
        get { return m_MyItemList; }
    }

    // 表示ジョブリストの設定/取得
    public List<JobElement> DispJobInfoList {
        set { m_DispJobInfo = value; }
        get { return m_DispJobInfo; }
    }

    // 習得スキルリスト
    public List<int> LearningSkillList {
        get {
            return m_LearningSkillList;
        }
    }

    // ジョブ履歴情報
    public List<JobStrageRespons.JobStrageInfo> JobStrageList {
        get { return m_JobStrageInfo; }
    }

    // 現在のジョブ番号
    public int NowJobNo {
        get { return m_NowJobNo; }
    }

    // 現在のジョブEXP
    public int NowJobEXP
    {
        get { return m_NowJobEXP; }
    }

    // 初期化
    private void Awake() {
        // Hides the main UI and blocks game play while the menu exists; Close undoes both.
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;

        // インスタンスに結合
        inst = this;

        // ジョブストレージ情報
        m_JobStrageInfo = new List<JobStrageRespons.JobStrageInfo>();

        // 表示ジョブ情報リスト
        m_DispJobInfo = new List<JobElement>();

        // 自分の持っている全アイテムリスト
        m_MyItemList = new List<InventoryListResponsePacket.Bag>();

        // 習得中のスキルリスト
        m_LearningSkillList = new List<int>();
    }
    
    // 最初に呼ばれる
    private IEnumerator Start() {
        // 解放条件
        int needLv = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SECOND_JOBCHANGE_LEVEL).value[0]);
        // Both thresholds are the first value of a constant-table entry, parsed as integers;
        // int.Parse throws on a non-numeric entry.
        int needJEXP = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SECOND_JOBCHANGE_NEED_JEXP).value[0]);

        /*-- データを読み込むコルーチン --*/

        // ジョブストレージ情報を取得
        yield return GetJobStrageInfo();

        // キャラクターステータスを取得
        yield return GetCharStat();

        // 現在のジョブ情報を設定
        JobElement info = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_NowJobNo);

        // An unknown job number ends the menu without any message.
        if (info == null) {
            Close();
            yield break;
        }

        // 初期ジョブの場合
        if (info.jobRank == 0) {
            // メッセージ
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
            Close();
            yield break;
        }

        // セカンドジョブ以降ならメニューを開く
        if (info.jobRank != 1) {
            // Any rank other than 0 and 1 skips the unlock checks and goes straight to the menu.
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
            // Init runs on this component, so it keeps going after Start ends here and stops if
            // this object is destroyed.
            this.StartCoroutine(Init());
            yield break;
        }

        // 解放条件をクリアしていない場合
        if (needLv > m_NowLevel) {
            // メッセージ
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
            Close();
            yield break;
        }

        // For a rank-1 job with enough level, any storage entry for the current job counts as
        // unlocked; unlike isMaster, skill completion is not required.
        bool isMaster = false;
        // ジョブストレージに登録されているかを取得
        foreach (var inf in m_JobStrageInfo) {
            if (inf.job_no == info.id) {
                isMaster = true;
            }
        }

        // 登録済みならメニューを開く
        if (isMaster) {
            //　２次解放確認画面遷移
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
            this.StartCoroutine(Init());
            yield break;
        }

        //　ロックメッセージをだす
        yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_LOCKUI));

        // JOB EXPが足りない場合
        if (m_NowJobEXP < needJEXP) {
            // For example, with needJEXP 500 and job EXP 320 the player gets the not-enough-EXP
            // message and the menu closes.
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONJEXP));
            Close();
            yield break;
        }

        // ロックを解除しますか？
        CommonUtilBase.StartCoroutine(CheckSecondJobRelease(needJEXP));

        // Close
        Close();
    }
    
    // 初期化
    IEnumerator Init() {
        /*-- データを読み込むコルーチン --*/
        CommonUtilBase.CreateConnectDialog();

        // 習得中のスキルリストを取得
        yield return GetLerningSkillList();

        // 装備を読み込む
        yield return GetEquipInfo();

        // 自分のアイテムを読み込む
        yield return GetMyItem();

        // Removed before any window below opens, so the connect dialog covers only the three
        // loads.
        CommonUtilBase.DeleteConnectDialog();

        // 表示ジョブを作成
        CreateChangeJobList();

        // マスター登録メッセージ
        if (isMasterRegistMsg()) {
            // メッセージ開く
            OKWindowWithFrame msg = OKWindowWithFrame.Create(false);
            msg.SetModal();

            msg.SetMsg(
                    StringTable.GetStringTable(StringTable.TableData.id3177),
                    StringTable.GetStringTable(StringTable.TableData.id3178),
                    StringTable.GetStringTable(StringTable.TableData.id3179)
            );

            EffectManager.inst.StartJob3Effect();

            // 消されるまで待機
            while (msg) {
                // A destroyed Unity object compares false, so this loop ends once the player
                // closes the message.
                yield return null;
            }
        }

        // スキル習得確認
        yield return LearningBonusSkill();

        // ウィンドウを作成する
        CreateWindow();
    }

    //--- ウィンドウを作成するメソッド ---
    private void CreateWindow() {
        // All three windows sit at the local origin of the UI root.
        var naka = new Vector3(0.0f, 0.0f, 0.0f);

        // MainMenuを作成
        m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SecondJobChange/MenuWindow").GetComponent<SecondJobChangeMenu>();
        m_MainMenu.transform.localPosition = naka;
        m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;

        // UnlockMenuを作成
        m_UnlockMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SecondJobChange/MenuWindow_Unlock").GetComponent<SecondJobChangeUnlockMenu>();
        // The unlock and skill-list windows start hidden, so only the main window is active and
        // tracked in m_NowWindow.
        m_UnlockMenu.gameObject.SetActive(false);
        m_UnlockMenu.transform.localPosition = naka;

        // SkillListMenuを作成
        m_SkillListMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SecondJobChange/MenuWindow_SkillList").GetComponent<SecondJobChangeSkillListMenu>();
        m_SkillListMenu.gameObject.SetActive(false);
        m_SkillListMenu.transform.localPosition = naka;
    }

    //　ウィンドウを閉じる
    public void Close() {
        // Inst returns null from here on, even while the windows below are still being destroyed.
        inst = null;

        //メインメニューが残った場合消す
        if (m_MainMenu != null) {
            Destroy(m_MainMenu.gameObject);
        }

        //アンロックメニューが残った場合消す
        if (m_UnlockMenu != null) {
            Destroy(m_UnlockMenu.gameObject);
        }

        //スキル一覧メニューが残った場合消す
        if (m_SkillListMenu != null) {
            Destroy(m_SkillListMenu.gameObject);
        }

        // Restores the state Awake changed, on every exit path that reaches Close.
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;

        // 終了
        Destroy(gameObject);
    }

    // アンロックメニューに遷移させる
    public void ChangeUnlockMenu(JobElement info) {
        // CreateWindow must have run so m_NowWindow is set. The current window is hidden, the
        // target shown and initialised with the job, then recorded as current.
        m_NowWindow.SetActive(false);
        m_UnlockMenu.gameObject.SetActive(true);
        m_UnlockMenu.Init(info);
        m_NowWindow = m_UnlockMenu.gameObject;
    }

    // スキル一覧メニューに遷移させる
    public void ChangeSkillListMenu(SecondJobChangeMenuBar bar) {
        // Same swap as ChangeUnlockMenu, with the chosen bar passed to the skill list.
        m_NowWindow.SetActive(false);
        m_SkillListMenu.gameObject.SetActive(true);
        m_SkillListMenu.Init(bar);
        m_NowWindow = m_SkillListMenu.gameObject;
    }

    // メインメニューに遷移させる
    public void ChangeMainMenu() {
        m_NowWindow.SetActive(false);
        m_MainMenu.gameObject.SetActive(true);
        // The main menu is initialised again each time it returns, so it reflects any change made
        // in the other windows.
        m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
    }

    //　バックのアイテムを取得
    public IEnumerator GetMyItem() {
        // Rebuilt from scratch on each call: unlocked items from the garage listing, then locked
        // bag items that CheckEquipItem does not report.
        m_MyItemList.Clear();

        // 自分の所持アイテム情報をリクエストを送る
        yield return CommonApi.ListupGarageStart((lockItems, length) => {
            foreach (var actItem in lockItems) {
                // ロックされていなかったら
                if (!actItem.locked) {
                    m_MyItemList.Add(actItem);
                }
            }
        });

        // ロックされているアイテムを表示に加える
        yield return CommonApi.GetInventoryItemListStart((item) => {
            // 装備していないアイテムだけ表示
            foreach (InventoryListResponsePacket.Bag actItem in item.inBag) {
                // CheckEquipItem reads m_EquipItem, so GetEquipInfo must finish before this, as
                // Init orders them.
                if (CheckEquipItem(actItem.itemUniqueNo))
                    continue;

                if (actItem.locked)
                    m_MyItemList.Add(actItem);
            }
        });
    }
    /// <summary>
    /// Returns true when the unique number appears in inEquipItemList; for example, UID 9001 in
    /// that list makes GetMyItem skip the bag item 9001.
    /// </summary>
    private bool CheckEquipItem(long itemUID) {
        long[] equipItem = m_EquipItem.inEquipItemList;
        for (int i = 0; i < equipItem.Length; i++) {
            long equipUID = equipItem[i];
            if (itemUID == equipUID) {
                // スキップ
                return true;
            }
        }

        long[] lockItem = m_EquipItem.inEquipItemList;
        for (int i = 0; i < lockItem.Length; i++) {
            long lockUID = lockItem[i];
            if (itemUID == lockUID) {
                // スキップ
                return true;
            }
        }

        return false;
    }

    //　装備を取得
    public IEnumerator GetEquipInfo() {
        // Stores the whole response; in this class only inEquipItemList is read afterwards, by
        // CheckEquipItem.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj => m_EquipItem = obj,new EquipListRequestPacket());
    }

    //　ジョブチェンジリストの作成
    public void CreateChangeJobList() {
        // Cleared first so repeated calls replace the list rather than append; the candidates are
        // the second jobs jobData returns for the current job number.
        m_DispJobInfo.Clear();
        m_DispJobInfo.AddRange(GlobalResources.GLOBAL_RESOURCES.jobData.GetSecondJobElements(m_NowJobNo));
    }
    
    //　習得済みスキルリストの取得
    IEnumerator GetLerningSkillList() {
        // Cleared before loading so the list holds only the latest server response.
        m_LearningSkillList.Clear();
        yield return CommonApi.LerningSkillLoadListStart((skills) => {
            foreach (int i in skills) {
                m_LearningSkillList.Add(i);
            }
        }, true);
    }

    //　ジョブストレージ情報を取得
    public IEnumerator GetJobStrageInfo() {
        // ジョブストレージのクリア
        m_JobStrageInfo.Clear();

        // リクエストを送る
        yield return CommonApi.GetJobStrageList((infos) => {
            foreach (var info in infos) {
                m_JobStrageInfo.Add(info);
            }
        });
    }

    //　キャラクターステータス
    public IEnumerator GetCharStat() {
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj => {
            // These three fields drive Start's checks: job number picks the rank, base level is
            // compared with needLv and job EXP with needJEXP.
            m_NowJobEXP = obj.inJobNowExp;
            m_NowJobNo = obj.inJobNo;
            m_NowLevel = obj.inBaseLv;
            return;
        }, new ChrStatRequestPacket());
    }

    // 転生履歴を取得
    public IEnumerator GetReincarnationHistory() {
        yield return CommonApi.ReincarnationHistoryStart((dst) => {
            // IsExistReincarnationHistory reads this array, so this coroutine must finish before
            // it is called.
            m_ReincarnationHistoryInfo = dst.infoS;
        });
    }

    //　転生履歴にデータが存在してるか
    public bool IsExistReincarnationHistory(int jobID) {
        // Linear search matching each entry's feature_no against the job ID.
        for (int i = 0; i < m_ReincarnationHistoryInfo.Length; i++) {
            if (m_ReincarnationHistoryInfo[i].feature_no == jobID) {
                return true;
            }
        }

        return false;
    }

    //　ジョブをマスターしているか
    public bool isMaster(int jobID) {
        // Mastery needs a storage entry for the job with is_skill_complete set.
        foreach (var info in m_JobStrageInfo) {
            if (jobID == info.job_no && info.is_skill_complete == true) {
                return true;
            }
        }

        return false;
    }

    // マスター登録メッセージを表示するかチェック
    private bool isMasterRegistMsg() {
        // Every check must pass: rank 2, present in the list from CreateChangeJobList (so that
        // must run first), mastered, no master skill item registered (0 means none), and not read
        // yet.
        JobElement elm = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_NowJobNo);

        // セカンドジョブでは無かったらリターン
        if (elm.jobRank != 2)
            return false;

        // 表示ジョブに含まれていなかったらリターン
        if (!m_DispJobInfo.Contains(elm))
            return false;

        // マスターしていないジョブならリターン
        if (!isMaster(elm.id))
            return false;

        // マスタースキルが登録済みならリターン
        JobStrageRespons.JobStrageInfo json = m_JobStrageInfo.Find(inf => inf.job_no == m_NowJobNo);
        if (json.master_skillitem_no != 0)
            return false;

        // 既読ならリターン
        if (IsMasterRegistMsgRead(elm.id))
            return false;

        // Marked read before the message is shown, so the notice appears at most once per player
        // and job on this device, even if the menu closes mid-message.
        MarkMasterRegistMsgAsRead(elm.id);

        return true;
    }

    private static string GetMasterRegistMsgReadKey(int jobId) {
        // Invariant culture keeps the numbers formatted the same in any locale; player 12 and job
        // 305 give MasterRegistMsgRead_12_305.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "MasterRegistMsgRead_{0}_{1}", NetManager.inst.mainPlayer.playerNo,
                jobId);
    }

    private static bool IsMasterRegistMsgRead(int jobId) {
        // The key's presence alone means read; its stored value is never checked.
        return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
    }

    private static void MarkMasterRegistMsgAsRead(int jobId) {
        PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
    }

    // ページメッセージを表示する
    IEnumerator PagedMassageExec(byte textID) {
        // textID is one of the TEXT_ constants, resolved per NPC number; the loop below waits for
        // the player to close the window.
        UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);

        //メッセージ表示
        msg.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(this.m_NPCNo, textID), npcName);

        // 消されるまで待機
        while (msg) {
            yield return null;
        }
    }


    //　セカンドジョブ解放確認ウィンドウ
    IEnumerator CheckSecondJobRelease(int needJEXP) {
        // ウィンドウの出力結果
        bool isFlag = false;

        // フレームありウィンドウ
        YesNoWindowWithFrame yesNoWindow = YesNoWindowWithFrame.Create((result) => {
            // isFlag starts false, so the unlock request is sent only when the callback reports
            // true.
            isFlag = result;
        });

        //アイテムウィンドウモード
        yesNoWindow.SetModal();

        //　メッセージセット
        string label = StringTable.GetStringTable(StringTable.TableData.id3163);
        string message = StringTable.GetStringTable(StringTable.TableData.id3164);
        // The required job EXP fills placeholder 0 and the current job EXP fills placeholder 1 of
        // the format string.
        string frameMessage = string.Format(Module.gxo<string>(2226543264u), needJEXP, m_NowJobEXP);
        yesNoWindow.SetMsgLabel(label, message, frameMessage, string.Empty);

        //　表記を変更
        yesNoWindow.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.id11), StringTable.GetStringTable(StringTable.TableData.id12));

        // wait chose
        while (yesNoWindow) {
            yield return null;
        }

        // キャンセルなら終了
        if (!isFlag)
            yield break;

        //　通信結果
        ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;

        // ジョブ解放パケット送信
        yield return CommonApi.LiberationJobStart((arg1) => {
            // 受け取った結果を記録
            res = arg1;
        }, m_NowJobNo);

        // ロック解除できなかったらエラー文返して閉じる
        if (res != ServerApiResult.GAMEAPIRESULT_OK) {
            //　不正終了メッセージ作成
            GameObject windowObj = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxo<string>(928981991u));
            // res starts as failure, so any result other than OK, including none, leads to this
            // error window.
            OKWindow window = windowObj.AddComponent<OKWindow>();

            //　ボタンラベルの表示
            window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.id10));

            //　メッセージセット
            window.SetText(StringTable.GetStringTable(StringTable.TableData.id2455), StringTable.GetStringTable(StringTable.TableData.id2455));
            window.SetModal();

            // 閉じられるまで待機
            while (windowObj.activeSelf) {
                // Waits on activeSelf rather than destruction, then destroys the window at once.
                yield return null;
            }

            DestroyImmediate(windowObj);
        }
        // ロック解除メッセージセット
        else {
            //　メッセージセット
            OKWindowWithFrame msg = OKWindowWithFrame.Create(false);
            msg.SetModal();
            msg.SetMsg(
                    StringTable.GetStringTable(StringTable.TableData.id3163),
                    StringTable.GetStringTable(StringTable.TableData.id3166),
                    StringTable.GetStringTable(StringTable.TableData.id3167)
            );

            // The Job1 effect marks the unlock, while Init uses the Job3 effect for the master
            // notice.
            EffectManager.inst.StartJob1Effect();

            // 消されたら終了
            while (msg) {
                yield return null;
            }
        }
    }


    //　新規習得スキル表示
    IEnumerator LearningBonusSkill() {
        // Collects one formatted entry per newly learned skill for the window below.
        string text = string.Empty;
        ReinCarnationLearningBonusSkillResponsePacket response = null;

        // サーバにスキル習得リクエストを送る
        yield return CommonApi.ReincarnationBonusSkillLearningStart((obj) => {
            response = obj;
        });

        // 失敗したら終了
        if (response.result != ServerApiResult.GAMEAPIRESULT_OK)
            yield break;

        // スキルの習得表示
        for(int i =0; i  < response.learningSkillItemNoS.Length;i++) {
            // Skill numbers missing from the table are skipped; each skill that is found adds its
            // Japanese name.
            SkillItemElement skill = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(response.learningSkillItemNoS[i]);

            if(skill != null)
                text += string.Format(Module.gxo<string>(3676523437u), skill.japanese_name);
        }

        // Shown even when no skill was found, with only the header text. The empty callback means
        // the loop below waits for the window's destruction.
        OkWindowExec exec = OkWindowExec.CreateLabelScrollMenu((res) => {
        }, StringTable.GetStringTable(StringTable.TableData.id136), StringTable.GetStringTable(StringTable.TableData.id3181) + text);

        // ウィンドウが閉じられるまで待機
        while (exec) {
            yield return null;
        }
    }
}
