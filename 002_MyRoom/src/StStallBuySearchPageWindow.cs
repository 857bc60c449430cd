/*
 * Drives the street-stall buy listing screen. It fetches auction listings for the current search
 * mode (newest, market item, item name or category), splits them into pages of ten, and shows one
 * page at a time as item bars. AllClearItem starts a fresh search: it raises m_GetItemForceOut,
 * waits for any running fetch, empties the page lists, then starts GetItemList and UpdateBar
 * together. UpdateBar waits on MaxPage and m_isGetItem before it fills the bars. Page changes,
 * button clicks and bar clicks are gated by m_isPushButton and the manager's buy-task flag, and
 * equipment detail packets are cached by unique number across refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallBuySearchPageWindow : UiPanelControl
{
    public enum EQ_SITE : int
    {
        RIGHT_HAND = 0,
        LEFT_HAND = 1,
        HEAD = 2,
        TOP = 3,
        BOTTOM = 4,
        ACCE1 = 5,
        ACCE2 = 6,
        MAX = 7,
    }

    [SerializeField] private PullDownListButton m_PullDownListButton;
    [SerializeField] private GameObject m_UpdateButton;
    [SerializeField] private GameObject m_BackButton;
    [SerializeField] private GameObject m_TitleLabelObj;
    [SerializeField] private GameObject m_ShopButton;
    [SerializeField] private UILabel m_ShopButtonLabel;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] private BarPageControl m_BarPageCtrl;

    //参照表示する先のバーの数
    private readonly int PAGE_MAX_BAR = 10;

    // 最近のアイテムを取得する過去分のアイテムの数
    private const int GET_RECENT_AUCTION_ITEM_NUM = 50;

    private const float UPDATE_DISABLE_COUNT = 60.0f;

    /// <summary>
    /// Cleared while the cash shop window opened by ClickShopButtonTask is up, so OnBackKey ignores
    /// the back key until that window is gone.
    /// </summary>
    private bool m_backEnable = true;
    private GameObject m_ButtonBackSprite;
    /// <summary>
    /// Replaced by the list CreateBar receives from the scroll panel each time a page is drawn. It
    /// is empty between Awake and the first CreateBar, so the focus list built in Awake holds no
    /// bars.
    /// </summary>
    private List<StStallBuyItemBar> m_ItemBarList;
    private UILabel m_TitleLabelCom;
    private UILabel m_SortLabel;

    //今のソート方法
    private SortKind m_NowSortKind;

    //アイテムの一覧
    private List<List<AuctionDisplayInfo>> m_AuctionItemPageList;
    /// <summary>
    /// Price-ascending and price-descending pages, filled only by GetItemNew. The other search
    /// modes order results on the server or locally and use m_AuctionItemPageList alone.
    /// </summary>
    private List<List<AuctionDisplayInfo>> m_AuctionItemPageUpList;
    private List<List<AuctionDisplayInfo>> m_AuctionItemPageDownList;
    /// <summary>
    /// Every listing accepted during the current fetch, used to drop repeated display_no values
    /// across batches and chunks. AllClearItem empties it before each new fetch. GetItemNew checks
    /// repeats against its own local list instead.
    /// </summary>
    private List<AuctionDisplayInfo> m_CheckAllItemList;

    /// <summary>
    /// Detail packets keyed by item_uid, filled by GetEquipUniqueInfo and read by UpdateBar so a
    /// listing seen before needs no new request. Nothing here clears them, so they last as long as
    /// the panel does.
    /// </summary>
    private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueInfo;
    private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueInfo;

    /// <summary>
    /// Counts finished GetEquipUniqueInfo coroutines for the page UpdateBar is drawing. UpdateBar
    /// resets it to zero and waits until it equals the number of requests it started.
    /// </summary>
    private int m_UniqueSetCount = 0;

    // 装備レベル絞込みで受信した行数（除外分を含む）
    private int m_EqLvReceiveCount = 0;

    /// <summary>
    /// Exposes the busy flag set by button and page actions, so outside code can tell whether one
    /// is still running.
    /// </summary>
    public bool IsUpdateTask { get { return m_isPushButton; } }

    //更に過去のアイテムを読み込むかどうか
    private bool m_isNextPageLoad = false;
    //現在取得中かどうか
    private bool m_isGetItem = false;
    //強制的にタスクを終了させたいとき
    private bool m_GetItemForceOut = false;

    /// <summary>
    /// The fetch methods map New, PriceUp and PriceDown to matching AuctionOrder values and leave
    /// the two equipment-level kinds on AuctionOrder.ItemLevel. The pull-down built in Init offers
    /// only the first three.
    /// </summary>
    public enum SortKind
    {
        New,
        PriceUp,
        PriceDown,
        EqLvLimitAsc,   // ASC = 昇順
        EqLvLimitDesc   // DESC = 降順
    };

    //今選択しているバー
    private StStallBuyItemBar m_NowSelectBar;

    /// <summary>
    /// Maps each offered sort kind to its label. The pull-down callback turns a chosen label back
    /// into a kind by comparing it with these values.
    /// </summary>
    CompactDictionary<SortKind, string> m_SortKindStrDic;
    /// <summary>
    /// Last page the page control accepted. It is restored when a page change is refused because
    /// other work is still running.
    /// </summary>
    int m_oldPage = 0;
    [SerializeField] UILabel m_UpdateButtonLabel;
    [SerializeField] UILabel m_SortNameLabel;
    [SerializeField] UILabel m_BackButtonLabel;
    /// <summary>
    /// Focus group created in SetFocus. At the end of each UpdateBar it is given the freshly
    /// created bars.
    /// </summary>
    UIFocusableComponent m_FocusCom;

    //ボタンを押して処理中かどうか
    private bool m_isPushButton;

    //戻るボタンの位置
    private const float backButtonMarketModePosX = 0f;
    private const float backbuttonNormalModePosX = 125f;

    /// <summary>
    /// 装備品を探すときに一度に検索するアイテム数
    /// </summary>
    private const int EQLV_MAX_SEARCH_NUM = 200;

    /// <summary>
    /// 名称で探すときに一度に検索するアイテム数
    /// </summary>
    private const int ITEM_NAME_MAX_SEARCH_NUM = 255;

    protected override void Awake()
    {
        base.Awake();

        //アイテムの一覧を更新
        m_ItemBarList = new List<StStallBuyItemBar>();

        m_isGetItem = false;
        m_GetItemForceOut = false;

        m_TitleLabelCom = m_TitleLabelObj.GetComponent<UILabel>();

        m_NowSortKind = SortKind.New;

        m_isNextPageLoad = false;

        // Starts with no pages. MaxPage stays zero until a fetch finishes, and UpdateBar waits on
        // exactly that.
        m_BarPageCtrl.NowPage = m_oldPage = 0;
        m_BarPageCtrl.MaxPage = 0;
        // Runs when the page control moves to another page. A page change only redraws from the
        // page lists already fetched; it never asks the server again.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            // The page is accepted only when no other action holds m_isPushButton and no buy task
            // runs. UpdateBar clears the flag when the redraw ends.
            if (!m_isPushButton && !StreetStallManager.inst.IsBuyItemTaskExec)
            {
                m_isPushButton = true;
                m_oldPage = page;
                StartCoroutine(UpdateBar());
            }
            //仕分け中の場合ページを強制的に元に戻す
            else
            {
                m_BarPageCtrl.NowPage = m_oldPage;
            }
        };

        m_AuctionItemPageList = new List<List<AuctionDisplayInfo>>();
        m_AuctionItemPageUpList = new List<List<AuctionDisplayInfo>>();
        m_AuctionItemPageDownList = new List<List<AuctionDisplayInfo>>();

        m_CheckAllItemList = new List<AuctionDisplayInfo>();

        //すでに同じアイテムのものを出していないかチェック
        m_WeaponUniqueInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniqueInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

        // Bar clicks are dropped while a buy task runs. PushItemBar also ignores clicks while busy
        // or on an empty bar.
        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            if (!StreetStallManager.inst.IsBuyItemTaskExec)
            {
                StartCoroutine(PushItemBar(bar));
            }
        };

        m_SortKindStrDic = new CompactDictionary<SortKind, string>();

        //ショップを使わない場合はボタンを消す
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            // When either ignore flag is set, the button is destroyed and its label reference
            // dropped so SetText skips it. Unity then compares the destroyed object equal to null,
            // so later m_ShopButton != null checks pass over it.
            if (m_ShopButton != null)
            {
                Destroy(m_ShopButton);
                m_ShopButtonLabel = null;
            }
        }

        // Built now, before any bar exists, so the focus list holds only the fixed buttons, the
        // pull-down parts and the page control.
        SetFocus();
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
    {
        // Labels come from the manager's text table by TEXT_KEY. The shop label comes from
        // StringTable and is skipped once the shop button has been removed.
        StreetStallManager ins = StreetStallManager.inst;
        m_UpdateButtonLabel.text = ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BL_UPDATE];
        m_BackButtonLabel.text = ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BACK];
        if (m_ShopButtonLabel != null)
        {
            m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CASH_SHOP);
        }
        m_SortNameLabel.text = ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BL_SORT];
    }

    void Start()
    {
        SetText();
        var stStallManagerInst = StreetStallManager.inst;
    }

    private void OnEnable()
    {
        // Each time the panel is shown, the busy flag is cleared and the title is rebuilt for the
        // current search. This also releases a flag left set by the back-button path.
        m_isPushButton = false;
        ChangeLabel();
    }

    /// <summary>
    /// ラベルの中身を変えるもの
    /// </summary>
    private void ChangeLabel()
    {
        StreetStallManager ins = StreetStallManager.inst;
        //タイトルの部分
        if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.NEW)
        {
            // The numeric keys index m_TextDict directly. Which entry is used depends on the
            // search mode and, for categories, on the kind.
            m_TitleLabelCom.text = ins.m_TextDict[85];
        }
        else if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.CATEGORY)
        {
            // A category title is a shared prefix entry plus the category's own entry. COLLECT and
            // unlisted kinds leave the label's previous text in place, then the subcategory text
            // is appended.
            switch (StreetStallManager.inst.m_NowSearchCategory)
            {
                case ItemElementBase.NewItemKind.USE:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[93];
                    break;

                case ItemElementBase.NewItemKind.WEAPON:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[94];
                    break;

                case ItemElementBase.NewItemKind.ARMOR:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[95];
                    break;

                case ItemElementBase.NewItemKind.JEWELRY:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[96];
                    break;

                case ItemElementBase.NewItemKind.COLLECT:
                    break;

                case ItemElementBase.NewItemKind.AVA_WEAPON:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[97];
                    break;

                case ItemElementBase.NewItemKind.AVA_ARMOR:
                    m_TitleLabelCom.text = ins.m_TextDict[86] + ins.m_TextDict[98];
                    break;

                default:
                    break;
            }
            //サブカテゴリを付け足す
            m_TitleLabelCom.text = m_TitleLabelCom.text + GetSubCatText();
        }
        else if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.ITEM_NAME)
        {
            m_TitleLabelCom.text = ins.m_TextDict[87] + "「" + StreetStallManager.inst.m_SearchItemName + "」";
        }
        else
        {
            // Any other mode, MARKET included, shows the buy-list title from StringTable.
            m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.BUY_LIST);
        }
    }

    /// <summary>
    /// サブカテゴリがどこにあたるか拾ってくるもの
    /// </summary>
    /// <returns></returns>
    private string GetSubCatText()
    {
        StreetStallManager ins = StreetStallManager.inst;
        // For weapon and avatar-weapon, any subcategory but ALL uses its numeric value as the key
        // into weaponCategoryData. Armor kinds map HEAD, TOP and BOTTOM to fixed texts. Every case
        // without a match, COLLECT included, returns an empty string, so ChangeLabel appends
        // nothing.
        switch (StreetStallManager.inst.m_NowSearchCategory)
        {
            case ItemElementBase.NewItemKind.USE:
                return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);

            case ItemElementBase.NewItemKind.WEAPON:
                switch (StreetStallManager.inst.m_NowSearchSubCategory)
                {
                    case ItemElementBase.NewItemSubKind.ALL:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
                    default:
                        return GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)StreetStallManager.inst.m_NowSearchSubCategory).weaponCategoryName;
                }

            case ItemElementBase.NewItemKind.ARMOR:
                switch (StreetStallManager.inst.m_NowSearchSubCategory)
                {
                    case ItemElementBase.NewItemSubKind.ALL:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);

                    case ItemElementBase.NewItemSubKind.HEAD:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_HEAD);

                    case ItemElementBase.NewItemSubKind.TOP:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_TOP);

                    case ItemElementBase.NewItemSubKind.BOTTOM:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_BOTTOM);

                    default:
                        break;
                }
                break;

            case ItemElementBase.NewItemKind.JEWELRY:
                return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);

            case ItemElementBase.NewItemKind.AVA_WEAPON:
                switch (StreetStallManager.inst.m_NowSearchSubCategory)
                {
                    case ItemElementBase.NewItemSubKind.ALL:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);
                    default:
                        return GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)StreetStallManager.inst.m_NowSearchSubCategory).weaponCategoryName;
                }

            case ItemElementBase.NewItemKind.AVA_ARMOR:
                switch (StreetStallManager.inst.m_NowSearchSubCategory)
                {
                    case ItemElementBase.NewItemSubKind.ALL:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_ALL);

                    case ItemElementBase.NewItemSubKind.HEAD:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_HEAD);

                    case ItemElementBase.NewItemSubKind.TOP:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_TOP);

                    case ItemElementBase.NewItemSubKind.BOTTOM:
                        return ins.GetText(StreetStallManager.TEXT_KEY.BL_BOTTOM);

                    default:
                        break;
                }
                break;

            default:
                break;
        }
        return string.Empty;
    }

    public override void OnChildClick(GameObject component)
    {
        if (StreetStallManager.inst.IsBuyItemTaskExec)
        {
            return;
        }

        //処理中は受け付けない
        if (m_isPushButton)
        {
            return;
        }
        // The flag is set before dispatch and cleared by whatever finishes the action: UpdateBar
        // for the update path and ClickShopButtonTask for the shop. The back path leaves it set,
        // and OnEnable clears it when the panel is shown again.
        m_isPushButton = true;

        // Buttons are told apart by GameObject name, so a renamed button in the scene no longer
        // reaches its handler.
        var childButtonName = component.name;

        //更新
        if (childButtonName == "DecisionButton")
        {
            ClickUpdateButton();
        }

        //市場に移動
        else if (childButtonName == "BackButton")
        {
            ClickBackButton();
        }

        //アバベショップ
        else if (childButtonName == "ShopButton")
        {
            StartCoroutine(ClickShopButtonTask());
        }
    }

    /// <summary>
    /// バックキーが押されたとき（絶対押せないとだめ）
    /// </summary>
    public override void OnBackKey()
    {
        //コネクト中は動作無効
        if (!ConnectingDialogBase.IsExist &&
            !StreetStallManager.inst.IsBuyItemTaskExec &&
            m_backEnable)
        {
            // Unlike OnChildClick, this does not check m_isPushButton. It is blocked only by the
            // connecting dialog, a running buy task, or an open cash shop.
            ClickBackButton();
        }
    }

    /// <summary>
    /// 更新ボタンクリック時
    /// </summary>
    private void ClickUpdateButton()
    {
        // A refresh refetches everything from the server under the current search and sort.
        // AllClearItem resets the page to 1.
        StartCoroutine(AllClearItem());
    }

    /// <summary>
    /// 並び順の変更（昇降のみ）
    /// </summary>
    private void ClickSortChangeButton(SortKind kind)
    {
        // Choosing the current kind again does nothing, so no refetch is started.
        if (m_NowSortKind == kind) return;

        foreach (StStallBuyItemBar bar in m_ItemBarList)
        {
            CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
        }
        m_NowSortKind = kind;

        // A new sort changes the server order or the local sort, so the data is refetched from
        // page 1 rather than reordered in place.
        m_BarPageCtrl.NowPage = m_oldPage = 1;
        StartCoroutine(AllClearItem());
    }

    /// <summary>
    /// 戻るボタンを押したとき
    /// </summary>
    private void ClickBackButton()
    {
        //カテゴリー選択から
        switch (StreetStallManager.inst.m_NowBuySearch)
        {
            // Each search mode hands control to a different StreetStallManager screen change. Any
            // other mode does nothing.
            case StreetStallManager.SerachSelect.NEW:
                StreetStallManager.inst.ChangeBuySearchSelect();
                break;

            case StreetStallManager.SerachSelect.CATEGORY:
                StreetStallManager.inst.ChangeCategorySelect();
                break;

            case StreetStallManager.SerachSelect.ITEM_NAME:
                StreetStallManager.inst.ChangeNameInput();
                break;

            case StreetStallManager.SerachSelect.MARKET:
                StreetStallManager.inst.ChangeMarketToSellInput();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// アバベショップボタンをクリックしたとき
    /// </summary>
    private IEnumerator ClickShopButtonTask()
    {
        //ショップを使わない場合は何もしない
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            // If either ignore flag is set, nothing opens and the busy flag set by OnChildClick is
            // released.
            m_isPushButton = false;
            yield break;
        }

        // The result callback is empty. The task instead polls the returned object and treats its
        // destruction as the shop closing.
        GameObject cashShopObj = AcShopManager.Create((res) => { },
            AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID,
            TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction);

        //操作が不安定から無効に
        m_backEnable = false;

        // The buy menu is hidden while the shop is up and shown again after the object is gone,
        // and only then are back key and busy flag restored.
        StreetStallManager.inst.ScreenInOutItemBuyMenu(false);

        //待つ
        while (cashShopObj != null) yield return null;

        UIManager.MainUIVisible = false;

        m_backEnable = true;

        StreetStallManager.inst.ScreenInOutItemBuyMenu(true);

        m_isPushButton = false;

        yield break;
    }

    //バーの作成
    private void CreateBar()
    {
        // The last page's bars are destroyed, so a page shows its own listings alone.
        m_ScrollBarPanel.AllBarDestroy();

        //各バーのアイテムのDataを設定する
        m_ScrollBarPanel.CreateAndSetBar<StStallBuyItemBar>((bar, idx) =>
        {
            // Every bar is moved to local Z -2 and starts with no item name until UpdateBar fills
            // it.
            bar.transform.SetLocalPosZ(-2f);

            bar.SetNonName();
        },
       (list) => { m_ItemBarList = list; },
      PAGE_MAX_BAR,
      "StStallBuyItemBar");

        //スクロールバーの大きさを戻す
        m_ScrollBarPanel.ScrollReset();

        //今回表示しないものは非表示にする
        foreach (StStallBuyItemBar bar in m_ItemBarList)
        {
            // All bars start hidden. UpdateBar shows only as many as the current page has
            // listings.
            bar.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 現在のページのアイテムをバーに設定する
    /// </summary>
    private IEnumerator UpdateBar()
    {
        // The connecting dialog stays up for the whole redraw. That includes the wait for a
        // running fetch and for equipment detail packets.
        CommonUtilBase.CreateConnectDialog();

        //アイテムの取得が終わるまで待つ
        while (m_BarPageCtrl.MaxPage == 0 || m_isGetItem)
        {
            yield return null;
        }

        // The wait above ends only after a fetch has set MaxPage to at least 1 and cleared
        // m_isGetItem. Every normal end of a fetch does both, with AddEmptyPage covering zero
        // results.
        CreateBar();
        m_ScrollBarPanel.ScrollReset();

        // Only the current page's slice is read, so at most ten listings are shown and the bars
        // past the slice stay hidden.
        List<AuctionDisplayInfo> aucDispList = GetAucDispList();

        for (int i = 0; i < m_ItemBarList.Count; i++)
        {
            if (i < aucDispList.Count)
            {
                m_ItemBarList[i].gameObject.SetActive(true);
                m_ItemBarList[i].Item = aucDispList[i];
                m_ItemBarList[i].Price = aucDispList[i].unitprice;
                m_ItemBarList[i].ChangeNormalbar();
                m_ItemBarList[i].NonSelect();
            }
            else
            {
                m_ItemBarList[i].gameObject.SetActive(false);
                CommonUtilBase.SetActiveRecursively(m_ItemBarList[i].gameObject, false);
            }
        }

        // With listings, the first bar is selected and its detail loaded before unique info is
        // fetched. With none, one bar is shown as an empty row and the detail area is cleared.
        if (aucDispList.Count != 0)
        {
            //先頭のバーを選択する
            m_ItemBarList[0].ChangeNormalbar();
            m_ItemBarList[0].Select();
            m_NowSelectBar = m_ItemBarList[0];
            StreetStallManager.inst.m_CompareItem = 0;
            yield return StreetStallManager.inst.InitBuyDetatil(m_ItemBarList[0].Item);
        }
        else
        {
            //アイテムがない時は空のバーを出す
            if (m_ItemBarList.Count != 0)
            {
                m_ItemBarList[0].gameObject.SetActive(true);
                m_ItemBarList[0].SetNonName();
            }
            StreetStallManager.inst.BuyDetailItemNone();
        }

        //装備品のバーを集める
        List<StStallBuyItemBar> barList = m_ItemBarList;
        // Only weapon and armor listings get per-item detail, judged by itemKind in the local item
        // table. Indices line up because bar i holds listing i of the page.
        List<StStallBuyItemBar> equipBarList = new List<StStallBuyItemBar>();
        for (int i = 0; i < aucDispList.Count; i++)
        {
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(aucDispList[i].item_no);
            if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR || itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                equipBarList.Add(barList[i]);
            }
        }

        //ユニーク情報を設定する
        m_UniqueSetCount = 0;
        // Cached items are filled at once. Each uncached one starts its own GetEquipUniqueInfo,
        // and the wait below ends when they have all counted in. Example: four equipment bars with
        // one cached start three requests, and the wait ends when m_UniqueSetCount reaches 3.
        int requestCount = 0;
        for (int i = 0; i < equipBarList.Count; i++)
        {
            StStallBuyItemBar bar = equipBarList[i];
            if (m_WeaponUniqueInfo.ContainsKey(bar.Item.item_uid))
            {
                bar.SetWeaponUniqueInfo(m_WeaponUniqueInfo[bar.Item.item_uid]);
            }
            else if (m_ClothUniqueInfo.ContainsKey(bar.Item.item_uid))
            {
                bar.SetClothingUniqueInfo(m_ClothUniqueInfo[bar.Item.item_uid]);
            }
            else
            {
                requestCount++;
                StartCoroutine(GetEquipUniqueInfo(bar.Item.item_no, bar.Item.item_uid, bar));
            }
        }

        //全部取得できるまで待つ
        while (requestCount != m_UniqueSetCount)
        {
            yield return null;
        }

        CommonUtilBase.DeleteConnectDialog();

        // The new bars replace the focus parts, since CreateBar destroyed the bars the old list
        // held.
        m_FocusCom.SetParts(GetFocusObjList(), false);
        UIFocusManager.RequestFocus(m_FocusCom);

        // Releases the busy flag taken by the page control or the update button.
        m_isPushButton = false;
    }

    /// <summary>
    /// アイテムをGetしてくる
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetItemList()
    {
        // m_isGetItem marks a fetch in progress. UpdateBar waits for it to drop, and AllClearItem
        // waits for it before clearing the lists.
        m_isGetItem = true;

        if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.NEW)
        {
            // Exactly one fetch runs, chosen by the current search mode. A mode that matches no
            // branch fetches nothing.
            yield return StartCoroutine(GetItemNew());
        }
        else if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.MARKET)
        {
            yield return StartCoroutine(GetItemNo());
        }
        else if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.ITEM_NAME)
        {
            yield return StartCoroutine(GetItemName());
        }
        else if (StreetStallManager.inst.m_NowBuySearch == StreetStallManager.SerachSelect.CATEGORY)
        {
            yield return StartCoroutine(GetItemCategory());
        }

        m_isGetItem = false;
        // The force-out flag stays raised once a fetch ends. AllClearItem lowers it again before
        // starting the next one.
        m_GetItemForceOut = true;
        yield break;
    }

    /// <summary>
    /// アプリ起動後すぐの表示のときはリストを更新しない
    /// </summary>
    public void NoUpdateListInit()
    {
        // Unlike AllClearItem, this clears no stored pages and resets neither the page nor
        // m_isNextPageLoad. It only starts a fetch and a redraw.
        StartCoroutine(GetItemList());
        StartCoroutine(UpdateBar());
    }

    /// <summary>
    /// 初期値の取得
    /// </summary>
    public void Init()
    {
        // Clearing m_isGetItem first lets AllClearItem skip its wait for an earlier fetch and
        // start over at once.
        m_isGetItem = false;
        StartCoroutine(AllClearItem());

        StreetStallManager ins = StreetStallManager.inst;

        //ソートの選択肢の初期値を決める
        m_SortKindStrDic.Clear();
        // Only these three kinds are added, so the equipment-level kinds cannot be picked from
        // this pull-down.
        m_SortKindStrDic.Add(SortKind.PriceDown, ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BL_P_DOWN]);
        m_SortKindStrDic.Add(SortKind.New, ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BL_NEW]);
        m_SortKindStrDic.Add(SortKind.PriceUp, ins.m_TextDict[(int)StreetStallManager.TEXT_KEY.BL_P_UP]);

        var sortKeys = new List<string>();
        foreach (var str in m_SortKindStrDic.Values)
        {
            sortKeys.Add(str);
        }

        // The pull-down reports the chosen label text, which is turned back into a SortKind by
        // matching dictionary values. If two kinds shared a label, both would be applied in turn.
        m_PullDownListButton.Init(sortKeys, (str) =>
        {
            foreach (var pair in m_SortKindStrDic.GetEnumerable())
            {
                if (pair.Value == str)
                {
                    ClickSortChangeButton(pair.Key);
                }
            }
        });
        // The lookup uses m_NowSortKind as key, so it relies on the current kind being one of the
        // three added above.
        m_PullDownListButton.SelectBar(m_SortKindStrDic[m_NowSortKind]);

        StreetStallManager.inst.BuyDetailItemNone();
    }

    private void OnDisable()
    {
        StreetStallManager.inst.BuyDetailVisible(false);
    }

    /// <summary>
    /// 見るAuctionDisList(ソートを行う）
    /// </summary>
    /// <returns></returns>
    private List<AuctionDisplayInfo> GetAucDispList()
    {
        // NowPageAsIdx is clamped to 0..MaxPage-1 so a stale page number still lands on a stored
        // page; with MaxPage 3, an index of 5 becomes 2. MaxPage is at least 1 here because
        // UpdateBar waits for that.
        List<AuctionDisplayInfo> aucDispList = new List<AuctionDisplayInfo>();

        // 現在表示しているPageのインデックスを取得する
        int nowPageAsFirstIdx = Mathf.Clamp(m_BarPageCtrl.NowPageAsIdx, 0, m_BarPageCtrl.MaxPage - 1);

        // 新着モード以外はソートを行わない
        if (StreetStallManager.inst.m_NowBuySearch != StreetStallManager.SerachSelect.NEW)
        {
            aucDispList = m_AuctionItemPageList[nowPageAsFirstIdx];
        }
        else
        {
            // ソート順を見て、どのソート順(リスト)を見るか判定する
            SortKind sortType = m_NowSortKind;
            // Only NEW mode keeps three prebuilt orderings. The two equipment-level kinds match no
            // branch and get the empty list created above, which UpdateBar shows as an empty row.
            if (sortType == SortKind.PriceDown)
            {
                aucDispList = m_AuctionItemPageDownList[nowPageAsFirstIdx];
            }
            else if (sortType == SortKind.PriceUp)
            {
                aucDispList = m_AuctionItemPageUpList[nowPageAsFirstIdx];
            }
            else if (sortType == SortKind.New)
            {
                aucDispList = m_AuctionItemPageList[nowPageAsFirstIdx];
            }
        }
        return aucDispList;
    }
    /// <summary>
    /// マーケットモードに変更する
    /// </summary>
    public void ChangeCheckMarketMode()
    {
        // Market mode hides the shop button and moves the back button to X 0. ChangeNormalMode
        // shows the shop button again and puts the back button at X 125.
        if (m_ShopButton != null)
        {
            m_ShopButton.gameObject.SetActive(false);
        }
        m_BackButton.transform.SetLocalPosX(backButtonMarketModePosX);
    }

    /// <summary>
    /// 通常モードに戻す
    /// </summary>
    public void ChangeNormalMode()
    {
        if (m_ShopButton != null)
        {
            m_ShopButton.gameObject.SetActive(true);
        }
        m_BackButton.transform.SetLocalPosX(backbuttonNormalModePosX);
    }

    /// <summary>
    /// パーツにフォーカスを設定する
    /// </summary>
    private void SetFocus()
    {
        var focusObjList = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NONE, gameObject);
    }

    /// <summary>
    /// パーツに所持させるものを返す
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // Parts are listed as update button, pull-down parts, bars, page control, shop button,
        // then back button. The shop button is left out once it has been destroyed.
        var retObj = new List<GameObject>();
        retObj.Add(m_UpdateButton);
        retObj.AddRange(m_PullDownListButton.GetFocusObjList());
        foreach (var bar in m_ItemBarList)
        {
            retObj.Add(bar.gameObject);
        }
        retObj.AddRange(m_BarPageCtrl.GetFocusObjList());
        if (m_ShopButton != null)
        {
            retObj.Add(m_ShopButton);
        }
        retObj.Add(m_BackButton);

        return retObj;
    }

    /// <summary>
    /// フォーカスを変更する
    /// </summary>
    public void ChangeFocus()
    {
        UIFocusManager.RequestFocus(m_FocusCom);
    }

    private void AddComponentCtr(GameObject parent)
    {
        // Walks the hierarchy depth-first, visiting a child's own children before checking the
        // child. Each descendant with a BoxCollider gets a UiComponentControl pointing back at
        // this panel. The parent passed in is not itself checked.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject tgt = parent.transform.GetChild(i).gameObject;

            AddComponentCtr(tgt);

            BoxCollider com = tgt.GetComponent<BoxCollider>();
            if (com != null)
            {
                UiComponentControl ccom = tgt.AddComponent<UiComponentControl>();
                ccom.panelControll = this;
            }
        }
    }

    /// <summary>
    /// アイテムが0ケなのでページを一つ増やす
    /// </summary>
    private void AddEmptyPage()
    {
        // Adds one empty page to all three page lists, so GetAucDispList can index page 0 in any
        // sort. It also sets MaxPage to 1 so UpdateBar's wait can end and show a single empty row.
        m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());

        m_AuctionItemPageUpList.Add(new List<AuctionDisplayInfo>());
        m_AuctionItemPageDownList.Add(new List<AuctionDisplayInfo>());

        m_BarPageCtrl.MaxPage = 1;
        m_BarPageCtrl.NowPage = m_oldPage = 1;
    }

    /// <summary>
    /// 全部クリアしてからアイテム取得までの動作
    /// </summary>
    /// <returns></returns>
    public IEnumerator AllClearItem()
    {
        //取得中のものを強制的に終了させる
        m_GetItemForceOut = true;
        // Raising m_GetItemForceOut first makes a running fetch abandon its results at its next
        // check. This loop then waits for GetItemList to clear m_isGetItem, so the lists are not
        // cleared under a fetch that is still writing them.
        while (m_isGetItem)
        {
            yield return null;
        }

        m_CheckAllItemList.Clear();

        m_GetItemForceOut = false;
        m_AuctionItemPageList.Clear();

        m_AuctionItemPageUpList.Clear();
        m_AuctionItemPageDownList.Clear();

        // MaxPage zero holds UpdateBar back until the new fetch has filled the lists.
        m_BarPageCtrl.MaxPage = 0;
        m_BarPageCtrl.NowPage = m_oldPage = 1;

        // GetItemNew and SearchCatItem loop on this flag without raising it themselves, so it must
        // be set here before the fetch starts.
        m_isNextPageLoad = true;

        for (int i = 0; i < m_ItemBarList.Count; i++)
        {
            m_ItemBarList[i].gameObject.SetActive(false);
        }

        // The fetch and the redraw start together. UpdateBar waits on MaxPage and m_isGetItem, so
        // it draws only after GetItemList ends.
        StartCoroutine(GetItemList());

        //各バーのアイテムのDataを設定する
        StartCoroutine(UpdateBar());
    }

    /// <summary>
    /// アイテムの新着
    /// </summary>
    /// <returns></returns>
    IEnumerator GetItemNew()
    {
        List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

        // receiveCnt counts every row received, repeats and blacklisted owners included, and is
        // sent as the offset of the next request. The loop stops after 1000 rows even if fewer
        // than 50 listings were kept.
        int receiveCnt = 0;
        const int receiveCntMax = 1000;

        while (m_isNextPageLoad)
        {
            yield return CommonApi.AuctionDisplayListRecentStart(delegate (AuctionDisplayInfo[] obj, bool exist_repeat)
            {
                receiveCnt += obj.Length;

                ///アイテムの表示リストに合わせたものにする
                for (int i = 0; i < obj.Length; i++)
                {
                    //同じアイテムの品番であれば飛ばす
                    //ブラックリストに登録されている出品者は無視する
                    if (!tmpList.Exists(info => info.display_no == obj[i].display_no) &&
                        !StreetStallManager.inst.m_BlackList.Contains(obj[i].owner_no))
                    {
                        // Repeated display_no values and listings from blacklisted owners are
                        // skipped, so the kept count can trail receiveCnt.
                        tmpList.Add(obj[i]);

                        //一定数の数まで取ったら終了する
                        if (tmpList.Count >= GET_RECENT_AUCTION_ITEM_NUM)
                        {
                            // The break leaves the rest of this batch unread, though those rows
                            // already count in receiveCnt.
                            m_isNextPageLoad = false;
                            break;
                        }
                    }
                }

                //続きがなければ終了する
                if (!exist_repeat || obj.Length < GET_RECENT_AUCTION_ITEM_NUM)
                {
                    // A false exist_repeat, or a batch shorter than the 50 requested, means the
                    // server has no more rows. Example: offsets 0 and 50 return 50 and 30 rows,
                    // and the second batch ends the loop with receiveCnt at 80.
                    m_isNextPageLoad = false;
                }

                if (receiveCntMax <= receiveCnt)
                {
                    m_isNextPageLoad = false;
                }
            },
            // 取得個数(最大で (Max+1) * sizeof (s32) バイト利用)
            GET_RECENT_AUCTION_ITEM_NUM,
            receiveCnt,
            StreetStallManager.inst.SearchMinMoney,
            StreetStallManager.inst.SearchMaxMoney,
            StreetStallManager.inst.IgnoreNeedTicketItem,
            StreetStallManager.inst.IgnoreSettingPassword);
        }

        //ボタンが押されて強制的に出ていった時
        if (m_GetItemForceOut)
        {
            yield break;
        }

        if (tmpList.Count != 0)
        {
            // The arrival order fills the New pages before tmpList is sorted in place for the
            // price pages, so this call must come first.
            DivideAuctionItem(m_AuctionItemPageList, tmpList);

            ///ソート用にする
            //UP
            tmpList.Sort((x, y) => { return x.unitprice - y.unitprice; });

            DivideAuctionItem(m_AuctionItemPageUpList, tmpList);

            //DOWN
            tmpList.Sort((x, y) => { return y.unitprice - x.unitprice; });

            DivideAuctionItem(m_AuctionItemPageDownList, tmpList);

            // The page count rounds up: 45 listings give (45 - 1) / 10 + 1 = 5 pages, 50 give 5,
            // and 1 gives 1.
            m_BarPageCtrl.MaxPage = (tmpList.Count - 1) / PAGE_MAX_BAR + 1;
        }

        //0件対策
        if (m_BarPageCtrl.MaxPage == 0)
        {
            AddEmptyPage();
        }
    }

    // 品番ごとにページ毎に分割する
    void DivideAuctionItem(List<List<AuctionDisplayInfo>> pageList, List<AuctionDisplayInfo> auctionList)
    {
        // Pages are written from index 0, so this relies on pageList being empty beforehand, as
        // AllClearItem leaves it. A new page starts at every multiple of ten past the first, so 23
        // listings give pages of 10, 10 and 3.
        pageList.Add(new List<AuctionDisplayInfo>());

        int listPageAsCount = 0;
        for (int idx = 0; idx < auctionList.Count; idx++)
        {
            // 表示最大数毎に次のページを作成
            if ((idx % PAGE_MAX_BAR) == 0 && idx >= PAGE_MAX_BAR)
            {
                pageList.Add(new List<AuctionDisplayInfo>());
                listPageAsCount++;
            }
            pageList[listPageAsCount].Add(auctionList[idx]);
        }
    }

    /// <summary>
    /// 名称で検索を行う
    /// </summary>
    /// <returns></returns>
    IEnumerator GetItemName()
    {
        int[] itemNoS;
        // Name matching is done on local item data. It gives the item numbers the server is then
        // asked about.
        SetFilterArrayByName(out itemNoS);

        //0件対策
        if (itemNoS.Length == 0)
        {
            AddEmptyPage();
            yield break;
        }

        List<AuctionDisplayInfo> aucDispList = new List<AuctionDisplayInfo>();
        // Item numbers are sent in chunks of 255, and the +1 adds a chunk for any remainder. 300
        // numbers give 2 chunks (255 and 45). 510 give 3, and the empty third chunk is skipped
        // below.
        int length = itemNoS.Length / ITEM_NAME_MAX_SEARCH_NUM + 1;

        // 要求ソート順
        AuctionOrder order = AuctionOrder.ItemLevel;
        // The equipment-level kinds stay on AuctionOrder.ItemLevel. Only the three main kinds map
        // to their own order.
        if (m_NowSortKind == SortKind.New)
        {
            order = AuctionOrder.New;
        }
        else if (m_NowSortKind == SortKind.PriceUp)
        {
            order = AuctionOrder.PriceUp;
        }
        else if (m_NowSortKind == SortKind.PriceDown)
        {
            order = AuctionOrder.PriceDown;
        }

        for (int i = 0; i < length; i++)
        {
            // _iターン目に検索するアイテム
            int startIdx = i * ITEM_NAME_MAX_SEARCH_NUM;
            List<int> searchItemNoS = new List<int>();
            for (int j = startIdx; j < startIdx + ITEM_NAME_MAX_SEARCH_NUM && j < itemNoS.Length; j++)
            {
                searchItemNoS.Add(itemNoS[j]);
            }
            if (searchItemNoS.Count <= 0)
            {
                continue;
            }

            // Each chunk pages through its own results from offset 0, 100 rows per request, until
            // the server's continue flag is false.
            m_isNextPageLoad = true;
            int orderStartIndex = 0;

            while (m_isNextPageLoad)
            {
                List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

                // 指定されたアイテムのみ検索
                yield return CommonApi.AuctionDisplayListByItemNoStart(delegate (AuctionDisplayInfo[] arg1, bool arg2)
                {
                    // The offset advances by every row received, filtered ones included, so the
                    // next request starts after all of them.
                    orderStartIndex += arg1.Length;
                    m_isNextPageLoad = arg2;

                    //ブラックリストにのっているものを除いたリスト
                    for (int k = 0; k < arg1.Length; k++)
                    {
                        // Checking m_CheckAllItemList drops a listing already taken from an
                        // earlier batch or chunk.
                        if (!m_CheckAllItemList.Exists(info => info.display_no == arg1[k].display_no) &&
                            !StreetStallManager.inst.m_BlackList.Contains(arg1[k].owner_no))
                        {
                            tmpList.Add(arg1[k]);
                        }
                    }
                },
                100,
                searchItemNoS.ToArray(),
                order,
                orderStartIndex, // 取得要求開始ソート順
                StreetStallManager.inst.SearchMinMoney,
                StreetStallManager.inst.SearchMaxMoney,
                StreetStallManager.inst.IgnoreNeedTicketItem,
                StreetStallManager.inst.IgnoreSettingPassword);

                aucDispList.AddRange(tmpList.ToArray());
                m_CheckAllItemList.AddRange(tmpList);
            }
        }

        //ボタンが押されて強制的に出ていった時
        if (m_GetItemForceOut)
        {
            yield break;
        }

        if (aucDispList.Count != 0)
        {
            /// ソートを行う
            if (m_NowSortKind == SortKind.New)
            {
                // Each chunk comes back in server order on its own, so the merged list is sorted
                // again here; New puts the larger display_no first. The equipment-level kinds
                // match no branch and keep arrival order.
                aucDispList.Sort((x, y) => { return (int)y.display_no - (int)x.display_no; });
            }
            else if (m_NowSortKind == SortKind.PriceUp)
            {
                aucDispList.Sort((x, y) => { return x.unitprice - y.unitprice; });
            }
            else if (m_NowSortKind == SortKind.PriceDown)
            {
                aucDispList.Sort((x, y) => { return y.unitprice - x.unitprice; });
            }

            ///ページに分けるためにページ単位での配列にする
            int pageIdx = m_AuctionItemPageList.Count - 1;
            // pageIdx begins at the last existing page, -1 after a clear. A new page is opened
            // whenever there is none or the last one holds ten listings, so 23 listings give pages
            // of 10, 10 and 3.
            for (int idx = 0; idx < aucDispList.Count; idx++)
            {
                // 表示最大数毎にページを作成
                if (pageIdx < 0 || m_AuctionItemPageList[pageIdx].Count == PAGE_MAX_BAR)
                {
                    m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
                    pageIdx++;
                }
                m_AuctionItemPageList[pageIdx].Add(aucDispList[idx]);
            }
        }

        // MaxPage is set only after the force-out check, so an abandoned fetch leaves it
        // unchanged.
        m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;

        //0件対策
        if (m_BarPageCtrl.MaxPage == 0)
        {
            AddEmptyPage();
        }
    }

    /// <summary>
    /// 名称からフィルターをかける品番を返す
    /// </summary>
    /// <returns></returns>
    private void SetFilterArrayByName(out int[] itemNoS)
    {
        List<ItemElement> itemElements = new List<ItemElement>();

        // 完全一致なら完全一致検索を行う
        if (StreetStallManager.inst.m_isPerfectMatchSearchItemName)
        {
            // An exact search compares jpName with the text. Otherwise any name containing the
            // text matches, so a short text can select many items and many chunks.
            itemElements = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll(obj => obj.jpName == StreetStallManager.inst.m_SearchItemName);
        }
        else
        {
            itemElements = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll(obj => obj.jpName.Contains(StreetStallManager.inst.m_SearchItemName));
        }
        itemNoS = itemElements.ConvertAll(item => item.itemNo).ToArray();
    }

    /// <summary>
    /// カテゴリーで検索を行う
    /// </summary>
    /// <returns></returns>
    IEnumerator GetItemCategory()
    {
        StreetStallManager ins = StreetStallManager.inst;

        // 要求ソート順
        AuctionOrder order = AuctionOrder.ItemLevel;
        if (m_NowSortKind == SortKind.New)
        {
            order = AuctionOrder.New;
        }
        else if (m_NowSortKind == SortKind.PriceUp)
        {
            order = AuctionOrder.PriceUp;
        }
        else if (m_NowSortKind == SortKind.PriceDown)
        {
            order = AuctionOrder.PriceDown;
        }

        // 装備レベルかランクの指定があれば装備レベル絞込みを行う
        if (ins.CatSearchMaxLv != 0 || ins.CatSearchItemRank != 0)
        {
            // A maximum level or a rank switches to the equipment-level search, which sends
            // explicit item numbers. Otherwise the server filters by category directly.
            yield return SearchCatItemByEQLv(order);
        }
        else
        {
            yield return SearchCatItem(order);
        }
    }

    /// <summary>
    /// 装備レベル絞込みを行い参照するアイテムを取ってくる
    /// </summary>
    /// <returns></returns>
    IEnumerator SearchCatItemByEQLv(AuctionOrder order)
    {
        List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

        int itemRank = StreetStallManager.inst.CatSearchItemRank;
        int eqLvPeriodMin = StreetStallManager.inst.CatSearchMinLv;
        int eqLvPeriodMax = StreetStallManager.inst.CatSearchMaxLv;
        // 上限の指定がない時は装備レベル絞込み値を広く取る
        if (eqLvPeriodMax == 0)
        {
            // With no maximum, the level range is widened to 0..int.MaxValue, so only rank,
            // category and subcategory narrow the item list.
            eqLvPeriodMin = 0;
            eqLvPeriodMax = int.MaxValue;
        }
        var itemCategory = StreetStallManager.inst.m_NowSearchCategory;
        var itemSubCategory = StreetStallManager.inst.m_NowSearchSubCategory;

        // Candidate item numbers come from local item data, filtered by level range, rank,
        // category and subcategory.
        List<int> itemNoS = GlobalResources.GLOBAL_RESOURCES.itemData.GetItemListByEquipLv(eqLvPeriodMin, eqLvPeriodMax, itemRank, itemCategory, itemSubCategory);

        //0件対策
        if (itemNoS.Count == 0)
        {
            AddEmptyPage();
            yield break;
        }

        // 開発サーバーでは検索対象が多すぎるときに知らせる
        if (500 <= itemNoS.Count && GameSystemBase.isDevelopServer)
        {
            // On a development server, 500 or more candidates open an OK window with empty texts;
            // the search still goes on.
            OkWindowExec.Create((res) => { }, string.Empty, string.Empty);
        }

        ///配列に置き換え
        int[] itemNoSAry = new int[itemNoS.Count];

        itemNoS.CopyTo(itemNoSAry);

        // Item numbers go out in chunks of 200. For 450 numbers, 450 / 200 + 1 gives 3 chunks of
        // 200, 200 and 50.
        int length = itemNoSAry.Length / EQLV_MAX_SEARCH_NUM + 1;

        for (int i = 0; i < length; i++)
        {
            // _iターン目の装備レベル絞込み
            int startIdx = i * EQLV_MAX_SEARCH_NUM;
            List<int> searchItemNoS = new List<int>();
            for (int j = startIdx; j < startIdx + EQLV_MAX_SEARCH_NUM && j < itemNoSAry.Length; j++)
            {
                searchItemNoS.Add(itemNoSAry[j]);
            }

            m_isNextPageLoad = true;
            // The offset restarts at zero for each chunk because each chunk is a separate query.
            m_EqLvReceiveCount = 0;
            while (m_isNextPageLoad)
            {
                // m_EqLvReceiveCount is the offset for the next request within this chunk. It counts
                // every row received, including ones filtered out.
                yield return GetAuctionItemByEquipLevel((list) =>
                {
                    // tmpList is replaced by each batch's filtered rows, so only the latest batch
                    // is paged below.
                    tmpList = list;
                },
                searchItemNoS.ToArray(),
                order,
                m_EqLvReceiveCount);

                ///ページに分けるためにページ単位での配列にする
                int pageIdx = m_AuctionItemPageList.Count - 1;
                // Rows are appended in arrival order with no local re-sort, so chunks follow one
                // another and each keeps the server's order. Adding them to m_CheckAllItemList
                // here lets the next batch's filter drop repeats.
                for (int idx = 0; idx < tmpList.Count; idx++)
                {
                    // 表示最大数毎にページを作成
                    if (pageIdx < 0 || m_AuctionItemPageList[pageIdx].Count == PAGE_MAX_BAR)
                    {
                        m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
                        pageIdx++;
                    }
                    m_AuctionItemPageList[pageIdx].Add(tmpList[idx]);
                    m_CheckAllItemList.Add(tmpList[idx]);
                }
            }
        }

        //ボタンが押されて強制的に出ていった時
        if (m_GetItemForceOut)
        {
            yield break;
        }

        m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;

        //0件対策
        if (m_BarPageCtrl.MaxPage == 0)
        {
            AddEmptyPage();
        }
    }

    // 装備レベルの絞込みを行って、アイテムを取得する
    private Coroutine GetAuctionItemByEquipLevel(System.Action<List<AuctionDisplayInfo>> dst, int[] itemNoS, AuctionOrder order, int nowCnt)
    {
        //ブラックリストにのっているものを除いたリスト
        List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

        // 指定されたアイテムのみ検索
        return CommonApi.AuctionDisplayListByItemNoStart(delegate (AuctionDisplayInfo[] ary, bool isNext)
        {
            // The returned Coroutine lets the caller yield until ten rows have been requested and
            // handled. This callback updates the m_isNextPageLoad and m_EqLvReceiveCount fields
            // that the caller's loop reads. It then passes on the rows left after dropping repeats
            // and blacklisted owners.
            m_isNextPageLoad = isNext;
            m_EqLvReceiveCount += ary.Length;

            for (int i = 0; i < ary.Length; i++)
            {
                if (!m_CheckAllItemList.Exists(info => info.display_no == ary[i].display_no))
                {
                    if (!StreetStallManager.inst.m_BlackList.Contains(ary[i].owner_no))
                    {
                        tmpList.Add(ary[i]);
                    }
                }
            }

            // 渡された配列を使って表示するアイテムリストを作る
            dst(tmpList);
        },
        (byte)PAGE_MAX_BAR,
        itemNoS,
        order, // 要求ソート順
        nowCnt, // 取得要求開始ソート順
        StreetStallManager.inst.SearchMinMoney,
        StreetStallManager.inst.SearchMaxMoney,
        StreetStallManager.inst.IgnoreNeedTicketItem,
        StreetStallManager.inst.IgnoreSettingPassword);
    }

    /// <summary>
    /// カテゴリーで検索を行う
    /// </summary>
    IEnumerator SearchCatItem(AuctionOrder order)
    {
        List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

        int receiveCount = 0;
        // onReceive is shared by both request forms. It sets the continue flag, advances
        // receiveCount by every row received, and collects unseen rows from owners not on the
        // blacklist into tmpList.
        System.Action<AuctionDisplayInfo[], bool> onReceive = delegate (AuctionDisplayInfo[] arg1, bool arg2)
        {
            m_isNextPageLoad = arg2;
            receiveCount += arg1.Length;

            //ブラックリストにのっているものを除いたリスト
            for (int i = 0; i < arg1.Length; i++)
            {
                if (!m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no))
                {
                    if (!StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
                    {
                        tmpList.Add(arg1[i]);
                    }
                }
            }
        };

        while (m_isNextPageLoad)
        {
            //ボタンが押されて強制的に出ていった時
            if (m_GetItemForceOut)
            {
                // Unlike the other fetches, this one checks the force-out flag before each
                // request, so it can stop partway.
                yield break;
            }

            // tmpList is reused across requests, so it is emptied first; otherwise earlier rows
            // would be paged twice.
            tmpList.Clear();

            // 指定されたカテゴリーのみ検索
            if (StreetStallManager.inst.m_NowSearchSubCategory != ItemElementBase.NewItemSubKind.ALL)
            {
                // A specific subcategory uses the overload that takes it. ALL queries the whole
                // category.
                yield return CommonApi.AuctionDisplayListByItemCategoryStart(onReceive,
                    (byte)PAGE_MAX_BAR,
                    StreetStallManager.inst.m_NowSearchCategory,
                    StreetStallManager.inst.m_NowSearchSubCategory,
                    order, // 要求ソート順
                    receiveCount, // 取得要求開始ソート順
                    StreetStallManager.inst.SearchMinMoney,
                    StreetStallManager.inst.SearchMaxMoney,
                    StreetStallManager.inst.IgnoreNeedTicketItem,
                    StreetStallManager.inst.IgnoreSettingPassword);
            }
            else
            {
                yield return CommonApi.AuctionDisplayListByItemCategoryStart(onReceive,
                    (byte)PAGE_MAX_BAR,
                    StreetStallManager.inst.m_NowSearchCategory,
                    order, // 要求ソート順
                    receiveCount, // 取得要求開始ソート順
                    StreetStallManager.inst.SearchMinMoney,
                    StreetStallManager.inst.SearchMaxMoney,
                    StreetStallManager.inst.IgnoreNeedTicketItem,
                    StreetStallManager.inst.IgnoreSettingPassword);
            }

            ///ページに分けるためにページ単位での配列にする
            int pageIdx = m_AuctionItemPageList.Count - 1;
            for (int idx = 0; idx < tmpList.Count; idx++)
            {
                // 表示最大数毎にページを作成
                if (pageIdx < 0 || m_AuctionItemPageList[pageIdx].Count == PAGE_MAX_BAR)
                {
                    m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
                    pageIdx++;
                }
                m_AuctionItemPageList[pageIdx].Add(tmpList[idx]);
                m_CheckAllItemList.Add(tmpList[idx]);
            }

            // MaxPage is updated after every batch, but UpdateBar still waits for m_isGetItem to
            // clear before drawing.
            m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;

            //0件対策
            if (m_BarPageCtrl.MaxPage == 0 && tmpList.Count == 0)
            {
                // An empty first batch adds one empty page. Later rows go onto it, since the
                // paging loop fills the last page until it holds ten.
                AddEmptyPage();
            }
        }
    }


    /// <summary>
    /// アイテムNoを確認して、なければ検索をかける
    /// </summary>
    IEnumerator GetItemNo()
    {
        //アイテムの指定がない時
        if (StreetStallManager.inst.m_CheckMarketItemNo == 0)
        {
            // A zero market item number means no item is set, so one empty page is shown without
            // any request.
            AddEmptyPage();
            yield break;
        }

        List<AuctionDisplayInfo> aucDispList = new List<AuctionDisplayInfo>();

        m_isNextPageLoad = true;
        int orderStartIndex = 0;

        // Only one item number is queried. It uses the GameConstants money bounds rather than
        // SearchMinMoney and SearchMaxMoney, with both ignore flags false, so the search settings
        // do not apply here.
        int[] itemNoS = { StreetStallManager.inst.m_CheckMarketItemNo };

        // 要求ソート順
        AuctionOrder order = AuctionOrder.ItemLevel;
        if (m_NowSortKind == SortKind.New)
        {
            order = AuctionOrder.New;
        }
        else if (m_NowSortKind == SortKind.PriceUp)
        {
            order = AuctionOrder.PriceUp;
        }
        else if (m_NowSortKind == SortKind.PriceDown)
        {
            order = AuctionOrder.PriceDown;
        }

        while (m_isNextPageLoad)
        {
            //ブラックリストにのっているものを除いたリスト
            List<AuctionDisplayInfo> tmpList = new List<AuctionDisplayInfo>();

            // 指定されたアイテムのみ検索
            yield return CommonApi.AuctionDisplayListByItemNoStart(delegate (AuctionDisplayInfo[] arg1, bool arg2)
            {
                // As in GetItemName, the offset counts every row received, filtered or not, and
                // 100 rows are asked for each time.
                orderStartIndex += arg1.Length;
                m_isNextPageLoad = arg2;

                for (int i = 0; i < arg1.Length; i++)
                {
                    if (!m_CheckAllItemList.Exists(info => info.display_no == arg1[i].display_no) &&
                        !StreetStallManager.inst.m_BlackList.Contains(arg1[i].owner_no))
                    {
                        tmpList.Add(arg1[i]);
                    }
                }
            },
            100,
            itemNoS,
            order, // 要求ソート順
            orderStartIndex, // 取得要求開始ソート順
            GameConstants.MONEY_MIN,
            GameConstants.MONEY_MAX,
            false,
            false);

            // 渡された配列を使って表示するアイテムリストを作る
            aucDispList.AddRange(tmpList.ToArray());
            m_CheckAllItemList.AddRange(tmpList);
        }

        //ボタンが押されて強制的に出ていった時
        if (m_GetItemForceOut)
        {
            yield break;
        }

        if (aucDispList.Count != 0)
        {
            /// ソートを行う
            if (m_NowSortKind == SortKind.New)
            {
                // Results are sorted locally the same way as in GetItemName before paging.
                aucDispList.Sort((x, y) => { return (int)y.display_no - (int)x.display_no; });
            }
            else if (m_NowSortKind == SortKind.PriceUp)
            {
                aucDispList.Sort((x, y) => { return x.unitprice - y.unitprice; });
            }
            else if (m_NowSortKind == SortKind.PriceDown)
            {
                aucDispList.Sort((x, y) => { return y.unitprice - x.unitprice; });
            }

            ///ページに分けるためにページ単位での配列にする
            int pageIdx = m_AuctionItemPageList.Count - 1;
            for (int idx = 0; idx < aucDispList.Count; idx++)
            {
                // 表示最大数毎にページを作成
                if (pageIdx < 0 || m_AuctionItemPageList[pageIdx].Count == PAGE_MAX_BAR)
                {
                    m_AuctionItemPageList.Add(new List<AuctionDisplayInfo>());
                    pageIdx++;
                }
                m_AuctionItemPageList[pageIdx].Add(aucDispList[idx]);
            }
        }

        m_BarPageCtrl.MaxPage = m_AuctionItemPageList.Count;

        //0件の検索のとき
        if (m_BarPageCtrl.MaxPage == 0)
        {
            AddEmptyPage();
        }
    }

    /// <summary>
    /// Uniqueデータを取得する
    /// </summary>
    IEnumerator GetEquipUniqueInfo(int itemNo, long UniqueNo, StStallBuyItemBar bar)
    {
        //Itemを探す
        ItemElement el = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
        if (el == null)
        {
            yield break;
        }

        //武器であれば
        if (el.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            // A result cached after UpdateBar checked is counted without sending a new request.
            if (m_WeaponUniqueInfo.ContainsKey(UniqueNo))
            {
                m_UniqueSetCount++;
                yield break;
            }

            ItemInfoWeaponResponsePacket weaponRes = null;

            //データ取得
            NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
            // データの受け取りを受けるように設定
            PacketRecieveHandler recvHandle = null;
            // The handler sees every received packet. It takes only a weapon detail packet whose
            // inUniqueNo matches, then unsubscribes itself; other packets pass by.
            recvHandle = delegate (PacketType packetType, ResponsePacket packet)
            {
                // 武器のパラメータ情報のパケットになるまで回す
                if (packet is ItemInfoWeaponResponsePacket)
                {
                    ItemInfoWeaponResponsePacket res = (ItemInfoWeaponResponsePacket)packet;
                    if (res.inUniqueNo == UniqueNo)
                    {
                        weaponRes = res;
                        NetManager.inst.packetRecieveEvent -= recvHandle;
                    }
                }
            };

            // 武器ステータスパケットが来るまで待つ
            NetManager.inst.packetRecieveEvent += recvHandle;
            // Polled once per frame until the handler stores the reply.
            while (weaponRes == null)
            {
                yield return null;
            }

            //ユニーク情報をBarに追加
            bar.SetWeaponUniqueInfo(weaponRes);

            // Cached so later redraws of this listing skip the request. m_UniqueSetCount rises
            // last, so by the time UpdateBar stops waiting, the bar is already filled.
            m_WeaponUniqueInfo.Add(UniqueNo, weaponRes);

            m_UniqueSetCount++;
        }
        else
        {
            // The else branch covers armor, the only other kind UpdateBar sends here. It follows
            // the same steps with the clothing detail packet.
            if (m_ClothUniqueInfo.ContainsKey(UniqueNo))
            {
                m_UniqueSetCount++;
                yield break;
            }

            ItemInfoClothingResponsePacket clothRes = null;

            //データ取得
            NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
            // データの受け取りを受けるように設定
            PacketRecieveHandler recvHandle = null;
            recvHandle = delegate (PacketType packetType, ResponsePacket packet)
            {
                // 防具のパラメータ情報のパケットになるまで回す
                if (packet is ItemInfoClothingResponsePacket)
                {
                    ItemInfoClothingResponsePacket res = (ItemInfoClothingResponsePacket)packet;
                    {
                        if (res.inUniqueNo == UniqueNo)
                        {
                            clothRes = res;
                            NetManager.inst.packetRecieveEvent -= recvHandle;
                        }
                    }
                }
            };

            // 防具ステータスパケットが来るまで待つ
            NetManager.inst.packetRecieveEvent += recvHandle;
            while (clothRes == null)
            {
                yield return null;
            }

            //ユニーク情報をBarに追加
            bar.SetClothingUniqueInfo(clothRes);
            m_ClothUniqueInfo.Add(UniqueNo, clothRes);

            m_UniqueSetCount++;
        }

        yield break;
    }

    /// <summary>
    /// バーをクリックした瞬間にちゃんと押せないものには何もしない
    /// </summary>
    IEnumerator PushItemBar(GameObject component)
    {
        StStallBuyItemBar bar = component.GetComponent<StStallBuyItemBar>();

        // Clicks are ignored while busy or on a bar with no item. The previous bar is deselected
        // first so that only one bar shows as selected.
        if (!m_isPushButton && !bar.IsItemNone)
        {
            m_isPushButton = true;
            //見る前に強制的に見ないようにする
            m_NowSelectBar.NonSelect();
            //選択してもらって指定した場所にアイテムを出してもらう
            bar.Select();
            m_NowSelectBar = bar;
            StreetStallManager.inst.m_CompareItem = 0;
            CommonUtilBase.CreateConnectDialog();
            // The connecting dialog and the busy flag cover the detail load. m_NowSelectBar is the
            // bar UpdateBar selected or the one clicked last.
            yield return StreetStallManager.inst.InitBuyDetatil(bar.Item);
            CommonUtilBase.DeleteConnectDialog();
            m_isPushButton = false;
        }
        yield break;
    }


}
