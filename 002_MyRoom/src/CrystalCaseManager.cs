/*
 * Runs the crystal case screen. A static factory spawns the UI prefab, records the open mode and
 * the state to show first, and Start runs the Init coroutine. Init checks whether the case is
 * unlocked, then loads from the server the case contents, the eligible bag and warehouse
 * equipment, character status, item status and the added-status totals. It builds the three menus
 * once and then calls ChangeState, which switches the active menu and, for the ReInit states,
 * reruns Init before switching. The menus read the lists through array copies and ask the filter
 * coroutines for lists scored by random-status and soul-gem bonuses. Closing destroys the
 * GameObject, and OnDestroy removes the menus and passes m_return to m_Result when it is set.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UGUI;
/// <summary>
/// クリスタルケースマネージャー
/// </summary>
public class CrystalCaseManager : MonoBehaviour {
    /// <summary>
    /// Public and static, so a change made by any reader is seen by every other reader for the rest
    /// of the session.
    /// </summary>
    public static int DISP_MAX = 5;                 //クリスタルケースで一度に表示する数
    /// <summary>
    /// Holds the live instance. Both factories replace it, and OnDestroy clears it only while it
    /// still points at the object being destroyed. Init callbacks call ChangeState through it
    /// rather than through this.
    /// </summary>
    public static CrystalCaseManager inst = null;
    /// <summary>
    /// The menus are created once by the first Init that reaches menu creation and are reused by
    /// every re-init. They are separate objects, so OnDestroy destroys them by hand.
    /// </summary>
    private CrystalCaseSelectMenu m_CrystalCaseSelectMenu = null;
    private CrystalCaseItemSelectMenu m_CrystalCaseItemSelectMenu = null;
    private CrystalCaseItemRestoreMenu m_CrystalCaseItemRestoreMenu = null;
    /// <summary>
    /// Each access copies the backing list into a new array. Callers cannot change the list itself,
    /// but the elements are shared class instances, and the array does not follow later reloads.
    /// </summary>
    public CostItemInfo[] BagCostItemList { get { return m_bagCostItemList.ToArray(); } }
    public CostItemInfo[] WareHouseCostItemList { get { return m_warehouseCostItemList.ToArray(); } }
    public CrystalItemInfo[] CrystalItemList { get { return m_crystalItemList.ToArray(); } }
    /// <summary>
    /// Filled from the ListupCrystalCaseStart callback. It stays 0 until the first Init has loaded
    /// the case.
    /// </summary>
    public int CrystalItemListCapacity { get { return m_crystalItemListCapacity; } }
    /// <summary>
    /// Formats of the case menus' titles ({0} the menu name) and of the stored count ({0} count,
    /// {1} capacity): the hidden wordings the element case menus use as well.
    /// </summary>
    public string TitleFormat { get { return Module.Get<string>(2689137323u); } }
    public string AmountFormat { get { return Module.Get<string>(2264253612u); } }
    /// <summary>
    /// Null until Init has exchanged the ChrStat packet. Every ReInit state replaces it with a
    /// fresh response.
    /// </summary>
    public ChrStatResponsePacket ChrStatPacket { get { return m_chrStatPacket; } }
    public GetItemStatusInfoListResponse ItemStatusListPacket { get { return m_itemStatusListPacket; } }
    /// <summary>
    /// m_costBag is a value-type field, so this returns the itemUniqueNo of whatever copy the field
    /// currently holds.
    /// </summary>
    public long CostItemUniqueID { get { return m_costBag.itemUniqueNo; } }
    /// <summary>
    /// Set by the selection callback that Init passes to CrystalCaseSelectMenu.Create.
    /// </summary>
    public CrystalItemInfo SelectCrystalItem { get { return m_selectCrystalItem; } }
    /// <summary>
    /// Read once in Awake from SortFilterUtil and not changed afterwards.
    /// </summary>
    public bool IsUseNewFilterSort { get {return m_useNewFilterSort; } }
    public CompactDictionary<PullDownCategory, string> CatNameDic { get { return m_CatNameDic; } }
    public CompactDictionary<PullDownSort, string> SortNameDic { get { return m_SortNameDic; } }
    /// <summary>
    /// When Init runs with the unlock check, it waits until three seconds after this moment before
    /// loading the cost lists. The setter lets callers stamp the time an item was used.
    /// </summary>
    public DateTime ExpandItemUseTime { get { return this.m_expandItemUseTime; } set { this.m_expandItemUseTime = value; } }
    /// <summary>
    /// Text id passed with the NPC number to npcTextData.GetText in ReleaseCheck when the case is
    /// still locked.
    /// </summary>
    readonly byte TEXT_LOCK_UI = 1;      //まだ開放されてないよ
    /// <summary>
    /// Text id passed with the NPC number to npcTextData.GetText in ReleaseCheck when the case can
    /// be opened.
    /// </summary>
    readonly byte TEXT_UNLOCK_UI = 2;    //開放できるよ

  
    /// <summary>
    /// PlayerPrefs key prefix. OpenMessageCheck appends the player number, so each player number
    /// keeps its own shown-once flag.
    /// </summary>
    readonly string CRYSTALCASE_OPEN_MSG = "crystalcase_random_open_";

    /// <summary>
    /// 状態変更ハンドラ
    /// </summary>
    public enum State {
        /// <summary>
        /// Hides all three menus without closing the manager.
        /// </summary>
        None = 0,
        /// <summary>
        /// Shows the select menu in Npc mode. Both NPC factories start here after Init.
        /// </summary>
        NpcMain,
        NpcCrystallizeItemSelect,   //素材選択
        /// <summary>
        /// Each ReInit state reruns Init without the unlock check and then switches to the matching
        /// plain state through m_initAfterState.
        /// </summary>
        ReInitNpcCrystallizeItemSelect,
        NpcRestoreItemSelect,       //復元アイテム選択
        ReInitNpcRestoreItemSelect,
        ReInitNpcMain,

        /// <summary>
        /// Start state of the main-menu factory. It shows the select menu in Main mode.
        /// </summary>
        MainMenuMain,
        ReInitMainMenuMain,

        /// <summary>
        /// Sends the inspection notice and closes with m_return false.
        /// </summary>
        Close,
        /// <summary>
        /// Closes with m_return true and sends no notice.
        /// </summary>
        UseItemClose,
    }

    //生成するメニューの種類
    public enum CreateMode {
        /// <summary>
        /// Neither factory here sets CretateItemUse. In the shown code it only changes which
        /// locked-case dialog ReleaseCheck shows.
        /// </summary>
        CretateNpc = 0,
        CretateMain = 1,
        CretateItemUse = 2
    }


    //----------------------元になる情報-------------------------//
    /// <summary>
    /// バックから持ってきたアイテム情報
    /// クリスタルケースに入れれる手持ちのアイテム
    /// </summary>
    private List<CostItemInfo> m_bagCostItemList = new List<CostItemInfo>();
    /// <summary>
    /// 倉庫から持ってきたアイテム
    /// クリスタルケースに入れれる倉庫のアイテム
    /// </summary>
    private List<CostItemInfo> m_warehouseCostItemList = new List<CostItemInfo>();
    /// <summary>
    /// クリスタルケースに入っているアイテム
    /// </summary>
    private List<CrystalItemInfo> m_crystalItemList = new List<CrystalItemInfo>();
    /// <summary>
    /// クリスタルアイテムの最大数
    /// </summary>
    private int m_crystalItemListCapacity = 0;

    /// <summary>
    /// キャラクタステータス
    /// </summary>
    private ChrStatResponsePacket m_chrStatPacket = null;
    /// <summary>
    /// アイテムステータスリスト
    /// </summary>
    private GetItemStatusInfoListResponse m_itemStatusListPacket = null;
    /// <summary>
    /// アイテム錬成時にプレイヤーが得るステータス
    /// </summary>
    private CrystalCaseGetAddStatusResponse m_addStatusPacket = null;
    //=================================================
    private CreateMode m_createMode = CreateMode.CretateNpc;
    //初期化後に遷移する状態
    private State m_initAfterState = State.None;
    //Npc番号
    private int m_npcNo = 0;
    ///終了する際のアイテムの情報
    private CrystalItemInfo m_selectCrystalItem = null;
    //終了時に返すもの
    private bool m_return = true;
    //こっちが決定押された時
    private Action<bool> m_Result = null;

    /// <summary>
    /// A value-type field: reads and writes of it copy the whole struct.
    /// </summary>
    private InventoryListResponsePacket.Bag m_costBag;
    /// <summary>
    /// Copied from SortFilterUtil in Awake and exposed through IsUseNewFilterSort.
    /// </summary>
    private bool m_useNewFilterSort = false;
    //リスト化したカテゴリ
    private CompactDictionary<PullDownCategory, string> m_CatNameDic = null;
    //リストかしたソート
    private CompactDictionary<PullDownSort, string> m_SortNameDic = null; 
    /// <summary>
    /// Set by ReInitNpcCrystallizeItemSelect and passed once to the item select menu's InitInfo.
    /// ChangeState then clears it, so a later plain entry passes false.
    /// </summary>
    private bool isReInitCrystal = false;
    /// <summary>
    /// Restore-menu counterpart of isReInitCrystal. It is set by ReInitNpcRestoreItemSelect and
    /// cleared after one InitInfo call.
    /// </summary>
    private bool isReInitRestore = false;

    //拡張アイテムを使用した時刻
    private DateTime m_expandItemUseTime;

    /// <summary>
    /// 概要：管理クラスをGameOjectにアタッチし有効化する
    /// 引数：NPC番号
    /// 戻値：クリスタルケースマネージャー
    /// </summary>
    public static CrystalCaseManager CreateNPC(int npcNo) {   //ゲーム内から呼べる
        //表示中なら作り直す
        if (inst != null) {
            // The whole GameObject is destroyed here. Its OnDestroy tears down its menus and
            // leaves inst alone, as inst already points at the new UI by then.
            Destroy(inst.gameObject);
        }
        // UI
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CrystalCase/CrystalCaseManager");
        // The prefab must carry this component, or inst becomes null and the field writes below
        // fail.
        inst = obj.GetComponent<CrystalCaseManager>();

        // These assignments run after the prefab's Awake but before its Start, so the Init started
        // from Start sees the mode, the NPC number and the first state.
        inst.m_createMode = CreateMode.CretateNpc;
        
        inst.m_npcNo = npcNo;
        // Start passes this state to ChangeState once Init succeeds.
        inst.m_initAfterState = State.NpcMain;
        
        return inst;
    }
    /// <summary>
    /// メニューUIから開くように
    /// </summary>
    /// <returns></returns>
    public static CrystalCaseManager CreateMainMenu() {
        //表示中なら作り直す
        if (inst != null) {
            // Same replacement as in CreateNPC. The old object's OnDestroy runs later and leaves
            // the new inst untouched.
            Destroy(inst.gameObject);
        }
        // UI
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CrystalCase/CrystalCaseManager");
        inst = obj.GetComponent<CrystalCaseManager>();

        // Main mode makes Init hide the main UI and makes OnDestroy show it again.
        inst.m_createMode = CreateMode.CretateMain;
        inst.m_initAfterState = State.MainMenuMain;
        
        // With 0, ReleaseCheck shows no NPC dialogs, because those need a positive number.
        inst.m_npcNo = 0;

        return inst;
    }

    void Awake() {
        // Decides whether the menus use the newer filter and sort UI for this screen.
        m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_CRYSTAL_CASE);
        //dictionaryのset
        m_CatNameDic = new CompactDictionary<PullDownCategory, string>();
        // Builds the category dropdown labels from string table entries. Every PullDownCategory
        // value, All included, gets a label.
        m_CatNameDic.Add(PullDownCategory.Hp, StringTable.GetStringTable((StringTable.TableData)1307));
        m_CatNameDic.Add(PullDownCategory.Sp, StringTable.GetStringTable((StringTable.TableData)1308));
        m_CatNameDic.Add(PullDownCategory.MinAtk, StringTable.GetStringTable((StringTable.TableData)1309));
        m_CatNameDic.Add(PullDownCategory.MaxAtk, StringTable.GetStringTable((StringTable.TableData)1310));
        m_CatNameDic.Add(PullDownCategory.MinMatk, StringTable.GetStringTable((StringTable.TableData)1311));
        m_CatNameDic.Add(PullDownCategory.MaxMatk, StringTable.GetStringTable((StringTable.TableData)1312));
        m_CatNameDic.Add(PullDownCategory.Def, StringTable.GetStringTable((StringTable.TableData)1289));
        m_CatNameDic.Add(PullDownCategory.Mdef, StringTable.GetStringTable((StringTable.TableData)1290));
        m_CatNameDic.Add(PullDownCategory.Str, StringTable.GetStringTable((StringTable.TableData)1282));
        m_CatNameDic.Add(PullDownCategory.Vit, StringTable.GetStringTable((StringTable.TableData)1284));
        m_CatNameDic.Add(PullDownCategory.Int, StringTable.GetStringTable((StringTable.TableData)1283));
        m_CatNameDic.Add(PullDownCategory.Men, StringTable.GetStringTable((StringTable.TableData)1285));
        m_CatNameDic.Add(PullDownCategory.Dex, StringTable.GetStringTable((StringTable.TableData)1286));
        m_CatNameDic.Add(PullDownCategory.All, StringTable.GetStringTable((StringTable.TableData)200));

        m_SortNameDic = new CompactDictionary<PullDownSort, string>();
        // PullDownSort.NONE gets no label, so a dropdown built from this dictionary offers only
        // the three real orders.
        m_SortNameDic.Add(PullDownSort.OLDER, StringTable.GetStringTable((StringTable.TableData)4624));
        m_SortNameDic.Add(PullDownSort.CATEGORY, StringTable.GetStringTable((StringTable.TableData)4625));
        m_SortNameDic.Add(PullDownSort.Alphabet_Asc , StringTable.GetStringTable((StringTable.TableData)4626));

        //クリスタルケース限定アイテム使用時に前回使用から3秒立っていないと次の使用ができない
        this.m_expandItemUseTime = new DateTime();
    }

    /// <summary>
    /// Init runs with the unlock check. If that check fails, Init closes the screen and never calls
    /// the callback, so m_initAfterState is only applied on success.
    /// </summary>
    void Start() {
        StartCoroutine(Init(() => {
            inst.ChangeState(this.m_initAfterState);
        }, true));
    }

    /// <summary>
    /// Cleanup runs whatever destroyed the object: Close, UseItemClose or a factory replacing the
    /// instance.
    /// </summary>
    void OnDestroy() {
        // By the time a factory's Destroy takes effect, inst already holds the new object, so this
        // guard keeps the new reference.
        if (inst == this) {
            inst = null;
        }
        // Undoes the MainUIVisible = false that Init sets in main-menu mode. This also happens
        // when the unlock check failed.
        if (this.m_createMode == CreateMode.CretateMain) {
            UIManager.MainUIVisible = true;
        }
        // The menus were made by their own Create calls and are not children destroyed with this
        // object, so each one is removed here.
        if (this.m_CrystalCaseSelectMenu != null) {
            Destroy(this.m_CrystalCaseSelectMenu.gameObject);
        }
        if (this.m_CrystalCaseItemSelectMenu != null) {
            Destroy(this.m_CrystalCaseItemSelectMenu.gameObject);
        }
        if (this.m_CrystalCaseItemRestoreMenu != null) {
            Destroy(this.m_CrystalCaseItemRestoreMenu.gameObject);
        }
        // m_return starts true. Only the Close state sets it to false before the object is
        // destroyed.
        if(this.m_Result != null) {
            this.m_Result(m_return);
        }
    }


    /// <summary>
    /// dst runs only after every load step finishes and the menus exist. release_check is true only
    /// for the first run from Start.
    /// </summary>
    IEnumerator Init(Action dst, bool release_check) {
        // Hides the main UI before the unlock check, so it stays hidden while the locked dialog is
        // shown.
        if (m_createMode == CreateMode.CretateMain) {
            UIManager.MainUIVisible = false;
        }

        if (release_check) {
            //解放されていなければ閉じる
            bool release = false;
            // ReleaseCheck finishes only after any dialog it opened has been closed.
            yield return ReleaseCheck(ret => { release = ret; });
            if (!release) {
                // Close does not touch the menus, so it is safe here while they are still null.
                ChangeState(State.Close);
                yield break;
            }
        }

        CommonUtilBase.CreateConnectDialog();

        // The case contents load first because OpenMessageCheck reads CrystalItemList to decide
        // whether to show its message.
        yield return GetCrystallizeItemList();

        if (release_check) {
            // The connect dialog is removed so the first-open message and the cooldown wait are
            // not covered by it.
            CommonUtilBase.DeleteConnectDialog();
            yield return OpenMessageCheck();

            // Remaining cooldown. If the expand item was stamped 1.2 s ago, this is 3 - 1.2 = 1.8
            // s and the coroutine waits 1.8 s. The default DateTime from Awake gives a large
            // negative span, so there is no wait.
            TimeSpan timeTotalDelay = m_expandItemUseTime.AddSeconds(3) - DateTime.Now;
            if (0 < timeTotalDelay.TotalSeconds) {
                // Caps the wait at three seconds, even if the stamp lies in the future.
                float secondTotalDelay = Mathf.Min(3, (float)timeTotalDelay.TotalSeconds);
                yield return new WaitForSeconds(secondTotalDelay);
            }
            CommonUtilBase.CreateConnectDialog();
        }

        // Bag and warehouse candidates are reloaded on every run, so ReInit states pick up items
        // moved by the last action.
        yield return GetCostItemList();
        yield return GetCostItemListInWareHouse();

        // Character status and item status are kept only for the menus to read through
        // ChrStatPacket and ItemStatusListPacket.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                x => { m_chrStatPacket = x; },
                new ChrStatRequestPacket());
        yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>(
                x => { m_itemStatusListPacket = x; },
                new GetItemStatusListRequest());

        // Provides the totals that GetTotalAddStatusString and GetSoulGemTotalAddStatusString
        // format. Those methods need this to have completed.
        yield return CommonApi.CrystalCaseGetAddStatusStart(
            x => { m_addStatusPacket = x; });

        CommonUtilBase.DeleteConnectDialog();
        
        // The menus are created only on the first run. Re-inits reuse them and only ChangeState
        // re-initializes their contents.
        if (m_CrystalCaseSelectMenu == null) {
            // Stores the item chosen in the select menu so SelectCrystalItem can expose it.
            m_CrystalCaseSelectMenu = CrystalCaseSelectMenu.Create((obj) => {
                m_selectCrystalItem = obj;
            });
        }
        if (m_CrystalCaseItemSelectMenu == null) {
            m_CrystalCaseItemSelectMenu = CrystalCaseItemSelectMenu.Create();
        }
        if (m_CrystalCaseItemRestoreMenu == null) {
            m_CrystalCaseItemRestoreMenu = CrystalCaseItemRestoreMenu.Create();
        }

        // Start and the ReInit states pass a callback that switches to m_initAfterState.
        dst();
    }


    /// <summary>
    /// Rebuilds the bag list of equipment that may be put into the case. The list is cleared first,
    /// so a re-init does not add duplicates.
    /// </summary>
    IEnumerator GetCostItemList() {
        m_bagCostItemList.Clear();

        InventoryListResponsePacket.Bag[] bagItemList = null;
        yield return CommonApi.GetInventoryItemListStart(
            list => {
                bagItemList = list.inBag;
            });

        EquipListResponsePacket eqListPacket = null;
        yield return CommonUtil.GetEquipList(list => {
            eqListPacket = list;
        });

        // Index starts at 1 and counts only accepted items. If a bag holds five items and the 2nd
        // and 4th are rejected, the 1st, 3rd and 5th get 1, 2 and 3.
        int index = 1;

        foreach (var item in bagItemList) {
            var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            // Items with no master data entry are skipped silently.
            if (ele != null) {
                //装備中でない装備品のみ入れられる
                if (ele.isEquipItem && !ele.isAvatar && !ele.isJewel
                    && ele.equipLv <= CrystalCaseUtil.GetCrystalCaseLimitEquipLv()
                    && !item.locked
                    && Array.FindIndex(eqListPacket.inEquipItemList, obj => obj == item.itemUniqueNo) < 0) {
                    // Accepted only if it is equipment, not avatar, not jewel, at or below the
                    // case's equip level limit, not locked, and its unique number is not in the
                    // equipped list.
                    m_bagCostItemList.Add(new CostItemInfo(index, ele, item, null, null));
                    index++;
                }
            }
        }
        bagItemList = null;
    }

    /// <summary>
    /// Same filter as the bag list, without the equipped-item check. Indices restart at 1 in this
    /// list.
    /// </summary>
    IEnumerator GetCostItemListInWareHouse() {
        m_warehouseCostItemList.Clear();

        InventoryListResponsePacket.Bag[] warehouseList = null;
        yield return CommonApi.ListupGarageStart(
            (list, num) => {
                warehouseList = list;
            });

        int index = 1;
        
        foreach (var item in warehouseList) {
            var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

            if (ele != null) {
                //装備品のみ入れられる
                if (ele.isEquipItem && !ele.isAvatar && !ele.isJewel
                    && ele.equipLv <= CrystalCaseUtil.GetCrystalCaseLimitEquipLv()
                    && !item.locked) {
                    // Indices continue from 1 over accepted warehouse items only, just as in the
                    // bag list.
                    m_warehouseCostItemList.Add(new CostItemInfo(index, ele, item, null, null));
                    index++;
                }
            }
        }
        warehouseList = null;
    }

    /// <summary>
    /// Rebuilds the case contents and capacity. WeaponInfo and ClothInfo stay null until
    /// GetAddStatusValues fills them.
    /// </summary>
    IEnumerator GetCrystallizeItemList() {
        m_crystalItemList.Clear();

        InventoryListResponsePacket.Bag[] itemList = null;
        // The callback sets the capacity as well as the list, so it is refreshed on every reload.
        yield return CommonApi.ListupCrystalCaseStart(
            (list, cap) => {
                itemList = list;
                m_crystalItemListCapacity = cap;
            });

        // A null list leaves the case list empty, while any capacity the callback set is kept.
        if (itemList != null) {
            int index = 1;

            foreach (var item in itemList) {
                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

                if (ele != null) {
                    // Stores the item number and the Bag copy from the response. Items missing
                    // from itemData are skipped and take no index.
                    m_crystalItemList.Add(new CrystalItemInfo(item.itemNo, index, ele, item, null, null));
                    index++;
                }
            }
        }
    }



    /// <summary>
    /// クリスタルケース内のアイテム情報を取得する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="bag"></param>
    /// <param name="ele"></param>
    /// <returns></returns>
    public IEnumerator GetItemUniqueInfo(Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null) {
        // The callback reports enable true only for weapons and for armor that is not a jewel. Any
        // other item, or one with no master data, gets false and two nulls without a server call.
        ItemInfoWeaponResponsePacket wep = null;
        ItemInfoClothingResponsePacket cloth = null;
        bool enable = false;
        // The caller may pass the element it already has, which saves this lookup.
        if (ele == null) {
            ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
        }
        if (ele != null) {
            if (ele.isWeapon) {
                enable = true;
                // Only one of the two packets is fetched. The other stays null, which is how
                // ToFullItem tells weapons and armor apart.
                yield return CommonUtil.GetWeaponUniqueInfo(bag.itemUniqueNo, (uniID, wepPacket) => {
                    wep = wepPacket;
                });
            } else if (ele.isArmor && !ele.isJewel) {
                enable = true;
                yield return CommonUtil.GetClothUniqueInfo(bag.itemUniqueNo, (uniID, clothPacket) => {
                    cloth = clothPacket;
                });
            }
        }

        // dst is called exactly once, after any server fetch has finished.
        dst(enable, wep, cloth);
    }
    /// <summary>
    /// Synchronous counterpart of GetItemUniqueInfo. It builds the packets from the bag's own
    /// fields instead of asking the server and calls dst before returning.
    /// </summary>
    public void GetItemUniqueInfoNotServer(Action < bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket > dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null)
    {
        ItemInfoWeaponResponsePacket wep = null;
        ItemInfoClothingResponsePacket cloth =null;
        bool enable = false;
        if (ele == null)
        {
            ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
        }
        if (ele != null)
        {
            if (ele.isWeapon)
            {
                enable = true;
                // bag is a by-value parameter, so anything the helper writes through ref stays in
                // this local copy and never reaches the caller.
                wep = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
            }
            else if (ele.isArmor && !ele.isJewel)
            {
                enable = true;
                cloth = CommonUtil.GetDisguiseClothUniquePacket(bag);
            }
        }

        dst(enable, wep, cloth);

    }


    /// <summary>
    /// 解放できるかをみる
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public IEnumerator ReleaseCheck(Action<bool> dst) {
        // The result is false only when CrystalCaseEnableCheck fails. Each dialog opened here is
        // waited on until it is destroyed, and only then is dst called.
        bool release = true;
        var npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_npcNo).name;

        //解放できるかを見る
        if (CrystalCaseUtil.CrystalCaseEnableCheck()) {
            // NPC mode with a positive NPC number shows the NPC's unlock line before the case
            // opens.
            if (m_createMode == CreateMode.CretateNpc && m_npcNo > 0) {
                var unlockWindow = UGUI.PagedMessageWindow.Create(null, 0f);
                unlockWindow.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.
                    GetText(m_npcNo, TEXT_UNLOCK_UI), npcName);
                // A destroyed Unity object compares as false, so this loop ends when the window
                // closes itself.
                while (unlockWindow) {
                    yield return null;
                }
            }
        } else {
            // Which locked-case dialog appears depends on the mode. NPC mode with NPC number 0
            // shows nothing and closes at once.
            release = false;
            if (m_createMode == CreateMode.CretateNpc && m_npcNo > 0) {
                var lockWindow = UGUI.PagedMessageWindow.Create(null, 0f);
                lockWindow.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(m_npcNo, TEXT_LOCK_UI), npcName);
                while (lockWindow) {
                    yield return null;
                }
            } else if (m_createMode == CreateMode.CretateMain) {
                // Main-menu mode shows an OK dialog with the level at which the case unlocks. The
                // result callback does nothing, so only closing matters.
                OkWindowExec okWindowExec = OkWindowExec.Create(
                    (bool res) => {  },
                    StringTable.GetStringTable((StringTable.TableData)4432), string.Format(StringTable.GetStringTable((StringTable.TableData)4445), CrystalCaseUtil.GetCrystalCaseReleaseLv()));//クリスタルケース解放
                while (okWindowExec) {
                    yield return null;
                }
            } else if (m_createMode == CreateMode.CretateItemUse) {
                // Item-use mode joins two table lines: a notice, then the same unlock-level line
                // the main-menu dialog uses.
                var mesage = string.Empty;
                mesage += StringTable.GetStringTable((StringTable.TableData)4446);
                mesage += "\n";
                mesage += string.Format(StringTable.GetStringTable((StringTable.TableData)4445), CrystalCaseUtil.GetCrystalCaseReleaseLv());
                OkWindowExec releaseWindowExec = OkWindowExec.Create(
                    (bool res) => {  },
                    StringTable.GetStringTable((StringTable.TableData)261), mesage);//解放
                while (releaseWindowExec) {
                    yield return null;
                }
            }
        }

        // Init closes the screen when this is false.
        dst(release);
    }

    public IEnumerator OpenMessageCheck()
    {
        // For player number 7 the key is "crystalcase_random_open_7". The default -1 means this
        // player number has never opened the case.
        int status = PlayerPrefs.GetInt(CRYSTALCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, -1);
        if (status == -1)//初回のみ表示する
        {
            // The flag is written before the contents are checked. If the case is empty on the
            // first open, the message is never shown later.
            PlayerPrefs.SetInt(CRYSTALCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, 1);
            //クリスタルケースにアイテムがある場合のみ表示する
            if (this.CrystalItemList.Length > 0)
            {
                // Shown only on that first open with a non-empty case. The coroutine waits until
                // the window is closed.
                var okWindowExec = OkWindowExec.CreateLabelScrollMenu(
                        (bool res) => { },
                        StringTable.GetStringTable((StringTable.TableData)4447),
                        StringTable.GetStringTable((StringTable.TableData)4448) + "\n");
                while (okWindowExec)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// 錬成で得たステータスの合計を文字列で返す
    /// </summary>
    /// <returns></returns>
    public string GetTotalAddStatusString() {
        // Formats the heading and the fixed HP, SP, ATK, MATK, DEF and MDEF lines. ATK and MATK
        // appear as min～max ranges. Needs the m_addStatusPacket loaded by Init.
        string text = string.Format(string.Concat(new string[] {
            "{0}\n",
            StringTable.GetStringTable((StringTable.TableData)1307), " +{1}\n",
            StringTable.GetStringTable((StringTable.TableData)1308), " +{2}\n",
            StringTable.GetStringTable((StringTable.TableData)1287), " +{3}～{4}\n",
            StringTable.GetStringTable((StringTable.TableData)1288), " +{5}～{6}\n",
            StringTable.GetStringTable((StringTable.TableData)1289), " +{7}\n",
            StringTable.GetStringTable((StringTable.TableData)1290), " +{8}\n"
        }), new object[] {
            StringTable.GetStringTable((StringTable.TableData)4449),
            m_addStatusPacket.add_mhp,
            m_addStatusPacket.add_msp,
            m_addStatusPacket.add_min_atk,
            m_addStatusPacket.add_max_atk,
            m_addStatusPacket.add_min_matk,
            m_addStatusPacket.add_max_matk,
            m_addStatusPacket.add_def,
            m_addStatusPacket.add_mdef
        });
        // The five primary stats are appended only when positive, and "-" is added only when none
        // of them is. With add_str 3 and the others 0, one "+3" line is added and no "-".
        bool isNone = true;
        if (m_addStatusPacket.add_str > 0) {
            text += string.Format(StringTable.GetStringTable((StringTable.TableData)1282) + " +{0}\n", m_addStatusPacket.add_str);
            isNone = false;
        }
        if (m_addStatusPacket.add_vit > 0) {
            text += string.Format(StringTable.GetStringTable((StringTable.TableData)1284) + " +{0}\n", m_addStatusPacket.add_vit);
            isNone = false;
        }
        if (m_addStatusPacket.add_int > 0) {
            text += string.Format(StringTable.GetStringTable((StringTable.TableData)1283) + " +{0}\n", m_addStatusPacket.add_int);
            isNone = false;
        }
        if (m_addStatusPacket.add_men > 0) {
            text += string.Format(StringTable.GetStringTable((StringTable.TableData)1285) + " +{0}\n", m_addStatusPacket.add_men);
            isNone = false;
        }
        if (m_addStatusPacket.add_dex > 0) {
            text += string.Format(StringTable.GetStringTable((StringTable.TableData)1286) + " +{0}\n", m_addStatusPacket.add_dex);
            isNone = false;
        }
        if (isNone) {
            text += "-";
        }
        return text;
    }

    /// <summary>
    /// 魂の力で得たステータスの合計を文字列で返す
    /// </summary>
    /// <returns></returns>
    public string GetSoulGemTotalAddStatusString() {
        // The five primary stat lines are always printed with "0.##": 1.5 prints "1.5", 2.0 prints
        // "2" and 1.234 prints "1.23".
        string text = string.Format("{0}\n", StringTable.GetStringTable((StringTable.TableData)4452));
        // isNone tracks only the optional lines below. A case whose five primary values are all
        // zero still ends with "-" if every optional value is zero.
        bool isNone = true;
        text += string.Format(StringTable.GetStringTable((StringTable.TableData)1282) + " +{0}\n", m_addStatusPacket.soulgem_add_str.ToString("0.##"));
        text += string.Format(StringTable.GetStringTable((StringTable.TableData)1284) + " +{0}\n", m_addStatusPacket.soulgem_add_vit.ToString("0.##"));
        text += string.Format(StringTable.GetStringTable((StringTable.TableData)1283) + " +{0}\n", m_addStatusPacket.soulgem_add_int.ToString("0.##"));
        text += string.Format(StringTable.GetStringTable((StringTable.TableData)1285) + " +{0}\n", m_addStatusPacket.soulgem_add_men.ToString("0.##"));
        text += string.Format(StringTable.GetStringTable((StringTable.TableData)1286) + " +{0}\n", m_addStatusPacket.soulgem_add_dex.ToString("0.##"));
        // Each optional bonus line is added when its value is nonzero. Each uses its own table
        // label and the same "0.##" format.
        if (m_addStatusPacket.soulgem_add_weapon_critical != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4453), m_addStatusPacket.soulgem_add_weapon_critical.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_protector_critical != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4454), m_addStatusPacket.soulgem_add_protector_critical.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_gem_dmg_player_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4455), m_addStatusPacket.soulgem_add_gem_dmg_player_rate.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_gem_dmg_mob_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4456), m_addStatusPacket.soulgem_add_gem_dmg_mob_rate.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_move_speed_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4457), m_addStatusPacket.soulgem_add_move_speed_rate.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_cool_speed_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4458), m_addStatusPacket.soulgem_add_cool_speed_rate.ToString("0.##"));
            isNone = false;
        }
        // Same rule for the bag weight bonus, compared against integer zero.
        if (m_addStatusPacket.soulgem_add_bag_weight_limit != 0) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4459), m_addStatusPacket.soulgem_add_bag_weight_limit.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_exp_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4460), m_addStatusPacket.soulgem_add_exp_rate.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_jexp_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4461), m_addStatusPacket.soulgem_add_jexp_rate.ToString("0.##"));
            isNone = false;
        }
        if (m_addStatusPacket.soulgem_add_drop_rate != 0f) {
            text += string.Format("{0} +{1}\n", StringTable.GetStringTable((StringTable.TableData)4462), m_addStatusPacket.soulgem_add_drop_rate.ToString("0.##"));
            isNone = false;
        }
        if (isNone) {
            text += "-";
        }
        return text;
    }

    /// <summary>
    /// 一つ一つの情報の構造体
    /// </summary>
    public class CostItemInfo {
        /// <summary>
        /// An empty entry: every field of the wrapped info is null, so isEmpty is true.
        /// </summary>
        public CostItemInfo() {
            CrystalCaseItemInfo = new CrystalCaseItemInfo();
            Index = 0;
        }
        /// <summary>
        /// Bag is nullable. Without it, itemUniqueNo is 0 and ToFullItem cannot be used.
        /// </summary>
        public CostItemInfo(int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) {
            CrystalCaseItemInfo = new CrystalCaseItemInfo(item, bag, wep, cloth);
            Index = index;
        }

        /// <summary>
        /// 幅を取らないように表示する内容を扱うクラス
        /// </summary>
        public CrystalCaseItemInfo CrystalCaseItemInfo { get; set; }
        /// <summary>
        /// 添え字
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 存在しないか
        /// </summary>
        public bool isEmpty { get { return this.CrystalCaseItemInfo.isEmpty; } }

        /// <summary>
        /// アイテム
        /// </summary>
        public ItemElement ItemElement {
            // Forwards to the wrapped CrystalCaseItemInfo, so entries sharing that object see each
            // other's writes.
            get { return this.CrystalCaseItemInfo.ItemElement; }
            set { this.CrystalCaseItemInfo.ItemElement = value; }
        }
        /// <summary>
        /// 鞄のアイテムのユニークID情報
        /// </summary>
        public InventoryListResponsePacket.Bag? Bag {
            // Bag is a nullable struct, so a get returns a copy. Changing a field of the result
            // does not change the stored value.
            get { return this.CrystalCaseItemInfo.Bag; }
            set { this.CrystalCaseItemInfo.Bag = value; }
        }
        /// <summary>
        /// 武器のユニークID情報
        /// </summary>
        public ItemInfoWeaponResponsePacket WeaponInfo {
            get { return this.CrystalCaseItemInfo.WeaponInfo; }
            set { this.CrystalCaseItemInfo.WeaponInfo = value; }
        }
        /// <summary>
        /// 防具のユニークID情報
        /// </summary>
        public ItemInfoClothingResponsePacket ClothInfo {
            get { return this.CrystalCaseItemInfo.ClothInfo; }
            set { this.CrystalCaseItemInfo.ClothInfo = value; }
        }
        /// <summary>
        /// ユニークIDゲット
        /// </summary>
        public long itemUniqueNo {
            // Returns 0 when there is no Bag. The filter code uses this value as the dictionary
            // key for each item's score.
            get {
                InventoryListResponsePacket.Bag bag;
                if (this.Bag != null) {
                    bag = this.Bag.Value;
                    return bag.itemUniqueNo;
                }
                return 0;
            } }

        /// <summary>
        /// FullItemInfoで返す
        /// </summary>
        /// <returns></returns>
        public FullItemInfo ToFullItem() {
            // Needs Bag to be set, because the wrapped ToFullItem reads Bag.Value.
            return this.CrystalCaseItemInfo.ToFullItem();
        }
    }

    /// <summary>
    /// 一つ一つの情報の構造体
    /// </summary>
    public class CrystalItemInfo {
        /// <summary>
        /// Empty entry with ItemNo and Index 0.
        /// </summary>
        public CrystalItemInfo() {
            CrystalCaseItemInfo = new CrystalCaseItemInfo();
            ItemNo = 0;
            Index = 0;
        }
        /// <summary>
        /// ItemNo is stored apart from the element. GetCrystallizeItemList passes the bag's item
        /// number here.
        /// </summary>
        public CrystalItemInfo(int itemNo, int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth) {
            CrystalCaseItemInfo = new CrystalCaseItemInfo(item, bag, wep, cloth);
            ItemNo = itemNo;
            Index = index;
        }

        /// <summary>
        /// 幅を取らないように表示する内容を扱うクラス
        /// </summary>
        public CrystalCaseItemInfo CrystalCaseItemInfo { get; set; }
        /// <summary>
        /// 添え字
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// アイテムNo
        /// </summary>
        public int ItemNo { get; set; }
        /// <summary>
        /// 武器、鎧情報がない場合
        /// </summary>
        public bool isEmptyItemInfo { get { return !(WeaponInfo != null || ClothInfo != null); } }

        /// <summary>
        /// アイテム
        /// </summary>
        public ItemElement ItemElement {
            // Forwards to the wrapped info, in the same way as CostItemInfo.
            get { return this.CrystalCaseItemInfo.ItemElement; }
            set { this.CrystalCaseItemInfo.ItemElement = value; }
        }
        /// <summary>
        /// 鞄のアイテムのユニークID情報
        /// </summary>
        public InventoryListResponsePacket.Bag? Bag {
            // Returns a copy of the nullable struct. GetAddStatusValues edits such a copy without
            // writing it back.
            get { return this.CrystalCaseItemInfo.Bag; }
            set { this.CrystalCaseItemInfo.Bag = value; }
        }
        /// <summary>
        /// 武器のユニークID情報
        /// </summary>
        public ItemInfoWeaponResponsePacket WeaponInfo {
            // GetAddStatusValues fills this from the server when a category filter runs on the
            // case list.
            get { return this.CrystalCaseItemInfo.WeaponInfo; }
            set { this.CrystalCaseItemInfo.WeaponInfo = value; }
        }
        /// <summary>
        /// 防具のユニークID情報
        /// </summary>
        public ItemInfoClothingResponsePacket ClothInfo {
            get { return this.CrystalCaseItemInfo.ClothInfo; }
            set { this.CrystalCaseItemInfo.ClothInfo = value; }
        }
        /// <summary>
        /// ユニークIDゲット
        /// </summary>
        public long itemUniqueNo {
            // 0 without a Bag, so entries without one cannot be told apart by key.
            get {
                InventoryListResponsePacket.Bag bag;
                if (this.Bag != null) {
                    bag = this.Bag.Value;
                    return bag.itemUniqueNo;
                }
                return 0;
            }
        }
        /// <summary>
        /// FullItemInfoで返す
        /// </summary>
        /// <returns></returns>
        public FullItemInfo ToFullItem() {
            // Needs Bag to be set, because the wrapped ToFullItem reads Bag.Value.
            return this.CrystalCaseItemInfo.ToFullItem();
        }
    }

    /// <summary>
    /// クリスタルケースアイテム情報
    /// </summary>
    public class CrystalCaseItemInfo {
        /// <summary>
        /// Every field null, which makes isEmpty true.
        /// </summary>
        public CrystalCaseItemInfo() {
            ItemElement = null;
            Bag = null;
            WeaponInfo = null;
            ClothInfo = null;
        }
        public CrystalCaseItemInfo(ItemElement itemElement, InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo) {
            this.ItemElement = itemElement;
            this.Bag = Bag;
            this.WeaponInfo = WeaponInfo;
            this.ClothInfo = ClothInfo;
        }

        /// <summary>
        /// 存在しないか
        /// アイテムないなら自動で存在しない
        /// </summary>
        public bool isEmpty {
            // True only when all four parts are null. Any single value, even just WeaponInfo,
            // makes the entry count as present.
            get {
                if(ItemElement == null) {
                    if(Bag == null) {
                        if(WeaponInfo == null) {
                            if(ClothInfo == null) {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// アイテム
        /// </summary>
        public ItemElement ItemElement {
            get;
            set;
        }
        /// <summary>
        /// 鞄のアイテムのユニークID情報
        /// </summary>
        public InventoryListResponsePacket.Bag? Bag {
            get;
            set;
        }
        /// <summary>
        /// 武器のユニークID情報
        /// </summary>
        public ItemInfoWeaponResponsePacket WeaponInfo {
            get;
            set;
        }
        /// <summary>
        /// 防具のユニークID情報
        /// </summary>
        public ItemInfoClothingResponsePacket ClothInfo {
            get;
            set;
        }

        /// <summary>
        /// Both helpers return the packet's Exp. ToFullItem uses them as build_exp.
        /// </summary>
        static int ItemWeaponCheck(ItemInfoWeaponResponsePacket a) { return a.Exp; }
        static int ItemClothCheck(ItemInfoClothingResponsePacket a) { return a.Exp; }

        /// <summary>
        /// FullItemInfoで返す
        /// </summary>
        /// <returns></returns>
        public FullItemInfo ToFullItem() {
            // Bag.Value throws InvalidOperationException when Bag is null, so callers need an
            // entry built from a bag.
            var ret = new FullItemInfo(Bag.Value);
            ret.arousal_count = Bag.Value.arousal_count;
            // Weapon data wins when both packets are present. With neither, only the bag-derived
            // fields and arousal_count are set.
            if (WeaponInfo != null) {
                ret.build_lv = WeaponInfo.inUpgradeCount;
                ret.build_exp = ItemWeaponCheck(WeaponInfo);
                ret.slot_amount = WeaponInfo.slot_cnt;
                ret.slot_capcity = WeaponInfo.slot_cap;
                ret.extend_item_noS = WeaponInfo.slot_item_no;
                ret.element_item_no = WeaponInfo.element_no;
            } else if (ClothInfo != null) {
                ret.build_lv = ClothInfo.inUpgradeCount;
                ret.build_exp = ItemClothCheck(ClothInfo);
                ret.slot_amount = ClothInfo.slot_cnt;
                ret.slot_capcity = ClothInfo.slot_cap;
                ret.extend_item_noS = ClothInfo.slot_item_no;
                ret.element_item_no = ClothInfo.element_no;
            }
            return ret;
        }
    }
    /// <summary>
    /// カテゴリで絞り込む
    /// </summary>
    public enum PullDownCategory {
        /// <summary>
        /// Declaration order differs from the order in which Awake adds the labels. The code
        /// switches on names only, so the numeric values do not matter.
        /// </summary>
        MinAtk= 0,
        MaxAtk,
        MinMatk,
        MaxMatk,
        Def,
        Mdef,
        Str,
        Vit,
        Int,
        Men,
        Dex,
        Hp,
        Sp,
        All
    }
    /// <summary>
    /// 並び替え
    /// </summary>
    public enum PullDownSort
    {
        /// <summary>
        /// NONE keeps the incoming order in AllCategorySort.
        /// </summary>
        NONE = 0,//しない
        OLDER,//入手できた古い順
        CATEGORY,//カテゴリ
        Alphabet_Asc,//あいうえお順
    }

    /// <summary>
    /// Works on a shallow copy of the bag or warehouse list, so filtering and sorting never reorder
    /// the stored lists. The elements themselves are shared.
    /// </summary>
    public IEnumerator CreateBagCostItemFilterList(Action<List<CostItemInfo>> dest, PullDownCategory nowCategory, PullDownSort nowSort, bool isBag) {
        List<SortFilterUtil.SortItemInfo> sortList = new List<SortFilterUtil.SortItemInfo>();
        var costList = new List<CostItemInfo>(isBag ? m_bagCostItemList : m_warehouseCostItemList);

        //カテゴリの分け方
        if (nowCategory == PullDownCategory.All) {
            // Wraps each entry with its Index and element so AllCategorySort can sort on common
            // fields. metaData carries the original entry back out.
            foreach (var item in costList) {
                sortList.Add(new SortFilterUtil.SortItemInfo(item.Index, item.ItemElement, (object)item));
            }
            // With All, the chosen sort order is applied. In the category branch below, nowSort is
            // ignored.
            AllCategorySort(ref sortList, nowSort);
            costList.Clear();
            // Rebuilds the copy in sorted order from the metaData of each wrapper.
            foreach (var item in sortList) {
                var tmpCrystalItemInfo = item.metaData as CostItemInfo;
                if (tmpCrystalItemInfo != null) {
                    costList.Add(tmpCrystalItemInfo);
                }
            }
            dest(costList);
        } else {
            //指定のステータスが増えるものだけを多い順に並べる
            Dictionary<long, int> statusValues = new Dictionary<long, int>();
            // Gets one score per itemUniqueNo: the random-status bonus plus the soul-gem bonus for
            // the chosen stat.
            yield return GetAddStatusValues(dic => {
                statusValues = dic;
            }, costList, null, nowCategory);
            // Drops entries with no score or a score of exactly 0. Negative scores stay in the
            // list.
            costList.RemoveAll(m => !statusValues.ContainsKey(m.itemUniqueNo) || statusValues[m.itemUniqueNo] == 0);
            // Sorts by score, highest first. For A=5 and B=12, compare(A,B) returns 12-5=7, so B
            // comes before A.
            costList.Sort((obj1, obj2) => {
                if (obj1 != null) {
                    if (obj2 != null) {
                        return (statusValues[obj2.itemUniqueNo]) - statusValues[obj1.itemUniqueNo];
                    }
                }
                return 1;
            });
            dest(costList);
        }
    }
    /// <summary>
    /// Case-list counterpart of CreateBagCostItemFilterList. The shallow copy shares the
    /// CrystalItemInfo objects with m_crystalItemList.
    /// </summary>
    public IEnumerator CreateCrystalItemFilterList(Action<List<CrystalItemInfo>> dest, PullDownCategory nowCategory, PullDownSort nowSort) {
        var crystalList = new List<CrystalItemInfo>(m_crystalItemList);

        //カテゴリの分け方
        if (nowCategory == PullDownCategory.All) {
            List<SortFilterUtil.SortItemInfo> sortList = new List<SortFilterUtil.SortItemInfo>();
            foreach (var item in crystalList) {
                sortList.Add(new SortFilterUtil.SortItemInfo(item.Index, item.ItemElement, (object)item));
            }

            AllCategorySort(ref sortList, nowSort);
            crystalList.Clear();
            foreach (var item in sortList) {
                var tmpCrystalItemInfo = item.metaData as CrystalItemInfo;
                if (tmpCrystalItemInfo != null) {
                    crystalList.Add(tmpCrystalItemInfo);
                }
            }
            dest(crystalList);
        } else {
            //指定のステータスが増えるものだけを多い順に並べる
            Dictionary<long, int> statusValues = new Dictionary<long, int>();
            // Before scoring, this fetches weapon or cloth data from the server for every case
            // item and stores it on the shared entries.
            yield return GetAddStatusValues(dic => {
                statusValues = dic;
            }, null, crystalList, nowCategory);
            // Same pruning and descending order as the cost list: only positive or negative
            // nonzero scores remain.
            crystalList.RemoveAll(m => !statusValues.ContainsKey(m.itemUniqueNo) || statusValues[m.itemUniqueNo] == 0);
            crystalList.Sort((obj1, obj2) => {
                if (obj1 != null) {
                    if (obj2 != null) {
                        return (statusValues[obj2.itemUniqueNo]) - statusValues[obj1.itemUniqueNo];
                    }
                }
                return 1;
            });
            dest(crystalList);
        }
    }

    //カテゴリ内での並び順
    private void AllCategorySort(ref List<SortFilterUtil.SortItemInfo> list, PullDownSort nowSort) {
        // Sorts the list in place. The ref is not needed for that, since List.Sort works on the
        // list object itself.
        switch (nowSort) {
            case PullDownSort.NONE:
                break;
            case PullDownSort.OLDER:
                list.Sort((obj1, obj2) => {
                    // The branch is chosen from obj1's metaData type, so the list is expected to
                    // hold only one kind of entry.
                    if (obj1.metaData is CostItemInfo) {
                        var cost1 = obj1.metaData as CostItemInfo;
                        var cost2 = obj2.metaData as CostItemInfo;
                        if (cost1.Bag.HasValue && cost2.Bag.HasValue) {
                            // Cost items and crystal items are both ordered by their
                            // Bag index. When either Bag is missing, the comparer returns 1
                            // regardless of argument order.
                            return cost1.Bag.Value.index - cost2.Bag.Value.index;
                        }
                    } else if (obj1.metaData is CrystalItemInfo) {
                        var crystal1 = obj1.metaData as CrystalItemInfo;
                        var crystal2 = obj2.metaData as CrystalItemInfo;
                        if (crystal1.Bag.HasValue && crystal2.Bag.HasValue) {
                            return crystal1.Bag.Value.index - crystal2.Bag.Value.index;
                        }
                    }
                    return 1;
                });
                break;
            case PullDownSort.CATEGORY:
                // Items whose itemKind is 4 go first, then the others by ascending kind, then by
                // itemNo within a kind. Kinds 2, 4, 1 end up ordered 4, 1, 2.
                list.Sort((obj1, obj2) => {
                    if (obj1.element.itemKind != obj2.element.itemKind) {//種別順、その後に以下基準
                        if (obj1.element.itemKind == 4) {
                            return -1;
                        } else if (obj2.element.itemKind == 4) {
                            return 1;
                        }
                        return obj1.element.itemKind - obj2.element.itemKind;
                    }
                    return obj1.element.itemNo - obj2.element.itemNo;
                });
                break;
            case PullDownSort.Alphabet_Asc:
                // Uses hurigana when it is not empty, otherwise jpName, and compares with the
                // current culture. Equal names fall back to Index, so entries with index 3 and 1
                // sort as 1, 3.
                list.Sort((obj1, obj2) => {
                    var nameA = (obj1.element.hurigana != String.Empty) ? obj1.element.hurigana : obj1.element.jpName;
                    var nameB = (obj2.element.hurigana != String.Empty) ? obj2.element.hurigana : obj2.element.jpName;
                    var num = String.Compare(nameA, nameB, StringComparison.CurrentCulture);
                    if (num == 0) {
                        num = obj1.index - obj2.index;
                    }
                    return num;
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// For All it returns null at once, with no dialog and no server calls. Both callers only come
    /// here for other categories.
    /// </summary>
    IEnumerator GetAddStatusValues(Action<Dictionary<long, int>> dest, List<CostItemInfo> costList, List<CrystalItemInfo> crystalList, PullDownCategory type) {
        //戦闘ステータスを増やすアイテムを特定できるようにする
        if (type == PullDownCategory.All) {
            dest(null);
            yield break;
        }

        // The connect dialog covers the per-item server fetches done for case items.
        CommonUtilBase.CreateConnectDialog();

        var statusValues = new Dictionary<long, int>();
        List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
        // Cost entries are scored from their stored Bag as the inventory response delivered it,
        // with no extra fetch.
        if (costList != null) {
            foreach (var costItem in costList) {
                bagList.Add(costItem.Bag.Value);
            }
        }
        if (crystalList != null) {
            foreach (var crystal in crystalList) {
                // item is a copy of the Bag struct. The callback below writes the fetched slot
                // items into this copy, and the copy is what gets scored. crystal.Bag keeps its
                // old slot list.
                var item = crystal.Bag.Value;
                // GetItemUniqueInfo calls its callback before it ends, so item is updated before
                // the Add below.
                yield return GetItemUniqueInfo((enable, wepPacket, clothPacket) => {
                    crystal.WeaponInfo = wepPacket;
                    crystal.ClothInfo = clothPacket;
                    item.slot_item_no = crystal.ToFullItem().extend_item_noS;
                }, item, crystal.ItemElement);
                bagList.Add(item);
            }
        }
        // Items missing from master data get no entry and are then removed by the caller. A
        // repeated itemUniqueNo keeps the last score.
        foreach (var bag in bagList) {
            var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
            if (ele != null) {
                statusValues[bag.itemUniqueNo] = GetRandomStatusAdd(bag, ele, type) + GetSoulStatusAdd(bag, ele, type);
            }
        }

        CommonUtilBase.DeleteConnectDialog();

        dest(statusValues);
    }

    /// <summary>
    /// ランダムステータスのうち指定したタイプの加算値を返す
    /// </summary>
    /// <param name="item">インベントリアイテム</param>
    /// <param name="element">インベントリアイテムエレメント</param>
    /// <param name="type">PullDownList</param>
    /// <returns></returns>
    public int GetRandomStatusAdd(InventoryListResponsePacket.Bag item,ItemElement element,PullDownCategory type)
    {
        // Adds up every random-status entry of the chosen type and scales the sum by the case's
        // rate for the item level.
        int num = 0;
        float rate = 0.0f;
        // Items without random statuses score 0.
        if(item.additional_status_array==null)
        {
            return 0;
        }
        var crystalCaseStatusAddData = GlobalResources.GLOBAL_RESOURCES.crystalCaseStatusAdd.Find(element.itemLv);
        // A missing rate row for the item level means rate 1.0, so the raw sum is used.
        rate = (crystalCaseStatusAddData != null) ? crystalCaseStatusAddData.addRate : 1.0f;
        var list = item.additional_status_array;


        // Maps the dropdown category to the matching random-status type in the packet.
        InventoryListResponsePacket.RandomStatusType listType = default(InventoryListResponsePacket.RandomStatusType);
        switch (type) {
            case PullDownCategory.MinAtk:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MIN_ATK;
                break;
            case PullDownCategory.MaxAtk:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MAX_ATK;
                break;
            case PullDownCategory.MinMatk:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MIN_MATK;
                break;
            case PullDownCategory.MaxMatk:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MAX_MATK;
                break;
            case PullDownCategory.Def:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF;
                break;
            case PullDownCategory.Mdef:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MDEF;
                break;
            case PullDownCategory.Str:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_STR;
                break;
            case PullDownCategory.Vit:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_VIT;
                break;
            case PullDownCategory.Int:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_INT;
                break;
            case PullDownCategory.Men:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_MEN;
                break;
            case PullDownCategory.Dex:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEX;
                break;
            case PullDownCategory.Hp:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_HP;
                break;
            case PullDownCategory.Sp:
                listType = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_SP;
                break;
            case PullDownCategory.All:
                return 0;
            default:
                break;
        }
        int i = 0;
        // Several entries of the same type are all added. The loop runs over every entry.
        while (i < list.Length) {
            var tmpList = list[i];
            //指定のタイプならばつける
            if (tmpList.status_type == listType) {
                num += tmpList.status_value;
            }
            i++;
        }               
        // Rounds up. Entries 4 and 3 of the type with rate 1.5 give 7 × 1.5 = 10.5, which becomes
        // 11.
        return Mathf.CeilToInt(num * rate);
    }

    /// <summary>
    /// 魂の力が入っていたら指定したタイプの加算値を返す
    /// </summary>
    /// <param name="item">インベントリアイテム</param>
    /// <param name="element">インベントリアイテムエレメント</param>
    /// <param name="type">PullDownList</param>
    /// <returns></returns>
    public int GetSoulStatusAdd(InventoryListResponsePacket.Bag item, ItemElement element, PullDownCategory type)
    {
        // Only the five primary stats can earn a soul-gem bonus. Every other category returns 0.
        string addItemName = "";
        // No slot list means no gems and a score of 0.
        if (item.slot_item_no == null)
        {
            return 0;
        }
        switch (type) {
            case PullDownCategory.Str:
                addItemName = "str";
                break;
            case PullDownCategory.Vit:
                addItemName = "vit";
                break;
            case PullDownCategory.Int:
                addItemName = "int";
                break;
            case PullDownCategory.Men:
                addItemName = "men";
                break;
            case PullDownCategory.Dex:
                addItemName = "dex";
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(addItemName))
        {
            return 0;
        }
        // The rate for the item's upgrade count defaults to 1 when no row exists.
        var addLvData = GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemBuildLvStatusAddData.Find(item.upgrade_count);
        float addLvRate = (addLvData == null) ? 1 : addLvData.addRate;
        float totalAdd = 0.0f;
        // Every slotted item is checked. Items missing from master data are skipped.
        foreach (int slotId in item.slot_item_no) {
            var genElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(slotId);
            if (genElement == null) {
                continue;
            }
            var slotEle = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(genElement.generalValue1);
            // The slot buff must exist and be flagged both as overlapping and as counted by the
            // crystal case. Otherwise the gem adds nothing.
            if (slotEle == null || !slotEle.isOverlap || !slotEle.isReflectedCrystalCase) {
                continue;
            }
            // The gem's script must mention "soul" and the stat name, or the gem is skipped.
            if (!genElement.script.Contains("soul")) {
                continue;
            }
            if (!genElement.script.Contains(addItemName)) {
                continue;
            }

            //==============
            var genCraftData = GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemStatusAddData.Find(element.itemLv);
            // The item-level rate and the equip-level rate both come from the case item's own
            // element, not from the gem.
            var equipData = GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemEqLvStatusAddData.Find(element.equipLv);
            // If either rate row is missing, this gem is skipped entirely rather than defaulting
            // to 1.
            if (genCraftData == null || equipData == null) {
                continue;
            }
            float result2 = genCraftData.addRate;
            float result3 = equipData.addRate;

            //==============
            var scripts = genElement.script.Replace(" ", string.Empty).Split(new char[] { ';' });
            // The script, stripped of spaces and split on ';', is scanned term by term. Only terms
            // naming the stat count.
            foreach (var script in scripts) {
                if (!script.Contains(addItemName)) {
                    continue;
                }
                int termValue;
                // Every non-digit character is removed before parsing, so a term such as "str+12"
                // yields 12. A term with no digits is skipped.
                if (!int.TryParse(Regex.Replace(script, "[^0-9]", string.Empty), out termValue)) {
                    continue;
                }
                // A value of 0 adds nothing and is skipped.
                if (termValue <= 0) {
                    continue;
                }
                // With item-level rate 1.2, equip-level rate 1.5, build rate 1.0 and value 10, the
                // result is 1.2 × 1.5 × 1.0 × 10 = 18.
                float result = (result2 * result3) * addLvRate * termValue;

                totalAdd += result;
            }
        }
        // Rounds up the sum over all terms and gems, so 18.3 becomes 19.
        return Mathf.CeilToInt(totalAdd);
    }

    //画面決定時
    public void ChangeState(State state) {
        // Apart from Close, UseItemClose and the two ReInit states that only restart Init, every
        // case uses the menus, so it needs a finished Init.
        switch (state) {
            // Hides every menu and keeps all loaded data.
            case State.None:
                m_CrystalCaseSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                break;
            case State.NpcMain:
                m_CrystalCaseSelectMenu.gameObject.SetActive(true);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                // InitInfo runs as a coroutine on this manager, so destroying the manager also
                // stops it.
                StartCoroutine(m_CrystalCaseSelectMenu.InitInfo(CrystalCaseSelectMenu.MenuMode.Npc));
                break;
            case State.NpcCrystallizeItemSelect:
                m_CrystalCaseSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(true);
                // Passes the reload flag once, then clears it. Direct entries after that pass
                // false.
                StartCoroutine(m_CrystalCaseItemSelectMenu.InitInfo(this.isReInitCrystal));
                this.isReInitCrystal = false;
                break;
            case State.ReInitNpcCrystallizeItemSelect:
                // The flag is set before Init runs and is read when the callback reaches
                // NpcCrystallizeItemSelect.
                this.isReInitCrystal = true;
                this.m_initAfterState = State.NpcCrystallizeItemSelect;
                // Init runs without the unlock check or the cooldown. The menus keep their current
                // visibility until it finishes.
                StartCoroutine(Init(() => {
                    inst.ChangeState(this.m_initAfterState);
                }, false));
                break;
            case State.NpcRestoreItemSelect:
                m_CrystalCaseSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(true);
                // Passes the restore reload flag once, then clears it, in the same way as the
                // crystallize path.
                StartCoroutine(m_CrystalCaseItemRestoreMenu.InitInfo(this.isReInitRestore));
                this.isReInitRestore = false;
                break;
            case State.ReInitNpcRestoreItemSelect:
                this.isReInitRestore = true;
                this.m_initAfterState = State.NpcRestoreItemSelect;
                // Reloads all data, then switches to NpcRestoreItemSelect with the flag still set.
                StartCoroutine(Init(() => {
                    inst.ChangeState(this.m_initAfterState);
                }, false));
                break;
            case State.ReInitNpcMain:
                // Hides every menu while the data reloads, then returns to NpcMain.
                m_CrystalCaseSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                this.m_initAfterState = State.NpcMain;
                StartCoroutine(Init(() => {
                    inst.ChangeState(this.m_initAfterState);
                }, false));
                break;

            case State.MainMenuMain:
                m_CrystalCaseSelectMenu.gameObject.SetActive(true);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                // The same select menu as NpcMain, opened in Main mode.
                StartCoroutine(m_CrystalCaseSelectMenu.InitInfo(CrystalCaseSelectMenu.MenuMode.Main));
                break;
            case State.ReInitMainMenuMain:
                // Hides every menu while the data reloads, then returns to MainMenuMain.
                m_CrystalCaseSelectMenu.gameObject.SetActive(false);
                m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
                m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
                this.m_initAfterState = State.MainMenuMain;
                StartCoroutine(Init(() => {
                    inst.ChangeState(this.m_initAfterState);
                }, false));
                break;

            case State.Close:
                // Sends the inspection notice before closing. This is the state Init uses when the
                // unlock check fails.
                CommonApi.ActionInspectionNotifyStart();
                m_return = false;
                // OnDestroy runs afterwards and passes false to m_Result.
                Destroy(gameObject);
                break;

            case State.UseItemClose:
                // Closes without the inspection notice. OnDestroy passes true to m_Result.
                m_return = true;
                Destroy(gameObject);
                break;
        }
    }
}
