/*
 * Runs the technical-battle room flow. Create loads a prefab and publishes the manager through the
 * static Inst, Awake reads the DP constants, and Start fetches clear records and character status
 * before it builds the room-select menu. Screens call the coroutines here to refresh DP, bag
 * contents and current or last-week rankings, then query the cached lists through lookup and
 * formatting helpers. DP comes from the server in GetNowTryState, and TimeUpdate counts local
 * unscaled time between syncs. Room creation goes through CheckCreateRoom, which checks level, key
 * item and DP in that order, opens the DP repair windows when DP falls short, and enters the new
 * room on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ルーチン全般を管理するクラス
/// </summary>
public class TechBattleManager : MonoBehaviour
{
    /// <summary>
    /// Recruitment scope for a new room. GetRecruitType maps display labels back to these values,
    /// and CreateRoom turns Party and Guild into the two boolean flags of the make-room request.
    /// </summary>
    public enum recruitType
    {
        All,
        Party,
        Guild,
    }

    /// <summary>
    /// Member caps that GetMaxJoinMember uses when a dungeon's participationNum is 0: Single gives
    /// 1 and Multi gives 6.
    /// </summary>
    static public readonly int SINGLE_MAX_JOIN_MEMBER = 1;
    static public readonly int MULTI_MAX_JOIN_MEMBER  = 6;
    /// <summary>
    /// Resync period in seconds. TimeUpdate refetches DP when the remaining recovery time is an
    /// exact multiple of this value.
    /// </summary>
    private const float DP_SYNC_TIME = 30.0f;

    /// <summary>
    /// Recovery time as of the last sync: the server's heal time plus the minutes for the points
    /// still missing. TimeUpdate subtracts local elapsed time from a copy of it.
    /// </summary>
    private   System.TimeSpan m_RepairTime;                     //全回復までの時間
    private   int             m_MaxDP;                          //最大DP
    private   int             m_DPRepairTime;                   //DPの回復時間
    /// <summary>
    /// Time.unscaledTime at the last successful sync, so pausing or time scaling does not slow the
    /// countdown.
    /// </summary>
    private   float           m_PrevSyncTime;                   //最後の同期時間	
    /// <summary>
    /// Holds the server's inAdventurePoint. NowDP returns it, and the DP checks compare it with
    /// m_MaxDP.
    /// </summary>
    private   int             m_TryNum;                         //挑戦回数
    /// <summary>
    /// Filled only by GetBagItem. IsHaveRepairItem, CheckHaveKeyItem and CheckKeyItem read it as it
    /// stands, so they see an empty list until that coroutine has run.
    /// </summary>
    private   List<InventoryListResponsePacket.Bag> m_BagItemList;               //お道具箱のアイテムリスト
    private   List<int>                             m_ClearIDList;              //クリア済みダンジョンのIDリスト
    /// <summary>
    /// Filled by the callback of the clear-list request in UpdateClearDungeonInfo. GetClearInfo and
    /// GetMyBestScore search it by dungeon id.
    /// </summary>
    private   List<TechnicalBattleClearInfo>        m_ClearInfoList;            //クリア情報リスト
    /// <summary>
    /// Single, multi and guild rankings of the current period, joined in one list; lookups go by
    /// dungeon id only.
    /// </summary>
    private   List<TechnicalBattleBestRankingInfo>  m_TotalBestScoreList;       //総合ランキング
    private   List<TechnicalBattleBestRankingInfo>  m_PastTotalBestScoreList;   //先週総合ランキング
    private   TechBattleTryFailMenu                 DPRepairMenu;               //DP回復メニュー
    private   EvolutionDungeonItemSelectMenu        DPRepairItemSelectMenu;     //進化の迷宮アイテム選択メニュー
    private   TechBattleRoomSelectMenu              RoomSelectMenu;             //技工戦メニュー
    private   ChrStatResponsePacket                 m_ChrStatResPacket;         //キャラステータス情報
    /// <summary>
    /// True from the moment GetNowTryState sends its request until its callback stores a response.
    /// This stops TimeUpdate from starting overlapping syncs.
    /// </summary>
    private   bool                                  m_UpdateInfoNow = false;    //情報更新中か
    private bool                                    _isGuild = false;           //所属ギルド
    private bool                                    _isParty = false;           //パーティ参加中か
    /// <summary>
    /// Built lazily on the first GetRecruitType call, keyed by the same table strings that
    /// GetRecruitTypeNameList returns.
    /// </summary>
    private Dictionary<string, recruitType>         recruitTypeDic = null;
    /// <summary>
    /// The default of 8 holds until Start reads REINCARNATION_COUNT_MAX, and stays if that constant
    /// is absent.
    /// </summary>
    private int                                     _reincarnationCountMax = 8;

    protected virtual NPCElement npcElement { get; set; }

    public bool isGuild         { get { return _isGuild; } }
    public bool isParty         { get { return _isParty; } }

    public int reincarnationCountMax
    {
        get
        {
            return _reincarnationCountMax;
        }
    }

    /// <summary>
    /// Assigned in Awake, so it points at the most recently created manager. The static coroutines
    /// in this class reach instance state only through it.
    /// </summary>
    public static TechBattleManager Inst { get; set; }

    public int MaxDP
    {
        get { return m_MaxDP; }
    }

    /// <summary>
    /// Current DP as of the last GetNowTryState sync. Between syncs only the recovery time advances
    /// locally, not this count.
    /// </summary>
    public int NowDP
    {
        get { return m_TryNum; }
    }

    public List<InventoryListResponsePacket.Bag> BagItem
    {
        get { return m_BagItemList; }
    }

    /// <summary>
    /// This and PlayerReincarnationCount read the status packet stored during Start, so both work
    /// only after Start has passed its GetCharaStatusStart call.
    /// </summary>
    public int PlayerLevel
    {
        get { return m_ChrStatResPacket.inBaseLv; }
    }

    public int PlayerReincarnationCount
    {
        get { return m_ChrStatResPacket.inReincarnationCount; }
    }

    /// <summary>
    /// インスタンスを生成
    /// </summary>
    public static TechBattleManager Create(NPCElement npcElement) 
    {
        // Instantiate runs Awake at once, before npcElement is set on the next line. Start runs
        // later, so the NPC is already assigned when GetCreateDungeonList filters by it.
        TechBattleManager manager = Instantiate(Resources.Load<GameObject>(Module.gxl<string>(1363717748u))).GetComponent<TechBattleManager>();
        manager.npcElement = npcElement;
        return manager;
    }

    void Awake()
    {
        Inst                    = this;
        // Both constants come from the first value of their const entries. int.Parse throws if the
        // text is not a number, which would stop Awake before the lists below are created.
        m_DPRepairTime          = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
        m_MaxDP                 = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX).value[0]);
        // Because the lists are created in Awake, calls through Inst made before Start completes
        // find empty lists rather than null.
        m_BagItemList           = new List<InventoryListResponsePacket.Bag>();
        m_ClearIDList           = new List<int>();
        m_ClearInfoList         = new List<TechnicalBattleClearInfo>();
        m_TotalBestScoreList    = new List<TechnicalBattleBestRankingInfo>();
        m_PastTotalBestScoreList= new List<TechnicalBattleBestRankingInfo>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start()
    {
        // The connect dialog covers the whole load sequence and is removed only after the menu
        // exists.
        CommonUtilBase.CreateConnectDialog();

        yield return UpdateClearDungeonInfo();

        //リロード後はNull参照を避けるために、情報取得などを終えてからRoomSelectViewを生成
        yield return CommonApi.GetCharaStatusStart((obj) =>
        {
            m_ChrStatResPacket = obj;
        });

        // Party membership is read once here, and isParty keeps this value for the life of the
        // manager.
        _isParty = PartyManager.inst.IsPartyAffiliation();

        ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REINCARNATION_COUNT_MAX);
        // Falls back to 8 when the constant entry is missing. An entry whose first value is not
        // numeric makes int.Parse throw.
        _reincarnationCountMax = data != null ? int.Parse(data.value[0]) : 8;

        RoomSelectMenu = TechBattleRoomSelectMenu.Create();
        RoomSelectMenu.Init(true);
        // _isGuild is assigned after RoomSelectMenu.Init, so isGuild still reads false while Init
        // runs.
        _isGuild = string.IsNullOrEmpty(PlayerController.inst.guildName) ? false : true;

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// クリアダンジョンリストを取得
    /// </summary>
    private IEnumerator UpdateClearDungeonInfo()
    {
        // Both lists are cleared before the request so entries from an earlier load do not remain.
        // The callback appends the server list to m_ClearInfoList.
        m_ClearIDList.Clear();
        m_ClearInfoList.Clear();
        CommonApi.TechnicalBattleClearListStart((list) =>
        {
            m_ClearInfoList.AddRange(list);
        });
        yield break;
    }

    /// <summary>
    /// 技工戦ランキング情報取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateBestScoreInfo()
    {
        // The list is cleared, then the three requests append in turn: single, multi, guild. Each
        // request is awaited before the next starts, so this order is fixed.
        m_TotalBestScoreList.Clear();

        yield return CommonApi.TechnicalBattleGetSingleBestRankingListStart((list) =>
        {
            m_TotalBestScoreList.AddRange(list);
        });

        yield return CommonApi.TechnicalBattleGetMultiBestRankingListStart((list) =>
        {
            m_TotalBestScoreList.AddRange(list);
        });

        // The guild request takes false here and true in UpdatePastBestScoreInfo; that flag is the
        // only difference between the two guild calls.
        yield return CommonApi.TechnicalBattleGetGuildBestRankingListStart((list) =>
        {
            m_TotalBestScoreList.AddRange(list);
        }, false);
    }

    /// <summary>
    /// 技工戦先週ランキング情報取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdatePastBestScoreInfo()
    {
        // Same sequence as UpdateBestScoreInfo for last week. GetPastRankingDungeonList and
        // GetPastTotalBestScore read this list.
        m_PastTotalBestScoreList.Clear();

        yield return CommonApi.TechnicalBattleGetLastWeekSingleBestRankingListStart((list) =>
        {
            m_PastTotalBestScoreList.AddRange(list);
        });

        yield return CommonApi.TechnicalBattleGetLastWeekMultiBestRankingListStart((list) =>
        {
            m_PastTotalBestScoreList.AddRange(list);
        });

        yield return CommonApi.TechnicalBattleGetGuildBestRankingListStart((list) =>
        {
            m_PastTotalBestScoreList.AddRange(list);
        }, true);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00:00）
    /// </summary>
    /// <returns></returns>
    static public string GetCountTimeText(float in_time)
    {
        // Treats in_time as seconds and prints minutes, seconds and hundredths. Hours are dropped,
        // so 75.5 gives 01:15:50 and 3700 gives 01:40:00. Zero or negative input prints all zeros.
        if (0 >= in_time)
        {
            return "00:00:00";
        }

        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(in_time);
        return string.Format("{0,2:D2}:{1,2:D2}:{2,2:D2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00:00 ms）
    /// </summary>
    /// <returns></returns>
    static public string GetCountTimeTextFromInt(int in_time)
    {
        // Unlike GetCountTimeText, in_time is read as whole seconds and the fields are not
        // zero-padded, so 75 gives 1:15:0 ms. The hundredths field is always 0 for whole seconds.
        // Zero or negative input prints dashes.
        if (0 >= in_time)
        {
            return "--:--:-- ms";
        }

        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds((float)in_time);
        return string.Format("{0}:{1}:{2} ms", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00:00）
    /// </summary>
    /// <returns></returns>
    static public string GetCountTimeText(int in_time)
    {
        // Converts milliseconds to seconds before formatting, so 90000 gives 01:30:00.
        // GetBestScoreText uses this overload for time-based scores.
        return GetCountTimeText(in_time * 0.001f);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00）
    /// </summary>
    /// <returns></returns>
    static public string GetCountTimeMinutesText(int in_time)
    {
        // Has no guard for zero: 0 prints 00:00 and 125 prints 02:05. Hours are dropped, as in the
        // other formatters.
        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(in_time);
        return string.Format("{0,2:D2}:{1,2:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00）
    /// </summary>
    /// <returns></returns>
    static public string GetCountTimeMinutesText2(int in_time)
    {
        // Same output as GetCountTimeMinutesText, except that zero or negative input prints dashes
        // instead of 00:00.
        if (0 >= in_time)
        {
            return "--:--";
        }

        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(in_time);
        return string.Format("{0,2:D2}:{1,2:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// 時間表示に変換（ 00:00:00）
    /// </summary>
    /// <returns></returns>
    static public string GetCountHoursTimeText(float in_time)
    {
        // Prints hours, minutes and seconds, so 3725 gives 01:02:05. Days are dropped, and zero or
        // negative input gives an empty string rather than zeros.
        if (0 >= in_time)
        {
            return string.Empty;
        }

        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(in_time);
        return string.Format("{0,2:D2}:{1,2:D2}:{2,2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public IEnumerator GetNowTryState()
    {
        // Set before the request so TimeUpdate, which checks this flag on each call, does not
        // start a second sync while this one is pending.
        m_UpdateInfoNow = true;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
        {
            if (null == obj)
            {
                return;
            }

            m_TryNum = obj.inAdventurePoint;    //挑戦回数
            // Adds one full repair interval for each point still missing after the next one. With
            // m_MaxDP 5, 2 points held and a 30-minute interval, (4 - 2) × 30 adds 60 minutes to
            // the server heal time. At m_MaxDP - 1 points or more, the extra is clamped to 0.
            int repairMinutes = ((m_MaxDP - 1) - m_TryNum) * m_DPRepairTime;
            if (0 > repairMinutes)
            {
                repairMinutes = 0;
            }
            m_RepairTime = obj.inAdventureHealTime + System.TimeSpan.FromMinutes(repairMinutes);
            // Records the sync moment so TimeUpdate can measure elapsed time from here.
            m_PrevSyncTime = Time.unscaledTime;
            m_UpdateInfoNow = false;
        }, new ChrStatRequestPacket());
    }

    /// <summary>
    /// 経過時間から回復状態を計算して値を変換
    /// </summary>
    public void TimeUpdate(ref string cnt, ref string time, ref int dp, ref System.TimeSpan timespan)
    {
        // Works on a copy of m_RepairTime so the stored sync value stays unchanged, and elapsed
        // time is always measured from the last sync.
        System.TimeSpan repairTime  = m_RepairTime;
        float           subTime     = Time.unscaledTime - m_PrevSyncTime;

        //最大値に達していないなら経過時間を反映
        if (m_TryNum < m_MaxDP)
        {
            // Only whole elapsed seconds are subtracted, and the result is clamped at zero. With
            // 100 s remaining, 40.7 s elapsed gives 60 s and 120 s elapsed gives 0. At full DP the
            // stored time is shown unchanged.
            if (repairTime.TotalSeconds - subTime >= 0)
            {
                repairTime = repairTime.Subtract(new System.TimeSpan(0, 0, 0, (int)subTime));
            }
            else
            {
                repairTime = new System.TimeSpan();
            }
        }

        cnt             = string.Format(StringTable.GetStringTable(StringTable.TableData._2926_SharedStringTable_20), m_TryNum);
        // Hours get a literal 0 prefix, and the format is the table entry followed by a Module.gxp
        // suffix. The caller receives the strings, the remaining span and the DP count through its
        // ref arguments.
        time            = string.Format(StringTable.GetStringTable(StringTable.TableData._2927_SharedStringTable_21) + Module.gxp<string>(4097301031u), "0" + repairTime.Hours, repairTime.Minutes, repairTime.Seconds);
        timespan        = repairTime;
        dp              = m_TryNum;

        //30.0f秒毎、または回復時間を過ぎたら読み込み直し
        if (m_TryNum < m_MaxDP
            && false == m_UpdateInfoNow
            && 0.5 <= subTime
            && (repairTime.TotalSeconds % DP_SYNC_TIME == 0 || 0 >= repairTime.TotalSeconds))
        {
            StartCoroutine(GetNowTryState());
        }
    }

    /// <summary>
    /// 挑戦できる人数を返す
    /// </summary>
    /// <returns></returns>
    static public int GetMaxJoinMember(TechnicalBattleElement.Course in_course)
    {
        // Compares the course against Single and then Multi, returning the caps declared above.
        if(in_course == TechnicalBattleElement.Course.Single)
        {
            return SINGLE_MAX_JOIN_MEMBER;
        }
        if(in_course == TechnicalBattleElement.Course.Multi)
        {
            return MULTI_MAX_JOIN_MEMBER;
        }

        // Any course other than Single or Multi, such as Guild, returns 0. CreateRoom relies on
        // this whenever participationNum is 0.
        return 0;
    }

    /// <summary>
    /// コース名のテキストを返す
    /// </summary>
    static public string GetCourseNameText(TechnicalBattleElement.Course course) 
    {
        string text = string.Empty;
        // Each course maps to one table string, and any other value returns an empty string.
        switch (course)
        {
            case TechnicalBattleElement.Course.Single:
                text = StringTable.GetStringTable(StringTable.TableData._166_SharedStringTable_75);
                break;
            case TechnicalBattleElement.Course.Multi:
                text = StringTable.GetStringTable(StringTable.TableData._945_SharedStringTable_73);
                break;
            case TechnicalBattleElement.Course.Guild:
                text = StringTable.GetStringTable(StringTable.TableData._946_SharedStringTable_74);
                break;
        }
        return text;
    }

    public List<string> GetRecruitTypeNameList(TechnicalBattleElement.Course selectCourse)
    {
        List<string> ret = new List<string>();

        // The Guild course offers only the guild label. Other courses always offer All, then Party
        // and Guild only when the player is in a party or guild. These labels are the keys that
        // GetRecruitType maps back to enum values.
        if (selectCourse == TechnicalBattleElement.Course.Guild)
        {
            ret.Add(StringTable.GetStringTable(StringTable.TableData._471_SharedStringTable_53));
            return ret;
        }

        ret.Add(StringTable.GetStringTable(StringTable.TableData._437_SharedStringTable_51));

        if (isParty)
        {
            ret.Add(StringTable.GetStringTable(StringTable.TableData._470_SharedStringTable_52));
        }

        if (isGuild)
        {
            ret.Add(StringTable.GetStringTable(StringTable.TableData._471_SharedStringTable_53));
        }

        return ret;
    }

    public recruitType GetRecruitType(string courseName)
    {
        // The map is built once from the same three table strings. If two of them were equal,
        // Dictionary.Add would throw on the second.
        if(null == recruitTypeDic)
        {
            recruitTypeDic = new Dictionary<string, recruitType>();
            recruitTypeDic.Add(StringTable.GetStringTable(StringTable.TableData._437_SharedStringTable_51), recruitType.All);
            recruitTypeDic.Add(StringTable.GetStringTable(StringTable.TableData._470_SharedStringTable_52), recruitType.Party);
            recruitTypeDic.Add(StringTable.GetStringTable(StringTable.TableData._471_SharedStringTable_53), recruitType.Guild);
        }

        // Any label that is not in the map falls back to All.
        if(false == recruitTypeDic.ContainsKey(courseName))
        {
            return recruitType.All;
        }

        return recruitTypeDic[courseName];
    }


    /// <summary>
    /// ルール名のテキストを返す
    /// </summary>
    static public string GetRuleNameText(TechnicalBattleElement.Type type)
    {
        string text = string.Empty;
        // Each rule type maps to its name, and a type outside the four cases returns an empty
        // string.
        switch (type)
        {
            case TechnicalBattleElement.Type.Rush:
                text = StringTable.GetStringTable(StringTable.TableData._944_SharedStringTable_72);
                break;
            case TechnicalBattleElement.Type.BossRush:
                text = StringTable.GetStringTable(StringTable.TableData._947_SharedStringTable_77);
                break;
            case TechnicalBattleElement.Type.FreeWay:
                text = StringTable.GetStringTable(StringTable.TableData._943_SharedStringTable_71);
                break;
            case TechnicalBattleElement.Type.Quick:
                text = StringTable.GetStringTable(StringTable.TableData._948_SharedStringTable_78);
                break;
        }
        return text;
    }

    /// <summary>
    /// ルール説明文を返す
    /// </summary>
    static public string GetRuleDescText(TechnicalBattleElement.Type type)
    {
        string text = string.Empty;
        // Same pattern for descriptions: a type outside the four cases returns an empty string.
        switch (type)
        {
            case TechnicalBattleElement.Type.Rush:
                text = StringTable.GetStringTable(StringTable.TableData._950_SharedStringTable_80);
                break;
            case TechnicalBattleElement.Type.BossRush:
                text = StringTable.GetStringTable(StringTable.TableData._949_SharedStringTable_79);
                break;
            case TechnicalBattleElement.Type.FreeWay:
                text = StringTable.GetStringTable(StringTable.TableData._951_SharedStringTable_81);
                break;
            case TechnicalBattleElement.Type.Quick:
                text = StringTable.GetStringTable(StringTable.TableData._952_SharedStringTable_82);
                break;
        }
        return text;
    }

    /// <summary>
    /// お道具箱のアイテムリストを取得
    /// </summary>
    public IEnumerator GetBagItem()
    {
        // Cleared first so repeated calls do not pile up duplicates. The inventory and garage
        // requests both start before either is awaited, so they run together and append to the
        // same list in whichever order their callbacks arrive.
        m_BagItemList.Clear();

        List<Coroutine> coroutines = new List<Coroutine>();

        coroutines.Add(CommonApi.GetInventoryItemListStart((arg1) =>
        {
            m_BagItemList.AddRange(arg1.inBag);
        }));

        coroutines.Add(CommonApi.ListupGarageStart((arg1, arg2) =>
        {
            m_BagItemList.AddRange(arg1);
        }));
        
        // Waiting on each stored Coroutine in turn finishes only once both requests are done,
        // whatever order they complete in.
        for (int i = 0; i < coroutines.Count; i++)
        {
            yield return coroutines[i];
        }
    }

    /// <summary>
    /// 回復アイテムを所持しているか
    /// </summary>
    public bool IsHaveRepairItem()
    {
        List<int> ids = new List<int>();
        // Repair item ids come from a const list read in order. The first entry whose value is
        // null ends the list, so ids after a blank are ignored.
        List<ConstElement> repairItemIdList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        
        if(null != repairItemIdList)
        {
            for (int i = 0; i < repairItemIdList.Count; i++)
            {
                //ブランクがある場合は終わり
                if(repairItemIdList[i].value[0] == null)
                {
                    break;
                }

                ids.Add(int.Parse(repairItemIdList[i].value[0]));
            }
        }

        // Returns true on the first bag entry whose itemNo matches any repair id. An empty bag, an
        // empty id list or a missing const list gives false. The bag must be loaded with
        // GetBagItem first.
        foreach (var item in m_BagItemList)
        {
            foreach (var id in ids)
            {
                if(id == item.itemNo)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Opens the DP recovery flow over preWindow. Without a repair item it shows a notice and may
    /// open the shop. With one, it builds the repair menu and the item-select panel and hands them
    /// preWindow and dst so they can restore the screen later.
    /// </summary>
    public IEnumerator CreateDPRepairWindow(GameObject preWindow,bool isFailInDP,System.Action dst)
    {
        //アイテムをもっていなかった場合
        if (!IsHaveRepairItem())
        {
            //オーバーレイUIが閉じるまで待つ
            while (OverlayUiPanelControl.isExist)
            {
                // Waits frame by frame until no overlay panel exists, so the notice is not shown
                // together with it.
                yield return null;
            }

            //持ってなかったときの処理
            OkWindowExec.Create(
                (flag) =>
                {
                    // The shop opens only when neither the platform setting nor
                    // AcShopManager.ignore_ac_shop disables it. The OK window's flag is not
                    // checked.
                    if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                    {
                        if (!AcShopManager.ignore_ac_shop)
                        {
                            AcShopItemBuyMenu.Create(
                                (_res, _bag) =>
                                {
                                    // After a successful purchase, the use-item window is built
                                    // with the bought bag entry. Either way, the previous window
                                    // is shown again and dst runs.
                                    if (_res)
                                    {
                                        TechBattleManager.Inst.CreateDPRepairWindow_UseItem(_bag);
                                    }

                                    preWindow.SetActive(true);
                                    dst();
                                },
                                TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint,
                                IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
                                StringTable.GetStringTable(StringTable.TableData._2935_SharedStringTable_22));
                        }
                    }
                },
                StringTable.GetStringTable(StringTable.TableData._2935_SharedStringTable_22),
                StringTable.GetStringTable(StringTable.TableData._2937_SharedStringTable_23));

            // The previous window is hidden right after the notice is created and stays hidden
            // until the shop callback reactivates it.
            preWindow.SetActive(false);

            yield break;
        }

        // Both panels are created together. The item-select panel starts hidden, and the two are
        // switched with ChangeDPReparMenu and ChangeDPItemSelectWindow. Init receives an empty bag
        // entry.
        DPRepairMenu        = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(1579197834u)).GetComponent<TechBattleTryFailMenu>();
        DPRepairItemSelectMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(2139554017u)).GetComponent<EvolutionDungeonItemSelectMenu>();
        DPRepairMenu.Init(new InventoryListResponsePacket.Bag(),isFailInDP);
        DPRepairMenu.PreWindow = preWindow;
        DPRepairMenu.dstFnc = dst;
        DPRepairItemSelectMenu.gameObject.SetActive(false);
        DPRepairMenu.transform.SetLocalPosZ(0f);
        DPRepairItemSelectMenu.transform.SetLocalPosZ(0f);
    }

    public void CreateDPRepairWindow_UseItem(InventoryListResponsePacket.Bag bag)
    {
        // Builds the same two panels for an item already obtained. Here the previous window is
        // always the room-select menu, not one passed in by the caller.
        DPRepairMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(1062803404u)).GetComponent<TechBattleTryFailMenu>();
        DPRepairItemSelectMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3453077396u)).GetComponent<EvolutionDungeonItemSelectMenu>();
        DPRepairMenu.Init_UseItem(bag);
        DPRepairItemSelectMenu.gameObject.SetActive(false);
        DPRepairMenu.transform.SetLocalPosZ(0f);
        DPRepairItemSelectMenu.transform.SetLocalPosZ(0f);
        DPRepairMenu.PreWindow = RoomSelectMenu.gameObject;
    }

    public void DeleteDPRepairWindow()
    {
        // Needs the panels from one of the Create methods. The previous window is shown before
        // both panels are destroyed and the references cleared, so the Change methods need a new
        // Create call after this.
        DPRepairMenu.PreWindow.SetActive(true);
        Destroy(DPRepairMenu.gameObject);
        Destroy(DPRepairItemSelectMenu.gameObject);
        DPRepairMenu = null;
        DPRepairItemSelectMenu = null;
    }

    /// <summary>
    /// Shows the repair menu again with the chosen item and hides the selector. Both panels must
    /// already exist.
    /// </summary>
    public void ChangeDPReparMenu(InventoryListResponsePacket.Bag item, bool isFailInDP)
    {
        DPRepairItemSelectMenu.gameObject.SetActive(false);
        DPRepairMenu.gameObject.SetActive(true);
        DPRepairMenu.Init(item,isFailInDP);
    }

    /// <summary>
    /// The reverse switch: hides the repair menu and initialises the selector with the same failure
    /// flag.
    /// </summary>
    public void ChangeDPItemSelectWindow(bool isFailInDp)
    {
        DPRepairMenu.gameObject.SetActive(false);
        DPRepairItemSelectMenu.gameObject.SetActive(true);
        DPRepairItemSelectMenu.Init(isFailInDp);
    }


    /// <summary>
    /// Lists selectable dungeons for a course and type at the current server time, converted to
    /// locale time. It filters them and passes the result to ret; if ret is null, nothing is
    /// reported.
    /// </summary>
    public IEnumerator GetCreateDungeonList(System.Action<List<TechnicalBattleElement>> ret,TechnicalBattleElement.Course course,TechnicalBattleElement.Type type,bool isGetAll,bool isGetThisWeekRanking )
    {
        List<TechnicalBattleElement> ret_Info = new List<TechnicalBattleElement>();
        List<TechnicalBattleElement> info = new List<TechnicalBattleElement>();
        System.DateTime nowTime = new System.DateTime();

        // The server time is awaited first because the data lookups below choose entries by date.
        yield return CommonApi.GetServerTime((t) =>
        {
            nowTime = CommonUtilBase.GetTimeOnLocale(t);
        });

        // isGetAll uses GetList, and both other branches use GetListForThisWeekRanking.
        if (isGetAll)
        {
            info = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.GetList(course, type, nowTime);
        }
        else if(isGetThisWeekRanking)
        {
            info = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.GetListForThisWeekRanking(course, type, nowTime);
        }
        else
        {
            info = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.GetListForThisWeekRanking(course, type, nowTime);
        }

        for (int i = 0; i < info.Count; i++)
        {
            // When npcElement is null, the ?. expression is null, which equals neither false nor
            // 0, so neither shop filter skips anything. Otherwise, entries the NPC does not
            // contain are skipped, and an NPC whose shopNo is 0 keeps only entries with shop_no 0.
            if (npcElement?.ContainShopNo(info[i].shop_no) == false)
            {
                continue;
            }

            if(0 == npcElement?.shopNo)
            {
                if (0 != info[i].shop_no)
                {
                    continue;
                }
            }

            // Entries with disp_dungeon_id 0 are never listed.
            if (0 == info[i].disp_dungeon_id)
            {
                continue;
            }

            // Dungeons whose reincarnation minimum is above the player's count are hidden. This
            // reads the status packet stored in Start.
            if (m_ChrStatResPacket.inReincarnationCount < info[i].limit_reincarnation_count_min)
            {
                continue;
            }

            ret_Info.Add(info[i]);
        }

        if (null != ret)
        {
            ret(ret_Info);
        }
    }

    public IEnumerator GetLastWeekRankingList(System.Action<List<TechnicalBattleElement>> ret, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type)
    {
        List<TechnicalBattleElement> ret_Info = new List<TechnicalBattleElement>();
        List<TechnicalBattleElement> info = new List<TechnicalBattleElement>();
        System.DateTime lastWeekTime = new System.DateTime();

        yield return CommonApi.GetServerTime((t) =>
        {
            lastWeekTime = CommonUtilBase.GetTimeOnLocale(t);
        });
        // Shifts the server time back 7 days and returns GetList for that date, without the NPC,
        // display or reincarnation filters. ret is called without a null check.
        lastWeekTime = lastWeekTime.AddDays(-7);

        info = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.GetList(course, type, lastWeekTime);
        ret_Info = info;
        ret(ret_Info);
    }

    public IEnumerator GetPastRankingDungeonList(System.Action<List<TechnicalBattleElement>> ret, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type)
    {
        List<TechnicalBattleElement> ret_Info = new List<TechnicalBattleElement>();
        // Walks last week's rankings in order, so the result follows that list's order. Ids with
        // no data entry, or with a different course or type, are skipped, and an id listed more
        // than once is added more than once.
        foreach (TechnicalBattleBestRankingInfo itr in m_PastTotalBestScoreList)
        {
            TechnicalBattleElement elem = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(itr.id);

            if (null != elem
                && course == (TechnicalBattleElement.Course)elem.course
                && type == (TechnicalBattleElement.Type)elem.type)
            {
                ret_Info.Add(elem);
            }
        }

        if (null != ret)
        {
            ret(ret_Info);
        }

        yield break;
    }

    /// <summary>
    /// 目標スコアのテキストを返す
    /// </summary>
    static public string GetTargetScoreText(TechnicalBattleElement.Type type, int val)
    {
        string text = string.Empty;

        // Rush and BossRush targets are counts with the table suffix. Other types are formatted as
        // whole seconds through GetCountTimeTextFromInt.
        if(TechnicalBattleElement.Type.Rush == type)
        {
            text = val.ToString() + StringTable.GetStringTable(StringTable.TableData._959_SharedStringTable_85);
        }
        else if (TechnicalBattleElement.Type.BossRush == type)
        {
            text = val.ToString() + StringTable.GetStringTable(StringTable.TableData._959_SharedStringTable_85);
        }
        else
        {
            text = GetCountTimeTextFromInt(val);
        }

        return text;
    }
    
    static public int GetTargetScore(int id)
    {
        int ret = 0;
        List<TechnicalBattleRewardElement> data = GlobalResources.GLOBAL_RESOURCES.technicalBattleRewardData.find(id);

        int prevRank = 0;
        // Keeps the judge of the entry with the highest rank, and only a strictly greater rank
        // replaces it. With ranks 1, 3, 2 and judges 100, 300, 200, the result is 300. Ranks of 0
        // or below never win, and an empty list returns 0.
        foreach (TechnicalBattleRewardElement itr in data)
        {
            if (prevRank < itr.rank)
            {
                ret = itr.judge;
                prevRank = itr.rank;
            }
        }
        return ret;
    }

    /// <summary>
    /// ベストスコアのテキストを返す
    /// </summary>
    static public string GetBestScoreText(TechnicalBattleElement.Type type, int score)
    {
        string text = string.Empty;

        // The placeholder text is chosen by type first, so a negative score shows it. The lookups
        // below return -1 when there is no record.
        if (TechnicalBattleElement.Type.Rush == type
            || TechnicalBattleElement.Type.BossRush == type)
        {
            text = Module.gxo<string>(747300256u);
        }
        else
        {
            text = Module.gxo<string>(2305911366u);
        }

        if (0 > score)
        {
            return text;
        }

        if (TechnicalBattleElement.Type.Rush == type
            || TechnicalBattleElement.Type.BossRush == type)
        {
            text = score.ToString() + StringTable.GetStringTable(StringTable.TableData._959_SharedStringTable_85);
        }
        else
        {
            // Time-based scores go through the millisecond overload, so 90000 prints 01:30:00. A
            // score of 0 is formatted too, as 00:00:00.
            text = GetCountTimeText(score);
        }

        return text;
    }

    public int GetMyBestScore(int id)
    {
        // -1 marks no clear record for this id, and GetBestScoreText shows its placeholder for it.
        int ret = -1;
        System.Nullable<TechnicalBattleClearInfo> clearInfo = GetClearInfo(id);
        if (clearInfo != null) 
        {
            ret = clearInfo.Value.best_score;
        }

        return ret;
    }

    public int GetTotalBestScore(int id)
    {
        int ret = -1;
        // Uses the first entry with this id. Count-based types take max_score and time-based types
        // take min_score; a type outside the four cases leaves -1.
        foreach (TechnicalBattleBestRankingInfo itr in m_TotalBestScoreList)
        {
            if (itr.id == id)
            {
                //タイプのチェック
                TechnicalBattleElement elem = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(id);
                switch (elem.type)
                {
                    case (int)TechnicalBattleElement.Type.Rush:
                        {
                            ret = itr.max_score;
                        }
                        break;
                    case (int)TechnicalBattleElement.Type.BossRush:
                        {
                            ret = itr.max_score;
                        }
                        break;
                    case (int)TechnicalBattleElement.Type.FreeWay:
                        {
                            ret= itr.min_score;
                        }
                        break;
                    case (int)TechnicalBattleElement.Type.Quick:
                        {
                            ret = itr.min_score;
                        }
                        break;
                }
                break;
            }
        }

        return ret;
    }

    public int GetPastTotalBestScore(int id)
    {
        int ret = -1;
        // Unlike GetTotalBestScore, this loop does not stop at the first match, so the last entry
        // with the id decides the result.
        foreach(TechnicalBattleBestRankingInfo itr in m_PastTotalBestScoreList)
        {
            if (itr.id == id)
            {
                //タイプのチェック
                TechnicalBattleElement elem = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(id);
                switch ((TechnicalBattleElement.Type)elem.type)
                {
                    case TechnicalBattleElement.Type.Rush:
                        {
                            ret = itr.max_score;
                        }
                        break;
                    case TechnicalBattleElement.Type.BossRush:
                        {
                            ret = itr.max_score;
                        }
                        break;
                    case TechnicalBattleElement.Type.FreeWay:
                        {
                            ret = itr.min_score;
                        }
                        break;
                    case TechnicalBattleElement.Type.Quick:
                        {
                            ret = itr.min_score;
                        }
                        break;
                }
            }
        }

        return ret;
    }

    public TechnicalBattleClearInfo? GetClearInfo(int id)
    {
        // Returns null when the id has no clear record, and the first match otherwise. Records
        // appear only after the callback from UpdateClearDungeonInfo has run.
        TechnicalBattleClearInfo? ret = null;
        foreach (TechnicalBattleClearInfo itr in m_ClearInfoList)
        {
            if (itr.id == id)
            {
                ret = itr;
                break;
            }
        }

        return ret;
    }

    public void Close() 
    {
        // Hides and destroys the room-select menu, destroys this manager's object, and removes any
        // connect dialog left open.
        RoomSelectMenu.gameObject.SetActive(false);
        Destroy(RoomSelectMenu.gameObject);
        Destroy(this.gameObject);
        CommonUtilBase.DeleteConnectDialog();
    }


    /// <summary>
    /// Reports through res whether the dungeon may be entered as far as its key item is concerned,
    /// showing dialogs as needed.
    /// </summary>
    public IEnumerator CheckHaveKeyItem(System.Action<bool> res,TechnicalBattleElement dungeonInfo,bool isRecruit)
    {
        //鍵アイテムが不要な場合は通過
        if (0 == dungeonInfo.key_Item)
        {
            res(true);
            yield break;
        }

        // Dungeons where only the creator consumes skip the check only when recruiting; CheckCreateRoom passes false,
        // so the check still applies there.
        if (dungeonInfo.consumeType == TechnicalBattleElement.ConsumeType.CREATOR && isRecruit)
        {
            res(true);
            yield break;
        }

        ItemElement ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonInfo.key_Item);
        bool ret_flag = false;
        List<InventoryListResponsePacket.Bag> itemList = BagItem;

        // Only the first bag entry with the key's item number is checked, and it counts only when
        // not locked. A missing or locked key leads to the notice below.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemNo == dungeonInfo.key_Item) 
            {
                ret_flag = !itemList[i].locked;
                break;
            }
        }

        if (!ret_flag)
        {
            //中へ入ることは出来ません
            OkWindowExec okWindow = OkWindowExec.Create(
                (flag) => {
                    return;
                },
                StringTable.GetStringTable(StringTable.TableData._2952_SharedStringTable_24),
                string.Format(StringTable.GetStringTable(StringTable.TableData._962_SharedStringTable_86), ItemInfo.jpName)
                );

            // Waits until the OK window is destroyed. A destroyed Unity object compares equal to
            // null, so the loop ends when the dialog closes.
            while (okWindow != null)
            {
                yield return null;
            }

            res(false);
            yield break;
        }

        //使用確認
        bool isUse = false;
        var yesno = YesNoExec.Create(
                               (arg1) => { isUse = arg1 ; }
                               , StringTable.GetStringTable(StringTable.TableData._173_SharedStringTable_30)
                               , string.Format(StringTable.GetStringTable(StringTable.TableData._963_SharedStringTable_87), ItemInfo.jpName)
                               );

        // The yes/no callback stores the answer before the dialog goes away, so res gets the
        // player's choice. Declining returns false, the same as a missing key.
        while (yesno != null)
        {
            yield return null;
        }

        res(isUse);
    }

    /// <summary>
    /// Unlike CheckHaveKeyItem, this ignores the locked flag and only tests whether the item is in
    /// the loaded bag.
    /// </summary>
    public bool CheckKeyItem(int keyItemID)
    {
        for (int i = 0; i < m_BagItemList.Count; i++)
        {
            if (keyItemID == m_BagItemList[i].itemNo)
            {
                return true;
            }
        }

        return false;
    }

    static public IEnumerator CheckCreateRoom(System.Action<GameConstants.WindowResult> res, GameObject prevWnd, TechnicalBattleElement selectTechInfo, RoutineCampaignElement campaignElement, int startWaitTime, int limitLvLow, int limitLvHigh, int limitReincarnationLow, int limitReincarnationHigh, bool isNotification,recruitType recruitType = recruitType.All,int combatMin = 0,int combatMax = 1000000000)
    {
        // A null campaign is sent as id 0.
        int campaignId = campaignElement == null ? 0 : campaignElement.id;

        //レベル制限
        if (TechBattleManager.Inst.PlayerLevel < limitLvLow
            || TechBattleManager.Inst.PlayerLevel > limitLvHigh)
        {
            // The level window has no callback. The coroutine waits until it closes, then reports
            // Back.
            OkWindowExec okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData._958_SharedStringTable_84), StringTable.GetStringTable(StringTable.TableData._91_SharedStringTable_88));
            yield return new WaitWhile(() => okw != null);
            res(GameConstants.WindowResult.Back);
            yield break;
        }

        //鍵アイテムの所持確認
        bool isPossessionKeyItem = false;
        yield return TechBattleManager.Inst.CheckHaveKeyItem((isPossession) =>
        {
            isPossessionKeyItem = isPossession;
        }, selectTechInfo, false);

        // A missing key or a declined key use ends here with Back, before the connect dialog is
        // shown.
        if (false == isPossessionKeyItem)
        {
            res(GameConstants.WindowResult.Back);
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        int possessionDP = 0;
        // DP is fetched fresh from the server rather than taken from m_TryNum, so the check uses
        // the current value.
        yield return CommonApi.GetCharaStatusStart((status) =>
        {
            possessionDP = status.inAdventurePoint;
        });

        int campaignDP = 0;

        // With a campaign, the cost is cost_dp times dpMagnification, rounded down: a cost of 3 at
        // 1.5 becomes 4.
        if (campaignElement == null)
        {
            // キャンペーン指定がなければ指定のDPを設定
            campaignDP = selectTechInfo.cost_dp;
        }
        else
        {
            // キャンペーン指定があればDPに倍率をかけて設定
            campaignDP = Mathf.FloorToInt(selectTechInfo.cost_dp * campaignElement.dpMagnification);
        }

        // 挑戦回数が足りない場合は回復ウィンドウを出す
        if (possessionDP < campaignDP)
        {
            // The dialog is removed before the repair flow opens. res gets Back only when that
            // flow calls dst.
            CommonUtilBase.DeleteConnectDialog();
            yield return TechBattleManager.Inst.CreateDPRepairWindow(prevWnd, true, () =>
            {
                res(GameConstants.WindowResult.Back);
            });
            yield break;
        }

        //ルームを作成する
        ServerApiResult resultSever = ServerApiResult.GAMEAPIRESULT_FAIL;
        // The result starts as failure, so a request whose callback never sets it counts as
        // failed.
        yield return TechBattleManager.CreateRoom((serverRes) =>
        {
            resultSever = serverRes;
        }, selectTechInfo, startWaitTime, limitLvLow, limitLvHigh, limitReincarnationLow, limitReincarnationHigh, recruitType, campaignId,combatMin,combatMax);

        CommonUtilBase.DeleteConnectDialog();

        if (resultSever == ServerApiResult.GAMEAPIRESULT_OK)
        {
            //募集をチャットで告知する
            if (isNotification && recruitType != recruitType.All)
            {
                // The chat notice is sent only for Party or Guild recruiting, and goes to the
                // matching channel.
                CommonApi.ChatSay(recruitType == recruitType.Party ? ChatType.PARTY : ChatType.GUILD, StringTable.GetStringTable(StringTable.TableData._953_SharedStringTable_85));
            }

            OkWindowExec.Create(
            (isOK) => {
                // Entering the room and reporting Battle happen only when the OK window reports
                // true.
                if (!isOK) return;
                TechBattleManager.Inst.EnteringRoom(() => {
                    res(GameConstants.WindowResult.Battle);
                });
            },
            StringTable.GetStringTable(StringTable.TableData._173_SharedStringTable_30),
            StringTable.GetStringTable(StringTable.TableData._954_SharedStringTable_83)
            );
        }
        else
        {
            //ルームを作れなかった場合は元の画面に戻る
            yield return TechBattleManager.Inst.StartCoroutine(GuildManager.CreateOkWindowTask(
                StringTable.GetStringTable(StringTable.TableData._958_SharedStringTable_84),
                StringTable.GetStringTable(StringTable.TableData._191_SharedStringTable_92)));

            // On failure, the coroutine waits for the error window through Inst's StartCoroutine,
            // then reports Back.
            res(GameConstants.WindowResult.Back);
        }
    }

    static public IEnumerator CreateRoom(System.Action<ServerApiResult> res,TechnicalBattleElement selectTechInfo, int startWaitTime, int limitLvLow, int limitLvHigh, int limitReincarnationLow, int limitReincarnationHigh,recruitType type,int campaignId,int combatMin = 0,int combatMax = 1000000000)
    {
        // A participationNum of 0 means the course default: a Multi dungeon gets 6 and a Guild one
        // gets 0. Party and Guild recruit types become the two flags, All sends both as false, and
        // the two string arguments are empty.
        int maxMember = selectTechInfo.participationNum == 0 ? GetMaxJoinMember((TechnicalBattleElement.Course)selectTechInfo.course) : selectTechInfo.participationNum;
        yield return CommonApi.TechnicalBattleMakeRoomStart((result) =>
        {
            res(result);
        }, selectTechInfo.map_no, maxMember, selectTechInfo.limit_time, startWaitTime, string.Empty, string.Empty, selectTechInfo.id,limitLvLow, limitLvHigh,type == recruitType.Party ? true : false,type == recruitType.Guild ? true : false, limitReincarnationLow, limitReincarnationHigh, campaignId,combatMin,combatMax);
    }

    public void EnteringRoom(System.Action dst)
    {
        // Runs the static task as a coroutine of this manager, so it stops if this object is
        // destroyed.
        StartCoroutine(EnteringRoomTask(dst));
    }
    static public IEnumerator EnteringRoomTask(System.Action dst)
    {
        long room = 0;
        CommonUtilBase.CreateConnectDialog();
        // Lists rooms with argument 0 and keeps the id from the callback. If the callback never
        // runs, room stays 0, and 0 is what PvpEnterMap receives.
        var waiter = CommonApi.TechnicalBattleListRoomStart((id, infos) => { room = id; }, 0);
        yield return waiter;

        CommonUtilBase.DeleteConnectDialog();
        CommonApi.PvpEnterMap(room);
        // The current channel field is recorded as the last entered field, and isAuthorFirstEnter
        // is raised before dst runs, so dst sees both.
        NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
        TechBattleRoomController.isAuthorFirstEnter = true;
        if (dst != null)
            dst();
    }
}
