/*
 * Shows the items held in the warehouse as a paged list of item bars and lets the player take them
 * out into the bag. Awake builds one list per item category and restores the two checkbox options,
 * and Start wires the category and sort pull-downs to the manager set through Manager. Each Init
 * run fills the lists from the server, or removes only the drawer item just taken out, then
 * filters, sorts and pages the selected list into at most ten reusable bars. Clicking a bar checks
 * how many of that item the bag can still stack and then hands off to the manager's detail view,
 * count window or DrawerTask. Focus links shared with the deposit window are also built here, and
 * the checkbox states are saved to PlayerPrefs on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class WarehouseDrawerWindow : UiPanelControl
{
    /// <summary>
    /// Sets both how many bars CreateBar makes and how many items one page shows, so the page math
    /// and the bar offset in UpdateBar both depend on it.
    /// </summary>
    private const int BAR_MAX = 10;

    [SerializeField] //타이틀
    private UILabel m_TitleLabel;
    [SerializeField] //분류텍스트
    private UILabel m_CatLabel;
    [SerializeField] //상세보기
    private UILabel m_BagFrameLabel;
    [SerializeField] //정렬
    private UILabel m_SortLabel;
    [SerializeField] //상세보기
    private GameObject m_OpenDetailBox;
    [SerializeField] //개별선택
    private GameObject m_CountBox;

    [SerializeField] //가방 수치
    private UILabel m_BagFrameValLabel;
    [SerializeField] //페이지 컨트롤
    private BarPageControl m_BarPageCtrl;

    [SerializeField] //바 스크롤 패널
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    /// <summary>
    /// Must be set through Manager before Start runs, since Start, Init and every click handler
    /// dereference it.
    /// </summary>
    private WarehouseWindowManager m_Mane; //매니저
    /// <summary>
    /// Filled in Awake with eight keys, one per cast value 0 to 7. ALL receives every fetched bag,
    /// while a category list receives only bags whose item kind matches.
    /// </summary>
    private CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic; //아이템 리스트
    private WarehouseWindowManager.ItemKind m_NowDispKind; //현재 표시중인 분류
    /// <summary>
    /// Starts as OLDER in Awake and is reapplied to m_SelectList after every reload, category
    /// change or filter change.
    /// </summary>
    private SortFilterUtil.SortKind m_NowSortKind; //현재 표시중인 정렬기준

    /// <summary>
    /// Filled once by CreateBar and then reused across pages; UpdateBar only rebinds and shows or
    /// hides these bars.
    /// </summary>
    private List<ItemBarBase> m_BarList; //진열 중인 아이템바 리스트

    private bool m_isInit; //UI 초기화 참/거짓
    /// <summary>
    /// Off while Init runs or the deposit alert is open, so the back key cannot close the window in
    /// those states.
    /// </summary>
    private bool m_isBackKey; //백키 처리 허용 참/거짓

    [SerializeField] //대분류
    PullDownListButton m_CategoryPullDownButton;
    [SerializeField] //정렬
    PullDownListButton m_SortPullDownButton;

    // 목록의 리스트
    List<UIFocusableItemLinkElem> m_PageLinkEleList;
    /// <summary>
    /// The deposit window's pull-down button, used as the extra link target on the category button
    /// and on every item bar.
    /// </summary>
    GameObject m_DepoFirstObj; //창고모드로 전환시 바 버튼 예외사항 처리
    // 포커스리스트
    UIFocusableComponent m_FocusCom;

    // 정렬 처리 옵션
    ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

    // 필터 적용이 끝나고 정렬할 리스트
    List<InventoryListResponsePacket.Bag> m_SelectList;

    // 창고 용량
    private int m_warehouseCapacity;

    /// <summary>서랍에서 열었을 경우 해당 서랍의 unique ID</summary>
    private long m_DrawerUniqueID = -1;

    /// <summary>상세보기 창</summary>
    [SerializeField]
    private UICheckbox m_detailCheckBox;
    /// <summary>상세보기 텍스트</summary>
    [SerializeField]
    private UILabel m_detailCheckLabel;
    /// <summary>개별선택 창</summary>
    [SerializeField]
    private UICheckbox m_countCheckBox;
    /// <summary>개별선택 텍스트</summary>
    [SerializeField]
    private UILabel m_countCheckLabel;
    /// <summary>List item element's detail checkbox option key</summary>
    public const string WAREHOUSE_OP_ITEM_DETAIL = "IsDetailCheck";
    /// <summary>List item element's individual checkbox option key</summary>
    public const string WAREHOUSE_OP_EACH_SELECT = "IsCountCheck";

    /// <summary>
    /// 서랍이벤트에서 이 창을 열고 서랍 uniqueNo 세팅
    /// </summary>
    public long drawerUniqueID
    {
        // A value above zero makes the next Init remove that one item from every list rather than
        // fetching the whole warehouse again; Init then resets it to -1.
        set { m_DrawerUniqueID = value; }
    }

    /// <summary>
    /// 상세보기 사용여부
    /// </summary>
    public bool IsOpenDetail { get { return !m_detailCheckBox.isChecked; } }
    /// <summary>
    /// 개별선택 사용여부
    /// </summary>
    public bool IsSelectCount { get { return m_countCheckBox.isChecked; } }
    public PullDownListButton PullDownButtonObj { get { return m_CategoryPullDownButton; } }
    /// <summary>
    /// 화살표
    /// </summary>
    public GameObject LeftArrow { get { return m_BarPageCtrl.LeftArrowObject; } }
    /// <summary>
    /// 상세보기
    /// </summary>
    public GameObject OpenDetailBoxObj { get { return m_OpenDetailBox; } }
    /// <summary>
    /// 선택창
    /// </summary>
    public GameObject CountCheckObj { get { return m_CountBox; } }
    /// <summary>
    /// 정렬 기준 get,set
    /// </summary>
    public SortFilterUtil.SortKind SelectSortKind
    {
        get { return m_NowSortKind; }
        set { m_NowSortKind = value; }
    }

    /// <summary>
    /// 창 생성
    /// </summary>
    public static WarehouseDrawerWindow Create()
    {
        // Builds the UI under the UI root and returns its WarehouseDrawerWindow component; Manager
        // must still be set before Start.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "").GetComponent<WarehouseDrawerWindow>();
    }

    /// <summary>
    /// 한번만 실행되는 초기화 함수
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_ItemDic = new CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>>();
        // The loop bound must cover every ItemKind value used as a key elsewhere, because Init and
        // ChangeCategory index the dictionary directly.
        for (int i = 0; i < 8; ++i)
        {
            m_ItemDic.Add((WarehouseWindowManager.ItemKind)i, new List<InventoryListResponsePacket.Bag>());
        }

        // Runs here so the checkbox states are restored before any Init or click handler reads
        // IsOpenDetail or IsSelectCount.
        LoadCheckBoxOption();

        m_PageLinkEleList = new List<UIFocusableItemLinkElem>();
        m_BarList = new List<ItemBarBase>();

        m_BarPageCtrl.MaxPage = 1; // 1페이지부터 시작
        m_BarPageCtrl.NowPage = 1; // 현재는 1페이지
        // A page change from the page control only redraws the bars, without re-sorting or
        // refiltering.
        m_BarPageCtrl.UpdateFunc = (obj) => { UpdateBar(); };

        m_NowDispKind = WarehouseWindowManager.ItemKind.ALL; // 전체부터 표시한다
        m_NowSortKind = SortFilterUtil.SortKind.OLDER; // 오래된순 정렬

        m_SelectList = new List<InventoryListResponsePacket.Bag>();
        m_detailCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.OPEN_DETAIL);
        m_countCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.DUPLICATE_OK);

        SetText();
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DRAWER);
        m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.CATEGORY);
        m_BagFrameLabel.text = StringTable.GetStringTable(StringTable.TableData.DETAIL);
        m_SortLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT);
    }

    /// <summary>
    /// ウェアハウス　ウィンドウ設定
    /// </summary>
    public WarehouseWindowManager Manager
    {
        set { m_Mane = value; }
    }

    /// <summary>
    /// UI初期化 trueの場合初期化済み
    /// </summary>
    public bool IsInit
    {
        get { return m_isInit; }
    }

    /// <summary>
    /// 始まりで一度実行されるfunction
    /// </summary>
    void Start()
    {
        // Filter settings are loaded only in the new filter mode; otherwise m_sortFilterSettings
        // stays null.
        if (m_Mane.IsUseNewFilterSort)
        {
            // ソート・フィルター項目の設定情報読み込む
            m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
        }

        if (m_CategoryPullDownButton != null)
        {
            m_CategoryPullDownButton.Init(m_Mane.GetCategoryNameList(), (name) =>
            {
                WarehouseWindowManager.ItemKind kind = m_Mane.GetCategoryKind(name);
                // Choosing the filter entry opens the filter window each time instead of switching
                // the category list, and the list is rebuilt later in ChangeSortFilter.
                if (m_Mane.IsUseNewFilterSort && kind == WarehouseWindowManager.ItemKind.SORT_FILTER)
                {
                    m_NowDispKind = kind;
                    SortFilterClick();
                    return;
                }
                ChangeCategory(kind);
            });
            // Lets the same entry be chosen again so the filter window can be reopened;
            // ChangeCategory would ignore a repeated plain category.
            m_CategoryPullDownButton.PermitSameSelect = m_Mane.IsUseNewFilterSort;
        }

        if (m_SortPullDownButton != null)
        {
            m_SortPullDownButton.Init(m_Mane.GetSortNameList(), (name) =>
            {
                SortFilterUtil.SortKind kind = m_Mane.GetSortKind(name);
                ChangeSort(kind);
            });
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public IEnumerator Init()
    {
        // Both flags stay false while the list is loading, so clicks and the back key are ignored
        // until the end of this coroutine.
        m_isBackKey = false;
        m_isInit = false;

        // After one item is taken out, only that item is dropped from the cached lists, so the
        // server is not asked for the full list again.
        if (m_DrawerUniqueID > 0)
        {
            List<InventoryListResponsePacket.Bag> ret;
            IEnumerator<List<InventoryListResponsePacket.Bag>> itr = m_ItemDic.Values.GetEnumerator();
            try
            {
                while (itr.MoveNext())
                {
                    ret = itr.Current;
                    // ドロワーのために取得しているので、一度消さないと
                    ret.Remove(ret.Find(bag => bag.itemUniqueNo == m_DrawerUniqueID));
                }
            }
            finally
            {
                if (itr != null) itr.Dispose();
            }
            // Resetting here makes the next Init a full reload unless drawerUniqueID is set again.
            m_DrawerUniqueID = -1;
        }
        else
        {
            // ウィンドウ召還時にアイテムリストアップ
            foreach (List<InventoryListResponsePacket.Bag> list in m_ItemDic.Values)
            {
                // Lists are emptied before the fetch so a reopened window does not repeat bags
                // from the last listing.
                list.Clear();
            }

            // The coroutine waits here for the garage listing; the callback gets the bag array and
            // the warehouse capacity.
            yield return CommonApi.ListupGarageStart((bags, capacity) =>
            {
                m_warehouseCapacity = capacity;
                int index = 1;
                for (int i = 0; i < bags.Length; ++i)
                {
                    InventoryListResponsePacket.Bag bag = bags[i];
                    // Each bag gets its item data and a 1-based running index and is written back
                    // into the array before being added to any list.
                    bag.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
                    bag.index = index;
                    bags[i] = bag;
                    ++index;

                    m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Add(bags[i]);

                    // Kinds 1, 2, 3, 4, 6 and 7 also go into a category list; any other kind, 5
                    // among them, appears only under ALL.
                    switch (bag.itemElement.itemKind)
                    {
                        case 1:
                            m_ItemDic[WarehouseWindowManager.ItemKind.USE].Add(bags[i]);
                            break;
                        case 2:
                            m_ItemDic[WarehouseWindowManager.ItemKind.WEAPON].Add(bags[i]);
                            break;
                        case 3:
                            m_ItemDic[WarehouseWindowManager.ItemKind.CLOTH].Add(bags[i]);
                            break;
                        case 4:
                            m_ItemDic[WarehouseWindowManager.ItemKind.COLLECT].Add(bags[i]);
                            break;
                        case 6:
                            m_ItemDic[WarehouseWindowManager.ItemKind.AVA_WEAPON].Add(bags[i]);
                            break;
                        case 7:
                            m_ItemDic[WarehouseWindowManager.ItemKind.AVA_CLOTH].Add(bags[i]);
                            break;
                    }
                }
            });
        }

        m_BagFrameValLabel.text = string.Format("", m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Count, m_warehouseCapacity);

        // In filter mode the list is rebuilt from the saved settings and the category button shows
        // the filter label in place of a category name.
        if (m_Mane.IsUseNewFilterSort && m_NowDispKind == WarehouseWindowManager.ItemKind.SORT_FILTER)
        {
            CreateFilterList();
            m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
        }
        else
        {
            // Here m_SelectList refers to the same list object stored in the dictionary for that
            // category.
            m_SelectList = m_ItemDic[m_NowDispKind];
        }

        SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
        m_SortPullDownButton.SelectBar(m_Mane.GetSortName(m_NowSortKind));

        // Pages are count / 10 + 1, less one when the count is a nonzero multiple of 10: 25 items
        // give 3 pages, 20 give 2, and 0 gives 1.
        int maxpage = m_SelectList.Count / BAR_MAX + 1;
        if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
        {
            --maxpage;
        }
        m_BarPageCtrl.MaxPage = maxpage;

        // Bars and their focus links are made only on the first Init; AddBarLink uses m_FocusCom,
        // so AddLinkEle must have run before that.
        if (m_BarList.Count == 0)
        {
            CreateBar();
            AddBarLink();
        }

        // Keeps the current page valid when the list has shrunk, for example 11 items on page 2
        // becoming 10 items with only one page.
        if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
        {
            m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
        }

        UpdateBar(true);
        m_isInit = true;
        m_isBackKey = true;
        // Runs last, after the bars exist and are bound, so the manager rebuilds focus over the
        // current objects.
        m_Mane.UpdateFocusList();
    }

    /// <summary>
    /// 아이템 바를 생성하여 연결
    /// </summary>
    void CreateBar()
    {
        // Removes any existing bars before BAR_MAX new ones are made from the warehousebar1
        // prefab, and the callback stores them in m_BarList.
        m_ScrollBarPanel.AllBarDestroy();

        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(null, list => m_BarList = list,
            BAR_MAX, "warehousebar1", this);
    }

    /// <summary>
    /// 아이템 바에 아이템 정보를 저장, 갱신하는 함수
    /// </summary>
    void UpdateBar(bool isReposion = false)
    {
        int offset = (m_BarPageCtrl.NowPage - 1) * BAR_MAX; // ex) 3페이지 -> 20부터 시작
        List<InventoryListResponsePacket.Bag> ownerlist = m_SelectList;

        GameObject topObj = null;

        // With no items, the first bar is shown in its no-item mode, so m_BarList must hold at
        // least one bar.
        if (ownerlist.Count == 0) // 아이템 0
        {
            foreach (ItemBarBase item in m_BarList)
            {
                item.gameObject.SetActive(false);
            }

            m_BarList[0].gameObject.SetActive(true);
            m_BarList[0].NoItemMode();
            m_ScrollBarPanel.ScrollReset(false);

            topObj = m_BarList[0].gameObject;
            UpdateUpObjectOfBarPageLink(topObj);
        }
        else
        {
            foreach (ItemBarBase item in m_BarList)
            {
                // Bars past the end of the list are hidden, so a last page with 3 of 10 items
                // shows only three bars.
                if (offset >= ownerlist.Count)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                    item.NormalMode();
                    InventoryListResponsePacket.Bag nowbag = ownerlist[offset];

                    item.SetItem(ownerlist[offset]);
                    // The key icon shows whether the bag is locked, and ClickBar refuses to take
                    // out locked bags.
                    item.KeySprite.enabled = nowbag.locked;

                    item.Emark.enabled = false;
                    item.ChangeNormal();
                    ItemElement e = nowbag.itemElement;

                    if (e.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                    {
                        item.SetWeaponUniqueInfo(ownerlist[offset]);
                    }
                    // Armor gets cloth details unless its sub-kind is 42.
                    if (e.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && e.itemsubKind != 42)
                    {
                        item.SetClothUniqueInfo(ownerlist[offset]);
                    }

                    // After the loop, topObj is the last shown bar, which becomes the up link of
                    // the page controls.
                    topObj = item.gameObject;
                    ++offset;
                }
            }
            m_ScrollBarPanel.ScrollReset(isReposion);

            UpdateUpObjectOfBarPageLink(topObj);
        }
    }

    /// <summary>
    /// クリックの時に行なう処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(UnityEngine.GameObject component)
    {
        // Clicks are dropped before Init finishes and while a bar click, the filter window or a
        // manager task holds isClickBarTask.
        if (m_isInit == false) return;
        if (m_Mane.isClickBarTask) return;

        string name = component.name;

        if (name == "BackButton")
        {
            m_Mane.CloseAll();
            return;
        }
        if (name == "pullDwonButton")
        {
            SortFilterClick();
            return;
        }
        if (name == "ItemBar(Clone)")
        {
            // Runs as a coroutine because the handler must wait for the bag listing before it can
            // decide anything.
            StartCoroutine(ClickBar(component));
            return;
        }
    }

    /// <summary>
    /// バックキー押したら動く
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            m_Mane.CloseAll();
        }
    }

    /// <summary>
    /// カテゴリアイテム変更
    /// </summary>
    /// <param name="kind"></param>
    void ChangeCategory(WarehouseWindowManager.ItemKind kind)
    {
        // Choosing the shown category again does nothing, and any other category returns to page
        // 1.
        if (m_NowDispKind == kind) return;
        m_NowDispKind = kind; //変更した状態を保存
        m_SelectList = m_ItemDic[m_NowDispKind]; //カテゴリ別で分けた状態でアイテムリストアップ

        SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind); //選ばれたソートの基準で前処理

        int maxpage = m_SelectList.Count / BAR_MAX + 1; //最終ページ
        bool yes = m_SelectList.Count % BAR_MAX == 0; //割り算できれいに区切れば真
        if (yes)
        {
            --maxpage;
        }

        // With an empty list, maxpage above comes out as 0, so the page count is forced to 1.
        bool iset = m_SelectList.Count == 0; //アイテムが0数の時確認して処理
        if (iset)
        {
            m_BarPageCtrl.MaxPage = 1;
        }
        else
        {
            m_BarPageCtrl.MaxPage = maxpage;
        }
        m_BarPageCtrl.NowPage = 1;

        UpdateBar();

    }

    /// <summary>
    /// ソート基準でアイテム並べ変え
    /// </summary>
    /// <param name="kind"></param>
    void ChangeSort(SortFilterUtil.SortKind kind)
    {
        // The new order is applied to the current filtered or category list, and the view returns
        // to page 1.
        if (m_NowSortKind == kind) return;
        m_NowSortKind = kind; //変更した状態を保存

        SortFilterUtil.ExecSortItem(ref m_SelectList, kind); //選ばれたソートの基準で前処理

        int maxpage = m_SelectList.Count / BAR_MAX + 1; //最終ページ
        if (m_SelectList.Count % BAR_MAX == 0)
        {
            --maxpage;
        }

        if (m_SelectList.Count == 0)
        {
            m_BarPageCtrl.MaxPage = 1;
        }
        else
        {
            m_BarPageCtrl.MaxPage = maxpage;
        }
        m_BarPageCtrl.NowPage = 1; //現在のページも1ページに変更

        UpdateBar();
    }

    IEnumerator ClickBar(UnityEngine.GameObject component)
    {
        // Set first so that other bar clicks are ignored while this one waits for the server.
        m_Mane.isClickBarTask = true;

        ItemBarBase bar = component.GetComponent<ItemBarBase>();  // 押したバーを記録
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.ItemInfo.itemNo);
        // バッグに積める上限数
        int stackLimit = element.maxStack + (element.maxStack >= 99 ? MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types) : 0);

        // バッグの中身を取得
        InventoryListResponsePacket.Bag[] bags = null;
        yield return CommonApi.GetInventoryItemListStart((obj) => bags = obj.inBag);

        // いま持っている数を探す
        int alreadydrawerCnt = 0;
        // Items that do not stack skip the bag scan, so alreadydrawerCnt stays 0 for them.
        if (element.maxStack != 1)
        {
            for (int cnt = 0; cnt < bags.Length; ++cnt)
            {
                if (element.itemNo == bags[cnt].itemNo)
                {
                    alreadydrawerCnt = bags[cnt].itemCount;

                    // If a matching bag stack is already at the limit, an alert is shown and the
                    // click flag is cleared so the player can pick another bar.
                    if (stackLimit <= alreadydrawerCnt)
                    {
                        // 上限一杯なら
                        OKWindow alert = OKWindow.Create();
                        alert.SetText(StringTable.GetStringTable(StringTable.TableData.NOTICE),
                            StringTable.GetStringTable(StringTable.TableData.BAG_ITEM_MAX));
                        alert.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
                        alert.SetModal();
                        alert.SetAutoDestroyFlag(true);
                        m_Mane.isClickBarTask = false;
                        yield break;
                    }
                }
            }
        }

        // 상세보기
        if (m_Mane.IsOpenDetail)
        {
            // In detail mode the manager takes over with the fetched bag array, and isClickBarTask
            // is not cleared here.
            m_Mane.ChangeToDrawer(bar.ItemInfo, ref bags);
            yield break;
        }

        // 잠긴 아이템은 꺼낼 수 없음
        if (bar.ItemInfo.locked)
        {
            m_Mane.isClickBarTask = false;
            yield break;
        }

        // 꺼낼 수 있는 수
        int markCnt = stackLimit;
        if (bar.ItemInfo.itemCount < markCnt)
        {
            markCnt = bar.ItemInfo.itemCount;
        }
        if (element.maxStack != 1 && markCnt + alreadydrawerCnt > stackLimit)
        {
            markCnt = stackLimit - alreadydrawerCnt;
        }

        // The count window opens only when individual selection is on, the item stacks and more
        // than one can be taken; otherwise markCnt is taken out straight away.
        if (IsSelectCount && element.maxStack > 1 && markCnt > 1)
        {
            // 개별선택
            m_Mane.CountOnlyWindow.SetInfo(bar.ItemInfo, element, WarehouseCountOnlyWindow.TYPE.DRAWER, markCnt);
            m_Mane.CountOnlyWindow.gameObject.SetActive(true);
        }
        else
        {
            // DrawerTask runs on GameSystem.inst rather than on this component.
            GameSystem.inst.StartCoroutine(m_Mane.DrawerTask(bar.ItemInfo, element, markCnt));
        }
        // The main window is hidden on both the count-window path and the direct path.
        m_Mane.SetMainActive(false);
    }

    /// <summary>
    /// 알림창 CoroutineProgram
    /// </summary>
    /// <returns></returns>
    IEnumerator AlartDeposit()
    {
        // The back key is off until the alert object is no longer active.
        m_isBackKey = false;

        GameObject alertWindow = CommonApiBase.CreateUi("Prefab/CommonUi/Alert/ErrOK", "");
        OKWindow alert13 = alertWindow.AddComponent<OKWindow>();
        alert13.SetText(m_Mane.m_TextDict[12], m_Mane.m_TextDict[13]);
        alert13.SetModal();

        // Polls each frame until the alert deactivates, then destroys it at once and turns the
        // back key back on.
        while (alertWindow.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.DestroyImmediate(alertWindow);
        m_isBackKey = true;
    }

    /// <summary>
    /// 정렬 필터
    /// </summary>
    public void SortFilterClick()
    {
        // 정렬 필터의 설정치 반영
        m_Mane.isClickBarTask = true;
        // 메인 비활성화
        m_Mane.SetMainActive(false);
        // 정렬 필터를 연다
        ItemSortFilterWindow.CreateNameSearch(ret =>
        {
            m_Mane.isClickBarTask = false;
            // 메인 활성화
            m_Mane.SetMainActive(true);

            // Runs after the main window is active again, so the rebuilt bars are drawn into a
            // visible window.
            ChangeSortFilter(ret);
        }, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.GarageDrawer);
    }

    /// <summary>
    /// 정렬 필터로 설정된 옵션으로 아이템 바 수정
    /// </summary>
    /// <param name="settings"></param>
    void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
    {
        // Stored first because CreateFilterList reads m_sortFilterSettings.
        m_sortFilterSettings = settings;

        // 정렬 필터 정보를 토대로 필터 처리
        CreateFilterList();

        // 선택된 정렬 처리
        SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);

        m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);

        // 진열 페이지 계산
        int maxpage = m_SelectList.Count / BAR_MAX + 1;
        bool yes = m_SelectList.Count % BAR_MAX == 0;
        if (yes)
        {
            --maxpage;
        }
        // An empty filter result still gets one page so the page control stays valid.
        if (this.m_SelectList.Count == 0)//아이템이 0
        {
            m_BarPageCtrl.MaxPage = 1;
        }
        else
        {
            m_BarPageCtrl.MaxPage = maxpage;
        }
        m_BarPageCtrl.NowPage = 1;

        UpdateBar(false);
    }

    void CreateFilterList()
    {
        // Replaces m_SelectList with the manager's result for the current settings, built from all
        // cached category lists.
        m_SelectList = m_Mane.CreateFilterList(m_ItemDic, m_sortFilterSettings);

    }

    #region UISelectable: 조작, UI와의 연계 메서드

    /// <summary>
    /// 포커스 이동 대상이 되는 GameObject 목록을 만든다.
    /// (대분류, 정렬, 아이템 바, 페이지 컨트롤, 상세보기, 개별선택 순)
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // Pull-down entries come first, then every bar, hidden ones included, then the page
        // controls and the two checkbox boxes.
        List<GameObject> retlist = new List<GameObject>();

        retlist.AddRange(m_CategoryPullDownButton.GetFocusObjList());
        retlist.AddRange(m_SortPullDownButton.GetFocusObjList());

        foreach (ItemBarBase item in this.m_BarList)
        {
            retlist.Add(item.gameObject);
        }
        retlist.AddRange(m_BarPageCtrl.GetFocusObjList());

        retlist.Add(m_OpenDetailBox);
        retlist.Add(m_CountBox);

        return retlist;
    }

    // 다음 포커스로 채우기 메서드
    public void AddLinkEle(UIFocusableComponent com, WarehouseDepositWindow depoMenu)
    {
        // 창고 모드로 전환시 직접 수정하는 리스트
        m_FocusCom = com;

        // Called once with the deposit window so links can cross to its controls; it sets
        // m_FocusCom, which AddBarLink later needs.
        UIFocusableItemLinkElem ele = null;
        #region 최초의 생성시 링크 묶음 언제나 일정
        m_DepoFirstObj = depoMenu.PullDownButtonObj.ButtonObj; //창고 쪽 풀다운 버튼

        // 대분류 버튼
        com.AddItemLinkElem(new UIFocusableItemLinkElem(m_CategoryPullDownButton.ButtonObj, null, null, null, m_DepoFirstObj));

        // 페이지 왼쪽 화살표
        ele = new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, null, m_OpenDetailBox, null, depoMenu.RightArrowObj);
        // 목록의 리스트에 저장
        m_PageLinkEleList.Add(ele);
        // 페이지 입력
        ele = new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, null, m_CountBox, null, null);
        // The page-control links are also kept in m_PageLinkEleList so UpdateBar can change their
        // up link to the lowest shown bar.
        m_PageLinkEleList.Add(ele);
        // 페이지 오른쪽 화살표
        ele = new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, null, m_CountBox, null, null);
        m_PageLinkEleList.Add(ele);

        foreach (UIFocusableItemLinkElem linkele in m_PageLinkEleList)
        {
            com.AddItemLinkElem(linkele);
        }
        // The detail box and the count box both link to the deposit window's close button.
        com.AddItemLinkElem(new UIFocusableItemLinkElem(m_OpenDetailBox, null, null, depoMenu.CloseButtonObj, depoMenu.CloseButtonObj));

        com.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountBox, null, null, depoMenu.CloseButtonObj, depoMenu.CloseButtonObj));
        #endregion
    }

    /// <summary>
    /// Adds one link per current bar, each also pointing at m_DepoFirstObj, after
    /// RemoveOwnerNullLinkElement has run on the focus list.
    /// </summary>
    private void AddBarLink()
    {
        // 목록 화면의 아이템 바 항목들을 다시 추가합니다.
        m_FocusCom.RemoveOwnerNullLinkElement();
        foreach (ItemBarBase item in m_BarList)
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item.gameObject,
                null, null, null, m_DepoFirstObj));
        }
    }

    void UpdateUpObjectOfBarPageLink(GameObject obj)
    {
        // Only the page-control links are changed; the category, checkbox and bar links keep the
        // targets set in AddLinkEle and AddBarLink.
        foreach (UIFocusableItemLinkElem ele in m_PageLinkEleList)
        {
            ele.up = obj;
        }
    }
    #endregion

    #region 체크박스
    /// <summary>
    /// 체크박스 설정 불러오기
    /// </summary>
    private void LoadCheckBoxOption()
    {
        // Detail defaults to checked when no value is saved, while individual selection defaults
        // to unchecked because GetInt returns 0.
        m_detailCheckBox.isChecked = PlayerPrefs.GetInt(WAREHOUSE_OP_ITEM_DETAIL, 1) == 1;
        m_detailCheckBox.eventReceiver = gameObject;
        // The checkbox calls ChangeDetailCheck by name, which is why that private method has no
        // direct caller in this class.
        m_detailCheckBox.functionName = "ChangeDetailCheck";

        m_countCheckBox.isChecked = PlayerPrefs.GetInt(WAREHOUSE_OP_EACH_SELECT) == 1;
    }

    /// <summary>
    /// ToggleButton의 변경시 처리
    /// </summary>
    private void ChangeDetailCheck()
    {
        // Individual selection can only be clicked while the detail box is checked; otherwise its
        // collider is off and it is drawn gray.
        if (m_detailCheckBox.isChecked)
        {
            m_countCheckLabel.color = Color.white;
            m_countCheckBox.checkSprite.color = Color.red;
            m_countCheckBox.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_countCheckLabel.color = Color.gray;
            m_countCheckBox.checkSprite.color = Color.gray;
            m_countCheckBox.GetComponent<Collider>().enabled = false;
        }

        // The check mark's visibility follows the count checkbox's own state, whatever the detail
        // box shows.
        m_countCheckBox.checkSprite.alpha = m_countCheckBox.isChecked ? 1 : 0;
    }

    /// <summary>
    /// 삭제시 체크박스 현재 상태 저장
    /// </summary>
    public void OnDestroy()
    {
        // Saved as 1 or 0 under the same keys LoadCheckBoxOption reads, so the next window opens
        // with these states.
        PlayerPrefs.SetInt(WAREHOUSE_OP_ITEM_DETAIL, m_detailCheckBox.isChecked ? 1 : 0);
        PlayerPrefs.SetInt(WAREHOUSE_OP_EACH_SELECT, m_countCheckBox.isChecked ? 1 : 0);
    }
    #endregion
}
