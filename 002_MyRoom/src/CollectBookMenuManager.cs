/*
 * Runs a collection-book screen. An instance is loaded from a prefab by Create or
 * CreateUseWhitePaper. It fetches the book entries for OpenCharaNo, sorts them into a two-level
 * category dictionary and, for the player's own book, builds a list of owned bag items that may
 * still be registered. InitTask then opens the main menu, runs a one-time tutorial registration
 * when the book is empty, or shows a notice and closes. The registration flows share one sequence:
 * pick an item, confirm it, check for valuable items, call the analyze API, show the result and
 * rebuild both lists. Submenus swap by hiding m_NowWindow and showing the target, and the static
 * inst tracks the live instance from Awake until Close or OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sits on the root of the loaded prefab, so Awake runs inside Instantiate and has built the lists
/// before CommonCreate calls its init delegate.
/// </summary>
public class CollectBookMenuManager : MonoBehaviour
{
    #region Enum
    /// <summary>
    /// BonusDisp uses this to choose whether the receive-location text names the bag or the garage.
    /// </summary>
    private enum BONUS_GAIN_BAG
    {
        BAG,
        GARAGE,
    }
#endregion


    #region Constant
    private const int BOOKMARK_OPEN_NUM = 10;
    private const int SEARCH_OPEN_NUM = 20;
    private const string YELLOW_COLOR = "[FFFF00]";
    #endregion


    #region Field
    /// <summary>
    /// Every bag item from the last fetch in CreateMyBagItemList, before any filtering; it is
    /// cleared at the start of each rebuild.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_BagItemList;
    /// <summary>
    /// Item numbers whose analysis rate is at least 100. CreateRegistItemList rebuilds it,
    /// CreateMyBagItemList reads it to drop finished items, and its Count is TotalCompItemNum.
    /// </summary>
    List<int> m_RegistCompItemNoList;

    /// <summary>
    /// The four submenus stay null until CreateWindow runs, which is why Close and OnDestroy
    /// null-check each one.
    /// </summary>
    CollectBookMainMenu m_MainMenu;
    CollectBookCatSelectMenu m_CatSelectMenu;
    CollectBookSearchMenu m_SearchMenu;
    CollectBookRegistItemMenu m_RegistItemMenu;

    /// <summary>
    /// The submenu on screen; each Change* method hides it before activating another. The methods
    /// that skip the null check need CreateWindow to have finished.
    /// </summary>
    GameObject m_NowWindow;
    /// <summary>
    /// The caller's UI. CommonCreate shifts it 3000 units left and deactivates it, and Close
    /// reverses both steps.
    /// </summary>
    GameObject m_PreUI;

    /// <summary>
    /// Master item entry resolved in Awake from a constant; it stays null when that constant is
    /// absent.
    /// </summary>
    ItemElement m_WhitePaperItemInfo;
    /// <summary>
    /// Awake resets this to false. CreateUseWhitePaper's delegate runs after Awake, so its true
    /// value is kept.
    /// </summary>
    bool m_IsPaperUseMode;
    #endregion


    #region Property
    /// <summary>
    /// Set in Awake and cleared in Close and OnDestroy, so it is null whenever no book is open.
    /// </summary>
    static CollectBookMenuManager inst;
    /// <summary>
    /// Whose book is shown; it is sent to the display-list API and compared with the local player
    /// in IsOwn.
    /// </summary>
    public int OpenCharaNo { get; set; }

    /// <summary>
    /// Decides in InitTask whether owned items are loaded and the registration paths are possible.
    /// </summary>
    public bool IsOwn { get { return OpenCharaNo == PlayerController.inst.playerStatus.charaNo; } }

    /// <summary>持っている登録アイテムのリスト(カバン・ガレージ)</summary>
    public List<InventoryListResponsePacket.Bag> MyBagRegistItemList { get { return m_MyBagRegistItemList; } }
    /// <summary>
    /// Filled in place by CreateMyBagItemList, so callers holding this list see each rebuild
    /// without fetching it again.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_MyBagRegistItemList;

    /// <summary>
    /// Only meaningful after CreateMyBagItemList has run; before that the list is empty and this is
    /// false.
    /// </summary>
    public bool IsHaveRegistItem { get { return m_MyBagRegistItemList.Count != 0; } }

    /// <summary>全データのリスト</summary>
    public CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>> AssortItemDic { get { return m_AssortItemDic; } }
    /// <summary>
    /// Keyed by cat1_name then cat2_name. CreateRegistItemList first adds every category in the
    /// master data, so categories with no entries still exist with empty lists.
    /// </summary>
    CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>> m_AssortItemDic;

    /// <summary>白紙アイテムの情報</summary>
    public ItemElement WhitePaperItemInfo { get { return m_WhitePaperItemInfo; } }

    /// <summary> コンプ表記用数値 </summary>
    public int TotalCompItemNum { get { return m_RegistCompItemNoList.Count; } }

    public static CollectBookMenuManager Inst
    {
        get { return inst; }
    }

    public bool IsUsePaperMode
    {
        get { return m_IsPaperUseMode; }
        set { m_IsPaperUseMode = value; }
    }
    #endregion

    #region Method
    #region static
    /// <summary>
    /// Instantiates the prefab, hands its manager to initDst, then hides preUI. initDst runs before
    /// the hide, so Init's coroutine has already started by then.
    /// </summary>
    static CollectBookMenuManager CommonCreate(int charaNo, GameObject preUI, Action<CollectBookMenuManager> initDst)
    {
        // generate window GameObject
        GameObject obj = Instantiate(Resources.Load(Consts.COLLECT_BOOK_UI_PATH)) as GameObject;

        // Get CollectBookMenuManager
        CollectBookMenuManager cbmm = obj.GetComponent<CollectBookMenuManager>();

        // Awake has already run during Instantiate, so anything initDst sets here is not
        // overwritten by Awake's defaults.
        initDst(cbmm);

        // if use UI, hide UI.
        if (preUI != null)
        {
            // Moves the previous UI 3000 units left and deactivates it. Close adds the same 3000
            // back, so the two offsets must stay equal.
            var pos = preUI.transform.localPosition;
            pos.x -= 3000f;
            preUI.transform.localPosition = pos;
            preUI.SetActive(false);
        }

        return cbmm;
    }

    /// <summary>
    /// 図鑑画面を生成
    /// </summary>
    /// <param name="charaNo">キャラNo.</param>
    public static CollectBookMenuManager Create(int charaNo, GameObject preUI)
    {
        // Opens the book for charaNo with paper mode left false from Awake.
        return CommonCreate(charaNo, preUI, (cbmm) =>
        {
            // Initialize.
            cbmm.Init(charaNo, preUI);
        });
    }

    /// <summary>
    /// Same as Create, but paper mode is switched on before Init starts InitTask.
    /// </summary>
    public static CollectBookMenuManager CreateUseWhitePaper(int charaNo, GameObject preUI)
    {
        return CommonCreate(charaNo, preUI, (cbmm) =>
        {
            // Initialize.
            cbmm.IsUsePaperMode = true;
            cbmm.Init(charaNo, preUI);
        });
    }

    /// <summary>
    /// Shows only the analysis-result window for an item number, without opening the full book.
    /// preUI is used directly, so it must not be null. The window is shifted aside but not
    /// deactivated, and it is moved back at the end.
    /// </summary>
    public static IEnumerator UsePaperResultTask(int itemNo, GameObject preUI)
    {
        Vector3 pos = preUI.transform.localPosition;
        pos.x -= 3000f;
        preUI.transform.localPosition = pos;

        UIManager.MainUIVisible = false;

        {
            // Awake runs here and sets inst, but Init is never called. m_AssortItemDic therefore
            // stays empty and no submenus exist.
            var menu = ((GameObject)Instantiate(Resources.Load("CollectBook/CollectBookAnalyzeResultWindow"))).GetComponent< CollectBookMenuManager>();
            menu.OpenCharaNo = PlayerController.inst.playerStatus.charaNo;

            // Only itemNo is filled; the other fields keep their default values for the result
            // window.
            InventoryListResponsePacket.Bag targetItem = default(InventoryListResponsePacket.Bag);
            targetItem.itemNo = itemNo;

            // The -1 makes AnalysisResult look up the earlier rate. In the empty dictionary that
            // lookup misses, so the rate becomes 0, and the window shows the completion text
            // because 100 is not below 100.
            yield return GameSystem.inst.StartCoroutine(menu.AnalysisResult(targetItem, -1, 100));
            // This menu's m_PreUI was never set, so Close leaves preUI alone and this method
            // restores its position itself.
            menu.Close();
        }

        UIManager.MainUIVisible = false;

        pos = preUI.transform.localPosition;
        pos.x += 3000f;
        preUI.transform.localPosition = pos;
    }
    #endregion


    #region instance
    /// <summary>
    /// Called during Instantiate. It hides the main UI, allocates every collection that the later
    /// steps read, and resolves the white-paper item.
    /// </summary>
    void Awake()
    {
        // Hide MainUI.
        UIManager.MainUIVisible = false;

        m_MyBagRegistItemList = new List<InventoryListResponsePacket.Bag>();
        m_BagItemList = new List<InventoryListResponsePacket.Bag>();
        m_AssortItemDic = new CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>>();
        m_RegistCompItemNoList = new List<int>();

        ConstElement con = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.COLLECT_BOOK_WHITE_PAPER_ITEM_ID);
        if (con != null)
        {
            int itemNo = 0;
            // int.Parse throws FormatException when the first constant value is not an integer.
            itemNo = int.Parse(con.value[0]);

            m_WhitePaperItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        }

        inst = this;
        m_IsPaperUseMode = false;
    }

    /// <summary>
    /// Stores the target character and the caller's UI, which Close later restores, and then starts
    /// the asynchronous setup.
    /// </summary>
    public void Init(int openCharaNo, GameObject preUI)
    {
        OpenCharaNo = openCharaNo;
        m_PreUI = preUI;
        StartCoroutine(InitTask());
    }
    #endregion

    /// <summary>
    /// Picks the startup path. Another player's book always opens the main menu. The own book opens
    /// it when it has entries. With no entries it runs the tutorial if an item can be registered,
    /// and otherwise shows a notice and closes. CreateRegistItemList must come first because
    /// CreateMyBagItemList filters out completed items.
    /// </summary>
    IEnumerator InitTask()
    {
        // 登録が完了しているリストを生成
        yield return CreateRegistItemList();

        if (!IsOwn)
        {
            // メニューを生成
            yield return CreateWindow();
            yield break;
        }

        // 所持アイテムを取得
        yield return CreateMyBagItemList();

        // Counts every server entry that has a master record, whatever its rate, so one partly
        // analyzed item is enough to skip the tutorial.
        if (GetRegistItemNum(string.Empty, string.Empty) != 0)
        {
            // メニューを生成
            yield return CreateWindow();
            yield break;
        }

        #region チュートリアル
        if (IsHaveRegistItem)
        {
            yield return Tutorial();
            yield break;
        }
        #endregion

        // 自分の図鑑で登録アイテムが無ければokウィンドウ出して閉じる.
        OKWindow ok = OKWindow.Create();
        ok.SetModal();
        ok.SetText(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_SET_ADVICE_OK), StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_NO_REGIST_ITEM));
        ok.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE));

        while (ok.gameObject.activeSelf)
        {
            yield return null;
        }

        Destroy(ok.gameObject);

        Close();
    }

    #region Tutorial
    /// <summary>
    /// Runs the first registration for an empty own book. Cancelling the item picker or an API
    /// failure closes the whole book. Declining the confirmation or the valuable-item warning
    /// returns to the picker. A successful analysis shows the result and an end message, then
    /// reloads owned items and opens the main menu.
    /// </summary>
    IEnumerator Tutorial()
    {
        OKWindow okWnd = null;

        // 図鑑の説明
        okWnd = OKWindow.Create();
        okWnd.SetModal();
        okWnd.SetText(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_TUTORIAL_TITLE),
               StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_TUTORIAL_MSG));
        okWnd.SetButtonText(StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT));

        while (okWnd.gameObject.activeSelf)
            yield return null;

        Destroy(okWnd.gameObject);

        bool isLoop = true;
        while (isLoop)
        {
            bool result = false;
            InventoryListResponsePacket.Bag item = default(InventoryListResponsePacket.Bag);

            ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
            // DestroyImmediate makes Unity's overloaded object test report false at once, which
            // ends the wait loop below.
            wnd.Init((isOK, selectItem) =>
            {
                result = isOK;
                item = selectItem;

                DestroyImmediate(wnd.gameObject);
            }, m_MyBagRegistItemList,
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT),
            StringTable.GetStringTable(StringTable.TableData.COMMON_WINDOW_MENU_SORT),
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT));

            wnd.MsgText = string.Format(Consts.GetInstance().COLLECT_BOOK_GUIDE_LIST, Consts.GetInstance().COMMON_GUIDE_ACTIVE, StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST));

            while (wnd)
                yield return null;

            if (!result)
            {
                Close();
                yield break;
            }

            // 登録の確認
            YesNoWindowWithItemBar confirmWnd = YesNoWindowWithItemBar.Create(res => result = res);
            confirmWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT), StringTable.GetStringTable(StringTable.TableData.MENU_ARK_NO));
            confirmWnd.SetItemInfoForCollectBook(item);
            // The earlier rate is shown as 0 because the tutorial only runs when the book has no
            // entries.
            confirmWnd.SetMsgLabel(
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_UP), 0),
                string.Format(Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE_CONFIRM),
                    Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST)));

            while (confirmWnd)
                yield return null;

            if (!result)
                continue;

            // 価値が高いアイテムを登録しようとしているか確認するメッセージ
            bool isValuableOK = true;
            yield return CheckValuableItem(item, res => isValuableOK = res);

            // OKを押して確認されていない場合はキャンセル扱いにする
            if (!isValuableOK)
                continue;

            // 登録する
            CommonUtilBase.CreateConnectDialog();
            CollectBookAnalyzeResponse.Info analyzeInfo = default(CollectBookAnalyzeResponse.Info);
            // The call sends the unique number of the picked instance, not its master item number.
            yield return CommonApi.CollectBookAnalyze(info => analyzeInfo = info, item.itemUniqueNo);
            CommonUtilBase.DeleteConnectDialog();

            if (analyzeInfo.api_result == ServerApiResult.GAMEAPIRESULT_FAIL)
            {
                okWnd = OKWindow.Create();
                okWnd.SetModal();
                okWnd.SetText(StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2455),
                       StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2454));
                okWnd.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE));

                while (okWnd.gameObject.activeSelf)
                    yield return null;

                Destroy(okWnd.gameObject);

                Close();
                yield break;
            }

            // 検査結果表示
            yield return AnalysisResult(item, 0, analyzeInfo.analyze_rate);

            okWnd = OKWindow.Create();
            okWnd.SetModal();
            okWnd.SetText(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                   StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_TUTORIAL_END));
            okWnd.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE));

            while (okWnd.gameObject.activeSelf)
                yield return null;

            Destroy(okWnd.gameObject);

            isLoop = false;
        }

        // 所持アイテムを取得
        CommonUtilBase.CreateConnectDialog();
        yield return CreateMyBagItemList();
        CommonUtilBase.DeleteConnectDialog();

        // メニューを生成
        yield return CreateWindow();
    }
    #endregion


    #region CreateWindow
    /// <summary>
    /// Creates all four submenus, hides every one except the main menu, and sets m_NowWindow only
    /// after the main menu's Init finishes. Until then the Change* methods have no current window
    /// to hide.
    /// </summary>
    IEnumerator CreateWindow()
    {
        m_MainMenu = CollectBookMainMenu.Create();
        m_CatSelectMenu = CollectBookCatSelectMenu.Create();
        m_CatSelectMenu.gameObject.SetActive(false);
        m_SearchMenu = CollectBookSearchMenu.Create();
        m_SearchMenu.gameObject.SetActive(false);
        m_RegistItemMenu = CollectBookRegistItemMenu.Create();
        m_RegistItemMenu.gameObject.SetActive(false);

        // create main menu.
        yield return m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
    }


    // 図鑑データベースにある所持アイテムのリストを取得
    public IEnumerator CreateMyBagItemList()
    {
        m_MyBagRegistItemList.Clear();
        m_BagItemList.Clear();

        // 装備中のアイテムを取得
        EquipListResponsePacket equipList = null;
        yield return CommonUtil.GetEquipList(res => equipList = res);

        // 持ってるアイテムを取得
        List<InventoryListResponsePacket.Bag> bagItemList = null;
        var fulllist = new List<long>();
        // Only the bag list from this callback is kept; the garage list is not read here.
        yield return CommonUtil.GetBagAndGarageItemList(
            (bagList, garageList) =>
            {
                bagItemList = bagList;
                // マスター登録機能のため所持リスト作成用リストを作っておく
                m_BagItemList.AddRange(bagList);
            }
            ,
            false
            );

        // 装備中のアイテムは除外
        foreach (long equipNo in equipList.inEquipItemList)
        {
            for (int i = 0; i < bagItemList.Count; ++i)
            {
                if (equipNo != bagItemList[i].itemUniqueNo)
                    continue;

                fulllist.Add(bagItemList[i].itemUniqueNo);
                break;
            }
        }

        // アバターのアイテムは除外
        foreach (long avatarNo in equipList.avatarItemList)
        {
            for (int i = 0; i < bagItemList.Count; ++i)
            {
                if (avatarNo != bagItemList[i].itemUniqueNo)
                    continue;

                fulllist.Add(bagItemList[i].itemUniqueNo);
                break;
            }
        }

        // 図鑑に無いアイテムは除外
        for (int i = 0; i < bagItemList.Count; ++i)
        {
            CollectBookItemElement element = GlobalResources.GLOBAL_RESOURCES.collectBookItemData.find(bagItemList[i].itemNo);
            if (element == null)
                fulllist.Add(bagItemList[i].itemUniqueNo);
        }

        // 解析が完了しているアイテムは除外
        for (int i = 0; i < bagItemList.Count; ++i)
        {
            // Depends on m_RegistCompItemNoList from the latest CreateRegistItemList run.
            if (m_RegistCompItemNoList.Contains(bagItemList[i].itemNo))
                fulllist.Add(bagItemList[i].itemUniqueNo);
        }

        foreach (var bag in bagItemList)
        {
            // An item excluded for several reasons appears in fulllist more than once, which
            // Contains handles.
            if (fulllist.Contains(bag.itemUniqueNo))
                continue;

            m_MyBagRegistItemList.Add(bag);
        }
    }

    /// <summary>
    /// 登録済みアイテムのリストを作成
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateRegistItemList()
    {
        m_AssortItemDic.Clear();
        m_RegistCompItemNoList.Clear();

        // 全カテゴリを作っておく
        CollectBookItemElement[] items = GlobalResources.GLOBAL_RESOURCES.collectBookItemData.elements;

        foreach (CollectBookItemElement item in items)
        {
            if (!m_AssortItemDic.ContainsKey(item.cat1_name))
                m_AssortItemDic.Add(item.cat1_name, new CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>());

            if (!m_AssortItemDic[item.cat1_name].ContainsKey(item.cat2_name))
                m_AssortItemDic[item.cat1_name].Add(item.cat2_name, new List<CollectBookUI.CollectBookItemInfo>());
        }

        var infoList = new List<CollectBookDisplayListShortResponse.CollectBookItemInfo>();

        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.CollectBookGetDisplayListShort(delegate(CollectBookDisplayListShortResponse.CollectBookItemInfo[] arg1)
        {
            infoList.AddRange(arg1);
        }, OpenCharaNo, 0, 0);

        CommonUtilBase.DeleteConnectDialog();

        // 図鑑の情報をBook内に入れていく
        foreach (var book in infoList)
        {
            // The server's long item_no is narrowed to int so it matches the master lookup and
            // itemNo comparisons elsewhere.
            var info = new CollectBookUI.CollectBookItemInfo();
            info.itemNo = (int)book.item_no;
            info.analysisVal = book.analyze_rate;

            CollectBookItemElement element = GlobalResources.GLOBAL_RESOURCES.collectBookItemData.find((int)book.item_no);

            // Entries without a master record are dropped and counted nowhere.
            if (element == null)
            {
                continue;
            }

            // Categories were pre-created from the same master data, so these guards normally find
            // the keys; they ensure the indexer below has a key.
            if (!m_AssortItemDic.ContainsKey(element.cat1_name))
                m_AssortItemDic.Add(element.cat1_name, new CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>());

            if (!m_AssortItemDic[element.cat1_name].ContainsKey(element.cat2_name))
                m_AssortItemDic[element.cat1_name].Add(element.cat2_name, new List<CollectBookUI.CollectBookItemInfo>());

            // Every kept entry lands here whatever its rate, which is what GetRegistItemNum
            // counts.
            m_AssortItemDic[element.cat1_name][element.cat2_name].Add(info);

            // 解析率が100 %ならリストに登録カウントを追加する
            if (100 <= info.analysisVal)
            {
                // For example, an analyze_rate of 100 adds the item here, while 99 leaves it only
                // in the dictionary.
                m_RegistCompItemNoList.Add(info.itemNo);
            }
        }
    }

    /// <summary>
    /// 登録数を取得. カテゴリが空文字なら全体を数える
    /// </summary>
    public int GetRegistItemNum(string main, string sub)
    {
        int num = 0;

        if (main == string.Empty && sub == string.Empty)
        {
            foreach (var cat1Dic in m_AssortItemDic.Values)
            {
                foreach (var cat2List in cat1Dic.Values)
                {
                    num += cat2List.Count;
                }
            }
        }
        else if (main != string.Empty && sub == string.Empty)
        {
            foreach (var cat2List in m_AssortItemDic[main].Values)
            {
                num += cat2List.Count;
            }
        }
        else if (main != string.Empty && sub != string.Empty)
        {
            num = m_AssortItemDic[main][sub].Count;
        }

        return num;
    }

    /// <summary>
    /// Calls the main menu's Init on every return so its display is rebuilt from the current lists.
    /// </summary>
    public IEnumerator ChangeMainMenu()
    {
        // 参照状態へ
        if (m_NowWindow != null)
        {
            m_NowWindow.SetActive(false);
        }

        m_MainMenu.gameObject.SetActive(true);
        yield return m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
    }

    /// <summary>
    /// Passes the chosen top category to the category menu before it becomes the current window.
    /// </summary>
    public void ChangeCatSelectMenu(string selectCat)
    {
        if(m_NowWindow != null)
        {
            m_NowWindow.SetActive(false);
        }

        m_CatSelectMenu.gameObject.SetActive(true);
        m_CatSelectMenu.Init(selectCat);
        m_NowWindow = m_CatSelectMenu.gameObject;
    }

    /// <summary>
    /// No Init is called, so the search menu keeps whatever state it had when it was last hidden.
    /// </summary>
    public void ChangeSearchMenu()
    {
        if (m_NowWindow != null)
        {
            m_NowWindow.SetActive(false);
        }

        m_SearchMenu.gameObject.SetActive(true);
        m_NowWindow = m_SearchMenu.gameObject;

    }

    /// <summary>
    /// 登録済みアイテムのリストを表示するWindowに変更する関数
    /// </summary>
    /// <param name="list"></param>
    public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject preMenu, string leftTitle)
    {
        m_NowWindow.SetActive(false);

        m_RegistItemMenu.gameObject.SetActive(true);
        m_RegistItemMenu.Init(preMenu, list, leftTitle);
        m_NowWindow = m_RegistItemMenu.gameObject;
    }

    /// <summary>
    /// 登録済みアイテムのリストを表示するWindowに変更する関数
    /// ページ番号とindexの指定付き
    /// </summary>
    /// <param name="list"></param>
    /// <param name="page"></param>
    /// <param name="idx"></param>
    public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject preMenu, string leftTitle, int page, int idx)
    {
        // Same as the overload above, but passes page and idx through to the list menu's Init.
        m_NowWindow.SetActive(false);

        m_RegistItemMenu.gameObject.SetActive(true);

        m_RegistItemMenu.Init(preMenu, list, leftTitle, page, idx);
        m_NowWindow = m_RegistItemMenu.gameObject;
    }

    /// <summary>
    /// 登録済みアイテムリストから帰るときに呼ばれる
    /// </summary>
    /// <param name="menu"></param>
    public void BackFromRegistList(GameObject menu)
    {
        m_NowWindow.SetActive(false);
        menu.SetActive(true);
        m_NowWindow = menu;
    }
    #endregion

    #region RegistItem
    /// <summary>
    /// 所持アイテムのリストからの登録タスク
    /// </summary>
    /// <param name="itemList"></param>
    /// <returns></returns>
    public IEnumerator ItemRegistTask(List<InventoryListResponsePacket.Bag> itemList)
    {
        // Hides the current submenu for the whole task; the end of the task shows it again.
        m_NowWindow.SetActive(false);

        bool isLoop = true;
        while (isLoop)
        {
            InventoryListResponsePacket.Bag registItem = default(InventoryListResponsePacket.Bag);
            int preAnalysis = 0;
            bool result = false;

            ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
            wnd.Init((res, selItem) =>
            {
                result = res;
                registItem = selItem;

                // Destroy takes effect at the end of the frame, so the captured reference is
                // cleared to make the wait loop end on its next check.
                Destroy(wnd.gameObject);
                wnd = null;
            }, itemList,
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT),
            StringTable.GetStringTable(StringTable.TableData.MENU_ARK_YES),
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT));

            wnd.MsgText = string.Format(Consts.GetInstance().COLLECT_BOOK_GUIDE_LIST, Consts.GetInstance().COMMON_GUIDE_KETTEI, StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST));

            while (wnd)
            {
                yield return null;
            }

            if (!result)
            {
                isLoop = false;
                break;
            }

            // 始めの解析値を取得しておく
            System.Nullable<CollectBookUI.CollectBookItemInfo> itemInfo = GetCollectBookItemFromAssortItemDic(registItem.itemNo);
            if (itemInfo.HasValue)
            {
                // Items with no entry yet keep the earlier rate of 0.
                preAnalysis = itemInfo.Value.analysisVal;
            }

            // 登録の確認
            YesNoWindowWithItemBar confirmWnd = YesNoWindowWithItemBar.Create(res => result = res);
            confirmWnd.SetModal();
            confirmWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT), StringTable.GetStringTable(StringTable.TableData.MENU_ARK_NO));
            confirmWnd.SetItemInfoForCollectBook(registItem);
            confirmWnd.SetMsgLabel(
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_UP), preAnalysis),
                string.Format(Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE_CONFIRM),
                    Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST)));

            while (confirmWnd)
            {
                yield return null;
            }

            if (!result)
                continue;

            // 価値が高いアイテムを登録しようとしているか確認するメッセージ
            bool isValuableOK = true;
            yield return CheckValuableItem(registItem, (res) => isValuableOK = res);

            // OKを押して確認されていない場合はキャンセル扱いにする
            if (!isValuableOK)
                continue;

            // 登録する
            CommonUtilBase.CreateConnectDialog();
            CollectBookAnalyzeResponse.Info analyzeInfo = default(CollectBookAnalyzeResponse.Info);
            yield return CommonApi.CollectBookAnalyze(info => analyzeInfo = info, registItem.itemUniqueNo);
            CommonUtilBase.DeleteConnectDialog();

            // The sum is capped at 100. For example, 80 plus a rate of 30 gives 110, which becomes
            // 100.
            int afterAnalysis = preAnalysis + analyzeInfo.analyze_rate;
            if (100 <= afterAnalysis)
            {
                afterAnalysis = 100;
            }

            if (analyzeInfo.api_result == ServerApiResult.GAMEAPIRESULT_FAIL)
            {
                OKWindow ok = OKWindow.Create();
                ok.SetModal();
                ok.SetText(StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2455),
                    StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2454));
                ok.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE));

                while (ok.gameObject.activeSelf)
                {
                    yield return null;
                }

                Destroy(ok.gameObject);

                isLoop = false;
                break;
            }

            // 検査結果表示
            yield return AnalysisResult(registItem, preAnalysis, afterAnalysis);

            // 登録済みリストと所持アイテムを取り直す
            yield return CreateRegistItemList();
            CommonUtilBase.CreateConnectDialog();
            yield return CreateMyBagItemList();
            CommonUtilBase.DeleteConnectDialog();
        }

        // The main-menu bars and total label show the registered list rebuilt after each
        // analysis, so the earlier value for the next pick is the current one too.
        m_MainMenu.UpdateBar();
        m_MainMenu.TotalRegistValLabelText = TotalCompItemNum.ToString();

        // ChangeMainMenu runs as a separate coroutine, so this task returns before the main menu's
        // Init completes.
        m_NowWindow.SetActive(true);
        StartCoroutine(ChangeMainMenu());
    }

    /// <summary>
    /// 登録の選択
    /// </summary>
    /// <returns></returns>
    public IEnumerator ItemRegistTaskLoop()
    {
        // itemListSelectWindowから帰って来れるように変数化しとく.
        InventoryListResponsePacket.Bag registItem = default(InventoryListResponsePacket.Bag);
        // These values are kept across passes so the picker reopens where the user left it; the
        // first pass uses page 1, bar 0 and scroll 0.
        int prevPage = 1;
        int prevSelectBar = 0;
        float prevScrollValue = 0f;

        m_NowWindow.SetActive(false);

        bool isLoop = true;
        while (isLoop)
        {
            int preAnalysis = 0;
            bool result = false;

            ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
            wnd.Init((res, selItem) =>
            {
                result = res;
                registItem = selItem;
                prevPage = wnd.CurrentPage;
                prevSelectBar = wnd.SelectBarCnt;
                prevScrollValue = wnd.PrevScrollValue;

                Destroy(wnd.gameObject);
                wnd = null;
            }, MyBagRegistItemList,
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT),
            StringTable.GetStringTable(StringTable.TableData.MENU_ARK_YES),
            StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT));

            wnd.MsgText = string.Format(Consts.GetInstance().COLLECT_BOOK_GUIDE_LIST, Consts.GetInstance().COMMON_GUIDE_ACTIVE, StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST));

            // The new window gets one frame before the saved page, bar and scroll are applied to
            // it.
            yield return null;

            wnd.SelectPrevBar(prevPage, prevSelectBar, prevScrollValue);

            while (wnd)
            {
                yield return null;
            }

            if (!result)
            {
                isLoop = false;
                break;
            }

            // 始めの解析値を取得しておく
            System.Nullable<CollectBookUI.CollectBookItemInfo> itemInfo = GetCollectBookItemFromAssortItemDic(registItem.itemNo);
            if (itemInfo.HasValue)
            {
                preAnalysis = itemInfo.Value.analysisVal;
            }

            // 登録の確認
            YesNoWindowWithItemBar confirmWnd = YesNoWindowWithItemBar.Create(res => result = res);
            confirmWnd.SetModal();
            confirmWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.EQUIPMENT_SELECT), StringTable.GetStringTable(StringTable.TableData.MENU_ARK_NO));
            confirmWnd.SetItemInfoForCollectBook(registItem);
            confirmWnd.SetMsgLabel(
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_UP), preAnalysis),
                string.Format(Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE_CONFIRM),
                    Consts.GetInstance().COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR,
                    StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REGIST)));

            while (confirmWnd)
            {
                yield return null;
            }

            if (!result)
                continue;

            // 価値が高いアイテムを登録しようとしているか確認するメッセージ
            bool isValuableOK = true;

            yield return CheckValuableItem(registItem, (res) => isValuableOK = res);

            // OKを押して確認されていない場合はキャンセル扱いにする
            if (!isValuableOK)
                continue;

            // 登録して検査結果表示
            yield return Analysis(registItem, preAnalysis);

            // Analysis has rebuilt the list on success. After an API failure the list is
            // unchanged, so the loop goes on while items remain.
            isLoop = MyBagRegistItemList.Count > 0;
        }

        m_NowWindow.SetActive(true);

        m_MainMenu.UpdateBar();
        m_MainMenu.TotalRegistValLabelText = TotalCompItemNum.ToString();

        StartCoroutine(ChangeMainMenu());
    }

    /// <summary>
    /// 登録して結果を表示する
    /// </summary>
    IEnumerator Analysis(InventoryListResponsePacket.Bag registItem, int preAnalysis)
    {
        CommonUtilBase.CreateConnectDialog();

        CollectBookAnalyzeResponse.Info analyzeInfo = default(CollectBookAnalyzeResponse.Info);
        yield return CommonApi.CollectBookAnalyze(info => analyzeInfo = info, registItem.itemUniqueNo);

        CommonUtilBase.DeleteConnectDialog();

        if (analyzeInfo.api_result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            OKWindow ok = OKWindow.Create();
            ok.SetModal();
            ok.SetText(StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2455),
                StringTable.GetStringTable(StringTable.TableData.HAKATABOUEKI_OKCIRCLESOUBI_2454));
            ok.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE));

            while (ok.gameObject.activeSelf)
            {
                yield return null;
            }

            Destroy(ok.gameObject);
            yield break;
        }

        // For example, an earlier rate of 95 plus 10 is capped at 100, which selects the
        // completion text in AnalysisResult.
        int afterAnalysis = preAnalysis + analyzeInfo.analyze_rate;
        if (100 <= afterAnalysis)
        {
            afterAnalysis = 100;
        }

        // 検査結果表示
        yield return AnalysisResult(registItem, preAnalysis, afterAnalysis);

        // 登録済みリストと所持アイテムを取り直す
        yield return CreateRegistItemList();
        CommonUtilBase.CreateConnectDialog();
        yield return CreateMyBagItemList();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 登録後の演出
    /// </summary>
    /// <returns></returns>
    public IEnumerator AnalysisResult(InventoryListResponsePacket.Bag item, int preAnalysis, int afterAnalysis)
    {
        var wnd = OKWindowWithItemBar.Create();
        wnd.SetModal();

        if (preAnalysis < 0)
        {
            System.Nullable<CollectBookUI.CollectBookItemInfo> itemInfo = GetCollectBookItemFromAssortItemDic(item.itemNo);
            preAnalysis = itemInfo.HasValue ? itemInfo.Value.analysisVal : 0;
        }

        wnd.SetItemInfo(item);

        // The connect dialog is shown for a single frame before the labels are set.
        CommonUtilBase.CreateConnectDialog();
        yield return null;

        CommonUtilBase.DeleteConnectDialog();

        if (afterAnalysis < 100)
        {
            wnd.SetMsgLabel(
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_UP), preAnalysis),
                Consts.GetInstance().COMMON_GUIDE_KETTEI,
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANADATA_NOUHIN)
                );
        }
        else
        {
            wnd.SetMsgLabel(
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYZE),
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_ANALYSIS_COMPLETE),
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BASIC_BONUS),
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REWARD_GET),
                StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_KAITEN_NOUHIN)
                );
        }

        // The OK label is set only after two seconds have passed.
        yield return new WaitForSeconds(2f);

        wnd.OKButtonLael.text = StringTable.GetStringTable(StringTable.TableData.PARTY_NUM_OK_2);

        {
            // Unity's overloaded != makes this false once the window is destroyed, which ends the
            // wait.
            NullChecker nc = () => wnd != null;
            while (nc())
                yield return null;
        }
    }

    /// <summary>
    /// ボーナス獲得の表示
    /// </summary>
    IEnumerator BonusDisp(AchievementElement ele, BONUS_GAIN_BAG kind)
    {
        OKWindowWithFrame wnd = null;

        wnd = OKWindowWithFrame.Create(false);
        wnd.SetModal();
        wnd.OKButtonLael.text = StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE);

        string title = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BASIC_BONUS);
        string name = ele.name;
        string msg = null;

        foreach (AchievementElement.RewardItemInfo reward in ele.rewardItems)
        {
            // Reward slots with a zero item number or zero count are skipped.
            if (reward.item_no == 0 || reward.item_num == 0)
                continue;

            ItemElement rewardItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(reward.item_no);
            msg = string.Format(StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REWARD_GET),
                string.Concat(rewardItem.jpName, Consts.GetInstance().ITEM_NUM_SEPARATOR, reward.item_num))
                + Consts.GetInstance().COLLECT_BOOK_REWARD_LINE_END;
        }

        // 受け取り先
        if (kind == BONUS_GAIN_BAG.BAG)
        {
            msg = msg + Consts.GetInstance().COLLECT_BOOK_REWARD_PLACE_START + StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REWARD_BAG) + Consts.GetInstance().COLLECT_BOOK_REWARD_PLACE_END;
        }
        else
        {
            msg = msg + Consts.GetInstance().COLLECT_BOOK_REWARD_PLACE_START + StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_REWARD_GARAGE) + Consts.GetInstance().COLLECT_BOOK_REWARD_PLACE_END;
        }

        wnd.SetMsg(title, name, msg);

        while (wnd)
            yield return null;
    }

    /// <summary>
    /// ボーナス獲得失敗の表示
    /// </summary>
    IEnumerator BonusFailInfoDisp(ServerApiResult res)
    {
        OKWindow wnd = OKWindow.Create();

        string title = string.Empty;
        string msg = string.Empty;

        title = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_BASIC_BONUS);
        msg = StringTable.GetStringTable(StringTable.TableData.COMMON_BONUS_GAIN_FAILED);

        wnd.SetModal();
        wnd.SetText(title, msg);

        while (wnd.gameObject.activeSelf)
            yield return null;
    }

    /// <summary>
    /// Searches every category for the first entry with this item number and returns null when
    /// there is none. Because Nullable requires a value type, the caller gets a copy of the entry.
    /// </summary>
    public System.Nullable<CollectBookUI.CollectBookItemInfo> GetCollectBookItemFromAssortItemDic(int item_id)
    {
        foreach (var cat1Dic in m_AssortItemDic.Values)
        {
            foreach (var cat2List in cat1Dic.Values)
            {
                foreach (var itemInfo in cat2List)
                {
                    if (itemInfo.itemNo != item_id)
                        continue;

                    return itemInfo;
                }
            }
        }

        return null;
    }
    #endregion


    #region Common
    /// <summary>
    /// Tears the screen down. It destroys the submenus, reactivates preUI and shifts it back 3000
    /// units, shows the main UI again, and destroys this object.
    /// </summary>
    public void Close()
    {
        if (m_MainMenu != null)
        {
            Destroy(m_MainMenu.gameObject);
        }

        if (m_CatSelectMenu != null)
        {
            Destroy(m_CatSelectMenu.gameObject);
        }

        if (m_RegistItemMenu != null)
        {
            Destroy(m_RegistItemMenu.gameObject);
        }

        if (m_SearchMenu != null)
        {
            Destroy(m_SearchMenu.gameObject);
        }

        if (m_PreUI != null)
        {
            m_PreUI.SetActive(true);
            Vector3 pos = m_PreUI.transform.localPosition;
            pos.x += 3000f;
            m_PreUI.transform.localPosition = pos;
        }

        UIManager.MainUIVisible = true;

        // DestroyImmediate runs OnDestroy straight away, which repeats the submenu checks and
        // clears inst before this method continues.
        DestroyImmediate(this.gameObject);

        inst = null;
    }

    /// <summary>
    /// Handles destruction that does not go through Close: the submenus are released through their
    /// own GameObjects and inst is cleared.
    /// </summary>
    void OnDestroy()
    {
        if (m_MainMenu != null)
        {
            Destroy(m_MainMenu.gameObject);
        }

        if (m_CatSelectMenu != null)
        {
            Destroy(m_CatSelectMenu.gameObject);
        }

        if (m_RegistItemMenu != null)
        {
            Destroy(m_RegistItemMenu.gameObject);
        }

        if (m_SearchMenu != null)
        {
            Destroy(m_SearchMenu.gameObject);
        }

        inst = null;
    }

    /// <summary>持っているアイテムが登録されているかどうか</summary>
    /// <param name="checkNo"></param>
    /// <returns></returns>
    public bool IsRegistItem(int checkNo)
    {
        foreach(int itemNo in m_RegistCompItemNoList)
        {
            if(itemNo == checkNo)
                return true;
        }
        return false;
    }
    #endregion

    #region CheckValuableItem
    /// <summary>
    /// Reports true through dst when the item is not valuable. Otherwise it reports whether the
    /// user pressed OK in the warning window. A null dst is replaced with a no-op so the callbacks
    /// below can always call it.
    /// </summary>
    IEnumerator CheckValuableItem(InventoryListResponsePacket.Bag checkItem, System.Action<bool> dst)
    {
        if (dst == null)
            dst = (res) => {};

        CommonUtilBase.CreateConnectDialog();

        long[] itemIds = { checkItem.itemUniqueNo };
        FullItemInfo[] items = new FullItemInfo[0];

        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(itemIds,
            InventoryType.BAG,
            result =>
            {
                // The count is forced to 1 so the finder judges the single instance being
                // registered.
                result[0].item_amount = 1;

                var creator = new ItemFinderDirector();
                var finder = creator.Create(new ValuableItemFinderBuilder());

                items = finder.FindItems(result);
            });

        CommonUtilBase.DeleteConnectDialog();

        // For example, if the finder returns one item, the warning window decides the result; if
        // it returns none, the item passes without a prompt.
        if (items.Length > 0)
        {
            bool isOK = false;

            yield return ValuableItemConfirmationExec(res => isOK = res, items);

            dst(isOK);
        }
        else
        {
            dst(true);
        }
    }

    /// <summary>
    /// Opens the warning window and polls until its callback fires. Only kConfirmationOK reports
    /// true; every other result reports false.
    /// </summary>
    IEnumerator ValuableItemConfirmationExec(System.Action<bool> dst, FullItemInfo[] items)
    {
        var isExec = true;

        CommonUtil.CreateValuableItemConfirmationWindow(confirmation_result =>
        {
            dst(confirmation_result == ValuableItemConfirmationResult.kConfirmationOK);
            isExec = false;
        }, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_CONFIRMATION_TITLE),
           StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_CONFIRMATION_MSG1),
           StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_CONFIRMATION_MSG2),
           StringTable.GetStringTable(StringTable.TableData.MENU_ARK_CLOSE),
           items, gameObject, false);

        while(isExec)
        {
            yield return null;
        }
    }
    #endregion
    #endregion
}
