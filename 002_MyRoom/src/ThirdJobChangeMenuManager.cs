/*
 * Runs a third job change visit with an NPC and then hosts the job change menus. Awake hides the
 * main UI, blocks gameplay, registers the static instance and creates the shared lists. Start
 * fetches job storage and character status, then uses the current job's rank and level to pick an
 * NPC message and either close or run Init. Init loads learned skills, equipment and items, builds
 * the target job list, shows the one-time mastery and bonus skill dialogues, and then builds three
 * menus. Only one menu is visible at a time, switched through m_NowWindow, and Close undoes
 * everything Awake set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using System.Globalization;


public class ThirdJobChangeMenuManager : MonoBehaviour
{
    /// <summary>
    /// Byte text IDs passed to PagedMassageExec, which looks them up for the current NPC in
    /// npcTextData.
    /// </summary>
    private const byte TEXT_NONLV = 1;
    private const byte TEXT_LOCKUI = 2;   //開門前セリフ
    private const byte TEXT_NONJEXP = 3;
    private const byte TEXT_UNLOCKUI = 4; //開門後

    /// <summary>
    /// Rank values compared against JobElement.jobRank in Start to choose the conversation branch.
    /// </summary>
    private const int NOVIS_JOB_RANK = 0;   //見習い
    private const int FIRST_JOB_RANK = 1;   //１次
    private const int SECOND_JOB_RANK = 2;  //２次
    private const int THIRD_JOB_RANK = 3;   //３次

    /// <summary>
    /// Static instance set in Awake and cleared first thing in Close, so Inst returns null once the
    /// manager is closing.
    /// </summary>
    private static ThirdJobChangeMenuManager inst;

    public static ThirdJobChangeMenuManager Create()
    {
        // Instantiates the prefab under the UI root and returns its component; Awake runs during
        // instantiation, so Inst is already set when this returns.
        return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "Prefabs/UI/ThirdJobChangeMenuManager", true).GetComponent<ThirdJobChangeMenuManager>();
    }

    /// <summary>
    /// The menu object currently shown; every Change method deactivates it before activating the
    /// next one.
    /// </summary>
    GameObject m_NowWindow;
    ThirdJobChangeMenu m_MainMenu;
    ThirdJobChangeUnlockMenu m_UnlockMenu;
    ThirdJobChangeSkillListMenu m_SkillListMenu;
    List<int> m_LearningSkillList;
    List<JobElement> m_DispJobInfo;
    List<InventoryListResponsePacket.Bag> m_MyItemList;
    List<JobStrageRespons.JobStrageInfo> m_JobStrageInfo;

    int m_NowJobEXP;
    int m_NowJobNo;
    EquipListResponsePacket m_EquipItem;

    int m_NowLevel;
    int m_NPCNo;
    string npcName;
    /// <summary>
    /// PagedMassageExec reads the NPC number and name only from these fields, so this setter needs
    /// to run before Start reaches its first message.
    /// </summary>
    public int NPCNo 
    {
        set
        {
            this.m_NPCNo = value;
            this.npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(this.m_NPCNo).name;
        }
    }

    public int NowLevel 
    {
        get { return this.m_NowLevel; }
    }

    private string unlockKey;

    public static ThirdJobChangeMenuManager Inst { get { return inst; } }

    public List<InventoryListResponsePacket.Bag> ItemList { get { return this.m_MyItemList; } }

    public List<JobElement> DispJobInfoList 
    {
        get { return this.m_DispJobInfo; }
        set { this.m_DispJobInfo = value; }
    }

    public List<int> LearningSkillList { get { return this.m_LearningSkillList; } }
    public List<JobStrageRespons.JobStrageInfo> JobStrageList { get { return this.m_JobStrageInfo; } }

    public int NowJobNo { get { return this.m_NowJobNo; } }
    public int NowJobEXP { get { return this.m_NowJobEXP; } }

    void Awake()
    {
        //ハンバーガーメニューを表示させない
        UIManager.MainUIVisible = false;

        // Paired with MainUIVisible above and restored by Close, which is why every early exit in
        // Start goes through Close.
        SceneManager.invalidGamePlay = true;

        //外部参照用シングルトン設定
        inst = this;

        //ここでオブジェクト保持型のリストを初期化しておく
        this.m_MyItemList = new List<InventoryListResponsePacket.Bag>();

        this.m_DispJobInfo = new List<JobElement>();

        this.m_LearningSkillList = new List<int>();

        this.m_JobStrageInfo = new List<JobStrageRespons.JobStrageInfo>();

        // With player number 42, the "{0}_{1}" format with "player_" produces "player__42"; the
        // presence of this PlayerPrefs key marks the first-unlock dialogue as already shown.
        unlockKey = string.Format("{0}_{1}", "player_", PlayerController.inst.fieldPlayer.playerNo.ToString());
    }

    IEnumerator Start()
    {
        //ジョブ情報取得と、3次解放可能判定、
        int jobChangeLevel = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.THIRD_JOBCHANGE_LEVEL).value[0]);

        //マスターフラグ取得
        yield return this.GetJobStrageInfo();
        // Fills m_NowJobNo and m_NowLevel, which the rank lookup and level check below depend on,
        // so it has to finish first.
        yield return this.GetCharcterStatus();

        //上級門番との会話
        JobElement jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(this.m_NowJobNo);

        // An unknown job number closes the manager without any dialogue.
        if (jobInfo == null)
        {
            this.Close();
            yield break;
        }

        // Apprentice rank gets the not-enough-level text and then closes.
        if (jobInfo.jobRank == NOVIS_JOB_RANK)
        {
            yield return CommonUtilBase.StartCoroutine(this.PagedMassageExec(TEXT_NONLV));
            this.Close();
            yield break;
        }

        if (jobInfo.jobRank == FIRST_JOB_RANK || jobInfo.jobRank == SECOND_JOB_RANK)
        {
            // The level check is inclusive: with a required level of 50, a character at level 50
            // passes and one at level 49 gets TEXT_NONLV.
            if (jobChangeLevel <= this.m_NowLevel)
            {
                // Read before the message is shown; CheckThirdJobRelease then writes the key, so
                // the release dialogue appears once per player number on this device.
                bool isFirstUnlock = true;
                if (PlayerPrefs.HasKey(unlockKey))
                {
                    isFirstUnlock = false;
                }

                yield return CommonUtilBase.StartCoroutine(this.PagedMassageExec(TEXT_UNLOCKUI));

                if (isFirstUnlock)
                {
                    yield return CommonUtilBase.StartCoroutine(this.CheckThirdJobRelease());
                }

                // Started on this component without waiting, so Start ends here and Init stops if
                // this object is destroyed.
                this.StartCoroutine(this.Init());
            }
            else
            {
                yield return CommonUtilBase.StartCoroutine(this.PagedMassageExec(TEXT_NONLV));
                this.Close();
            }
            yield break;
        }

        // Third rank and above skip the level check and go straight to the menus.
        if (jobInfo.jobRank >= THIRD_JOB_RANK)
        {
            yield return CommonUtilBase.StartCoroutine(this.PagedMassageExec(TEXT_UNLOCKUI));
            this.StartCoroutine(this.Init());
            yield break;
        }

        // Reached only for ranks below zero.
        this.Close();
    }

    IEnumerator Init()
    {
        //解除リストメニューを表示させる
        OKWindowWithFrame windowr = null;

        // One connecting dialogue covers all three fetches; GetEquipInfo must finish before
        // GetMyItem because CheckEquipItem reads m_EquipItem.
        CommonUtilBase.CreateConnectDialog();

        yield return this.GetLearnSkillList();

        yield return this.GetEquipInfo();

        yield return this.GetMyItem();

        CommonUtilBase.DeleteConnectDialog();

        this.CreateChangeJobList();
       

        // Returning true also marks the message as read, so this dialogue appears only once per
        // player and job.
        if (this.IsMasterRegistMsg())
        {
            windowr = OKWindowWithFrame.Create();
            windowr.SetModal();
            windowr.SetMsg(

                    StringTable.GetStringTable(StringTable.TableData.TEXTID_3177),
                    StringTable.GetStringTable(StringTable.TableData.TEXTID_3178),
                    StringTable.GetStringTable(StringTable.TableData.TEXTID_3179));
            // The loop below waits until the window object is destroyed, using Unity's
            // destroyed-object check.
            EffectManager.inst.StartJob3Effect();

            while (windowr) yield return null;
        }

        // The bonus skill dialogue is shown before the menus exist, and CreateWindow runs only
        // after it closes.
        yield return this.LearningBonusSkill();

        this.CreateWindow();
    }

    void CreateWindow()
    {
        // All three menus share the zero local position; the main menu starts active and
        // initialised, and the others stay inactive until a Change method shows them.
        Vector3 ofset = new Vector3(0f, 0f, 0f);

        m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/ThirdJobChangeMenu").GetComponent<ThirdJobChangeMenu>();
        m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
        m_MainMenu.transform.localPosition = ofset;

        m_UnlockMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/ThirdJobChangeUnlockMenu").GetComponent<ThirdJobChangeUnlockMenu>();
        m_UnlockMenu.gameObject.SetActive(false);
        m_UnlockMenu.transform.localPosition = ofset;

        m_SkillListMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/ThirdJobChangeSkillListMenu").GetComponent<ThirdJobChangeSkillListMenu>();
        m_SkillListMenu.gameObject.SetActive(false);
        m_SkillListMenu.transform.localPosition = ofset;
    }

    /// <summary>
    /// Destroys whichever menus were created, so it is safe to call on the early exits in Start,
    /// before CreateWindow has run.
    /// </summary>
    public void Close()
    {
        inst = null;

        if (this.m_SkillListMenu != null)
            Destroy(this.m_SkillListMenu.gameObject);

        if (this.m_UnlockMenu != null)
            Destroy(this.m_UnlockMenu.gameObject);

        if (this.m_MainMenu != null)
            Destroy(this.m_MainMenu.gameObject);

        UIManager.MainUIVisible = true;

        SceneManager.invalidGamePlay = false;

        Destroy(this.gameObject);
    }


    //キャラクターの現在ジョブ№とレベルを取得
    public IEnumerator GetCharcterStatus()
    {
        // The callback copies job experience, job number and base level from the status response
        // into fields read by Start and the public getters.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
        {
            this.m_NowJobEXP = obj.inJobNowExp;
            this.m_NowJobNo = obj.inJobNo;
            this.m_NowLevel = obj.inBaseLv;
        }, new ChrStatRequestPacket());
    }

    //プレイヤーのジョブ情報取得
    public IEnumerator GetJobStrageInfo()
    {
        // Cleared before refilling so that repeated calls do not accumulate duplicate entries.
        this.m_JobStrageInfo.Clear();
        yield return CommonApi.GetJobStrageList((jobStrageList)=>{
            foreach(var j in jobStrageList)
                this.m_JobStrageInfo.Add(j);
        });
    }

    public void CreateChangeJobList()
    {
        //転職先ジョブ一覧を作成
        this.m_DispJobInfo.Clear();
        // Replaced wholesale from master data for the current job number, so m_NowJobNo must
        // already be set by GetCharcterStatus.
        this.m_DispJobInfo.AddRange(GlobalResources.GLOBAL_RESOURCES.jobData.GetThirdJobElements(this.m_NowJobNo));
    }

    IEnumerator GetLearnSkillList()
    {
        // Cleared for the same reason as the job storage list.
        this.m_LearningSkillList.Clear();
        yield return CommonApi.LerningSkillLoadListStart((skillNos) =>
        {
            foreach (var j in skillNos)
                this.m_LearningSkillList.Add(j);
        },true);
    }

    public IEnumerator GetEquipInfo()
    {
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) => { this.m_EquipItem = obj; }, new EquipListRequestPacket());
    }

    public IEnumerator GetMyItem()
    {
        this.m_MyItemList.Clear();
        // Garage items are added unless they are locked; they are not checked against equipped
        // items.
        yield return CommonApi.ListupGarageStart((garageItems, capacity)=>{
            foreach(var b in garageItems)
            {
                //Lock中のアイテムは装備中扱いにする
                if (b.locked == true)
                {
                    continue;
                }

                this.m_MyItemList.Add(b);
            }
       });
        // Inventory items are excluded when they are locked or currently equipped, so the list
        // ends up as unlocked garage items plus unequipped, unlocked bag items.
        yield return CommonApi.GetInventoryItemListStart(inventory =>{
            foreach(var b in inventory.inBag)
            {
                //Lock中のアイテムは装備中扱いにする
                if (b.locked == true)
                {
                    continue;
                }

                if (!this.CheckEquipItem(b.itemUniqueNo))
                {
                    this.m_MyItemList.Add(b);

                    continue;
                }
            }
        });
    }

    /// <summary>
    /// A linear scan over the equipped unique numbers from the last GetEquipInfo response; it
    /// returns true on the first match.
    /// </summary>
    bool CheckEquipItem(long itemUID)
    {
        var equipList = this.m_EquipItem.inEquipItemList;
        foreach (long j in equipList)
        {
            if (itemUID == j) return true;
        }
        return false;
    }

    IEnumerator PagedMassageExec(byte textID)
    {
        var messageWindow = UGUI.PagedMessageWindow.Create();

        // The text is selected by the NPC number and text ID, and the coroutine waits until the
        // player closes the window.
        messageWindow.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(this.m_NPCNo, textID), this.npcName);

        while (messageWindow) yield return null;
    }

    IEnumerator CheckThirdJobRelease()
    {
        //解放フラグをオンにしてダイアログを表示
        PlayerPrefs.SetInt(unlockKey,1);

        OKWindowWithFrame windowr = OKWindowWithFrame.Create();
        windowr.SetModal();
        windowr.SetMsg(
                    StringTable.GetStringTable(StringTable.TableData.TEXTID_5893),
                    StringTable.GetStringTable(StringTable.TableData.TEXTID_5894),
                    StringTable.GetStringTable(StringTable.TableData.TEXTID_5895));
        EffectManager.inst.StartJob1Effect();

        while (windowr) yield return null;
    }

    //目的地指定型メニュー動作関数群
    public void ChangeMainMenu()
    {
        // Each Change method assumes CreateWindow has run; before that, m_NowWindow and the menus
        // are null.
        this.m_NowWindow.SetActive(false);
        this.m_MainMenu.gameObject.SetActive(true);
        this.m_MainMenu.Init();
        this.m_NowWindow = this.m_MainMenu.gameObject;
    }

    public void ChangeUnlockMenu(JobElement info)
    {
        this.m_NowWindow.SetActive(false);
        this.m_UnlockMenu.gameObject.SetActive(true);
        this.m_UnlockMenu.Init(info);
        this.m_NowWindow = this.m_UnlockMenu.gameObject;
    }

    public void ChangeSkillListMenu(ThirdJobChangeMenuBar bar)
    {
        this.m_NowWindow.SetActive(false);
        this.m_SkillListMenu.gameObject.SetActive(true);
        this.m_SkillListMenu.Init(bar);
        this.m_NowWindow = this.m_SkillListMenu.gameObject;
    }

    /// <summary>
    /// Returns true if any storage entry for jobID has its skills complete, and false for no match
    /// or an empty list.
    /// </summary>
    public bool IsMaster(int jobID)
    {
        // jobIDのマスター済み情報取得.
        foreach(JobStrageRespons.JobStrageInfo info in this.m_JobStrageInfo)
        {
            if(jobID != info.job_no)
                continue;

            if(info.is_skill_complete)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks run in order: a zero master skill item, an already-read flag, a rank other than 3, or
    /// the job not being mastered each return false. Only when all checks pass is the flag set and
    /// true returned.
    /// </summary>
    bool IsMasterRegistMsg()
    {
        JobElement info = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(this.m_NowJobNo);

        JobStrageRespons.JobStrageInfo jobS = this.m_JobStrageInfo.Find((inf) =>
        {
            return inf.job_no == this.m_NowJobNo;
        });

        if (jobS.master_skillitem_no == 0)
            return false;

        if (IsMasterRegistMsgRead(info.id))
            return false;

        if (info.jobRank != 3)
            return false;

        if (!this.IsMaster(info.id))
            return false;

        MarkMasterRegistMsgAsRead(info.id);
        return true;
    }

    private static string GetMasterRegistMsgReadKey(int jobId)
    {
        // For player 42 and job 301, this key is "MasterRegistMsgRead42_301"; the invariant
        // culture keeps the digits stable across locales.
        return
            string.Format(
                CultureInfo.InvariantCulture,
                "MasterRegistMsgRead{0}_{1}",
                NetManager.inst.mainPlayer.playerNo,
                jobId);
    }

    private static bool IsMasterRegistMsgRead(int jobId)
    {
        return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
    }

    private static void MarkMasterRegistMsgAsRead(int jobId)
    {
        PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
    }

    /// <summary>
    /// Requests bonus skills from the server and lists the names of the learned skills in a
    /// scrolling OK dialogue.
    /// </summary>
    IEnumerator LearningBonusSkill()
    {
        string msg = string.Empty;

        ReinCarnationLearningBonusSkillResponsePacket response = null;
        yield return CommonApi.ReincarnationBonusSkillLearningStart((obj) => { response = obj; });

        // A null response (callback never invoked) would throw here; any result other than
        // OK ends quietly without a dialogue.
        if (response.result != ServerApiResult.GAMEAPIRESULT_OK) yield break;

        // レスポンスで返ってきた情報から習得スキル一覧を作る
        for (int i = 0; i < response.learningSkillItemNoS.Length; ++i)
        {
            // Skill numbers missing from skillItemData are skipped, not shown.
            SkillItemElement skillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(response.learningSkillItemNoS[i]);
            if (skillItem == null)
                continue;

            // Each name adds a newline first, so two found skills A and B yield "\nA\nB", which is
            // appended directly after the TEXTID_3181 text.
            msg = msg +
                string.Format("\n{0}", skillItem.japanese_name);
        }

        // ダイアログ表示.
        OkWindowExec okWin = OkWindowExec.CreateLabelScrollMenu((res) => {}
			, StringTable.GetStringTable(StringTable.TableData.TEXTID_136)
			, StringTable.GetStringTable(StringTable.TableData.TEXTID_3181) + msg
        );
        while (okWin) yield return null;
    }
}
