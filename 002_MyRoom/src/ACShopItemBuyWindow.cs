/*
 * Shows a scrollable list of shop products for one category and lets the player pick one, choose a
 * count and buy it through a web API. Init fills the bar list from one of three product lists held
 * by ACShopWindowManager and selects the first bar, or the bar matching an item id. It then
 * fetches the coin balance through GetAC, re-enables the back key and rebuilds the focus targets.
 * Selecting a bar sends course-type products to an image view, loaded from an atlas, a disk cache
 * or the network, and other products to an item detail view with price and count limits.
 * OnChildClick drops repeat clicks within a frame and clicks made while a connecting dialog
 * exists. m_IsBackKey is cleared during the init, purchase and external-page coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ACShopItemBuyWindow : UiPanelControl
{
    private enum BUTTON_KIND
    {
        UP,
        DOWN
    }

    /// <summary>
    /// Chooses which ACShopWindowManager list GetItemList reads: ALL reads ProductList, CAMPAIGN
    /// reads CampaignProductList, and any other value reads BeginnerProductList.
    /// </summary>
    public enum WINDOW_MODE
    {
        ALL,
        CAMPAIGN,
        BEGINNER
    }

    /// <summary>
    /// Products with this product_type get a course bar even without item data, and buying one
    /// opens the course page instead of sending a purchase request.
    /// </summary>
    private readonly string MONTHLY_COURSE_TYPE_CODE = "M";

    private readonly string COURSE_ICON_NAME = "Number_3";

    /// <summary>
    /// Entry id passed to GetWebAdsImage and CreateAtlas when GetCourceSprite loads the course
    /// image.
    /// </summary>
    private readonly int COURCE_ENTRY_ID = 4;

    /// <summary>
    /// Pack products show the product's own name and explain1 text instead of the name and
    /// description from item data.
    /// </summary>
    private readonly string PACK_ITEM_TYPE_CODE = "P";

    private ACShopItemBuyWindow.BUTTON_KIND m_ButtonKind;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UISprite m_BackSprite;

    [SerializeField]
    private GameObject m_CoinBuyButton;

    [SerializeField]
    private GameObject m_DetailRoot;

    [SerializeField]
    private UILabel m_ACLabel;

    [SerializeField]
    private UISprite m_CoinButtonSprite;

    [SerializeField]
    private CountInput m_CountInput;

    [SerializeField]
    private UISprite m_GemIcon;

    [SerializeField]
    private UILabel m_GemLabel;

    [SerializeField]
    private UISprite m_ItemBarSprite;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_CoinBuyButtonLabel;

    [SerializeField]
    private UILabel m_BuyButtonLabel;

    [SerializeField]
    private UISprite m_IconWaku;

    [SerializeField]
    private UILabel m_ItemCountLabel;

    [SerializeField]
    private UILabel m_PriceValLabel;

    [SerializeField]
    private UILabel m_PriceLabel;

    [SerializeField]
    private GameObject m_ItemDetailObj;

    [SerializeField]
    private UISprite m_CourceSprite;

    [SerializeField]
    private UILabel m_TicketLabel;

    [SerializeField]
    private UILabel m_TicketTextLabel;

    /// <summary>
    /// Holds every bar created for the current category, course bars included; the focus list is
    /// built from it.
    /// </summary>
    private List<ACShopBar> m_BarList;

    /// <summary>
    /// Holds only the products that had item data, so course bars are not in it.
    /// </summary>
    private List<ACShopProductData> m_ItemList;

    /// <summary>
    /// Selected bar. ClickShopBar calls NonSelect on it before switching, so it must be set before
    /// the first ClickShopBar call.
    /// </summary>
    private ACShopBar m_ClickBar;

    private Vector4 m_PanelCenterPos;

    private ItemElement m_SelItemEle;

    private string m_NowCat;

    /// <summary>
    /// Allows OnBackKey to leave the window; coroutines clear it while dialogs or requests are
    /// running.
    /// </summary>
    private bool m_IsBackKey;

    /// <summary>
    /// Created once in Awake. Init later calls SetParts so that the focus list includes the bars
    /// created afterwards.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    private static readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

    private static readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, byte.MaxValue);

    /// <summary>
    /// Unit price of the selected product, set in SetDetailInfo; ClickBuyButton multiplies it by
    /// the chosen count.
    /// </summary>
    private int m_ItemPrice;

    /// <summary>
    /// Coin balance from the last successful GetAC call.
    /// </summary>
    private int m_MyAC;

    /// <summary>
    /// Update resets this every frame, so OnChildClick handles at most one click per frame.
    /// </summary>
    private bool m_isClick;

    /// <summary>
    /// A NetManager.inst.banLv at or above this value hides the coin purchase button and makes
    /// ClickBuyButton show a failure dialog instead of buying.
    /// </summary>
    private const int NON_BUY_BANLV = 2;

    private const string FILL_SLOT_ICON = "Jewel_yellow";

    private const string EMPTY_SLOT_ICON = "Jewel_space";

    private const string WAKU_WHITE = "waku";

    private const string WAKU_BLUE = "waku_blue";

    /// <summary>
    /// Atlas built from the course image, together with the ads entry it came from; both are filled
    /// by GetCourceSprite.
    /// </summary>
    private UIAtlas m_CourceImgAtlas;

    private ACShopAdsImages m_CourceAdsImg;

    private const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

    private const float COUNT_INTERVAL_TIME_FAST = 0.05f;

    private const float COUNT_SPD_CHANGE_TIME = 5f;

    private const int BAR_MAX = 4;

    private const int CAM_HEIGHT = 500;

    public ACShopAdsImages CourceAdsImg
    {
        get
        {
            return m_CourceAdsImg;
        }
        set
        {
            m_CourceAdsImg = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<ACShopBar>();
        m_ItemList = new List<ACShopProductData>();
        m_IsBackKey = true;
        m_isClick = false;
        SetText();
        // When the ban level is at or above the limit, the coin purchase button is hidden from the
        // start.
        if (NON_BUY_BANLV <= NetManager.inst.banLv)
        {
            m_CoinBuyButton.gameObject.SetActive(false);
        }
        // Runs before any bars exist, so the first focus list holds only the fixed buttons and
        // panel parts.
        SetFocus();
    }

    private void SetText()
    {
        m_CoinBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._2665);
        m_BuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._2713);
        m_PriceLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData._2726), 1);
        m_ItemCountLabel.text = StringTable.GetStringTable(StringTable.TableData._1630);
        m_GemLabel.text = StringTable.GetStringTable(StringTable.TableData._3124);
        m_TicketTextLabel.text = StringTable.GetStringTable(StringTable.TableData._2631);
    }

    private void Update()
    {
        m_isClick = false;
    }

    /// <summary>
    /// Coroutine that builds the bars for the mode, then shows a connecting dialog while GetAC
    /// loads the balance. It then shows the detail area, allows the back key again and passes the
    /// new focus list to m_FocusCom.
    /// </summary>
    public IEnumerator Init(string cat_name, WINDOW_MODE mode)
    {
        m_LeftTitleLabel.text = cat_name;
        m_IsBackKey = false;
        m_NowCat = cat_name;
        GetItemList(mode);
        CommonUtilBase.CreateConnectDialog();
        yield return GetAC();
        CommonUtilBase.DeleteConnectDialog();
        m_DetailRoot.SetActive(true);
        m_IsBackKey = true;
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// Same sequence as the other overload, then selects the first bar whose ProductData.game_id
    /// equals item_id. If none match, the first bar chosen by GetItemList stays selected.
    /// </summary>
    public IEnumerator Init(string cat_name, int item_id, WINDOW_MODE mode)
    {
        m_LeftTitleLabel.text = cat_name;
        m_IsBackKey = false;
        m_NowCat = cat_name;
        GetItemList(mode);
        CommonUtilBase.CreateConnectDialog();
        yield return GetAC();
        CommonUtilBase.DeleteConnectDialog();
        m_DetailRoot.SetActive(true);
        foreach (ACShopBar current in m_BarList)
        {
            if (current.ProductData.game_id != item_id)
            {
                continue;
            }
            // m_ClickBar is reassigned before ClickShopBar runs, so the old bar is deselected
            // here. ClickShopBar then deselects and reselects the new bar.
            m_ClickBar.NonSelect();
            m_ClickBar = current;
            ClickShopBar(m_ClickBar.gameObject);
            break;
        }
        m_IsBackKey = true;
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// Destroys the old bars, then looks up each product's item data by game_id. A product without
    /// item data becomes a course bar only when its type matches MONTHLY_COURSE_TYPE_CODE;
    /// otherwise it is skipped.
    /// </summary>
    private void GetItemList(WINDOW_MODE mode)
    {
        m_ItemList.Clear();
        DestroyBar();
        List<ACShopProductData> list;
        if (mode == WINDOW_MODE.ALL)
        {
            list = ACShopWindowManager.Inst.ProductList;
        }
        else if (mode == WINDOW_MODE.CAMPAIGN)
        {
            list = ACShopWindowManager.Inst.CampaignProductList;
        }
        else
        {
            list = ACShopWindowManager.Inst.BeginnerProductList;
        }
        foreach (ACShopProductData current in list)
        {
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(current.game_id);
            if (itemElement == null)
            {
                if (current.product_type == MONTHLY_COURSE_TYPE_CODE)
                {
                    // Course bars use their own prefab and a fixed icon, and are placed at local z
                    // -1 like the item bars.
                    ACShopBar aCShopBar3 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/ShopMainWindow/ac_shop_course_bar", true).GetComponent<ACShopBar>();
                    aCShopBar3.ProductData = current;
                    aCShopBar3.NameLabel.text = current.name;
                    AtlasResources.inst.SetItemSpriteAtlas(aCShopBar3.Icon, COURSE_ICON_NAME);
                    aCShopBar3.transform.SetLocalPosZ(-1f);
                    m_BarList.Add(aCShopBar3);
                    m_ScrollBarPanel.AddBar(aCShopBar3.gameObject);
                    // Deactivating and reactivating the bar after AddBar makes Unity call its
                    // OnDisable and OnEnable once it is inside the scroll panel.
                    aCShopBar3.gameObject.SetActive(false);
                    aCShopBar3.gameObject.SetActive(true);
                }
                continue;
            }
            ACShopBar aCShopBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "/00_gotcha/04_rere/00_shop/00_window/AcShopBarFix", true).GetComponent<ACShopBar>();
            // The position is copied here and written back after setup, which puts the bar at
            // local z -1.
            Vector3 localPosition = aCShopBar.transform.localPosition;
            localPosition.z = -1f;
            aCShopBar.ProductData = current;
            aCShopBar.SetItemID(current.game_id);
            // A null sale_limit_date adds no prefix. A positive value is formatted into a prefix,
            // so a value of 3 puts the formatted string with 3 before the existing name; zero or
            // less uses a fixed prefix.
            if (current.sale_limit_date.HasValue)
            {
                if (current.sale_limit_date.Value > 0)
                {
                    aCShopBar.NameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData._2730), current.sale_limit_date.Value) + aCShopBar.NameLabel.text;
                }
                else
                {
                    aCShopBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData._2731) + aCShopBar.NameLabel.text;
                }
            }
            // Pack products replace the whole label with the product name, which drops any sale
            // prefix added above.
            if (current.product_type == PACK_ITEM_TYPE_CODE)
            {
                aCShopBar.NameLabel.text = current.name;
            }
            aCShopBar.transform.localPosition = localPosition;
            m_BarList.Add(aCShopBar);
            m_ScrollBarPanel.AddBar(aCShopBar.gameObject);
            aCShopBar.gameObject.SetActive(false);
            aCShopBar.gameObject.SetActive(true);
            m_ItemList.Add(current);
        }
        // With no bars there is nothing to select, and m_ClickBar keeps its earlier value.
        if (m_BarList.Count == 0)
        {
            return;
        }
        // Selects the first bar and resets the scroll. ClickShopBar then fills the detail pane for
        // that bar.
        m_ClickBar = m_BarList[0];
        m_ClickBar.Select();
        m_ScrollBarPanel.ScrollReset(false);
        ClickShopBar(m_ClickBar.gameObject);
    }

    /// <summary>
    /// Dispatches by the clicked GameObject's name. The click is ignored when one was already
    /// handled this frame or while a connecting dialog exists. The names in the last group do
    /// nothing but still set m_isClick.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }
        if (ConnectingDialogBase.Inst != null)
        {
            return;
        }
        m_isClick = true;
        switch (component.name)
        {
            case "ca_decide":
                ClickShopBar(component);
                break;
            case "ca_cancel":
                // Runs on GameSystem.inst because ClickACBuyButton deactivates this GameObject,
                // and Unity stops coroutines started on an inactive object.
                GameSystem.inst.StartCoroutine(ClickACBuyButton());
                break;
            case "ca_sellcomfirm":
                ClickBackButton();
                break;
            case "ca_sellhousecomfirm":
                ClickBuyButton();
                break;
            case "ca_checkout":
            case "ca_home":
            case "ca_shop":
            case "ca_itembag":
            case "ca_godcrystall":
            case "ca_rankingboard":
            case "ca_BeginnerBannerMerit":
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_IsBackKey)
        {
            ClickBackButton();
        }
    }

    /// <summary>
    /// The checks run in a fixed order: course products go to the course page whatever the ban
    /// level or balance, then the ban check, then price. For example, count 3 at price 100 is 300,
    /// so a balance of 250 shows the not-enough-money dialog.
    /// </summary>
    private void ClickBuyButton()
    {
        if (m_ClickBar == null)
        {
            return;
        }
        int num = m_CountInput.NowCnt * m_ItemPrice;
        if (m_ClickBar.ProductData != null && m_ClickBar.ProductData.product_type == MONTHLY_COURSE_TYPE_CODE)
        {
            // Started on GameSystem.inst for the same reason as the AC purchase flow, since
            // ClickCource hides this window.
            GameSystem.inst.StartCoroutine(ClickCource());
        }
        else if (NON_BUY_BANLV <= NetManager.inst.banLv)
        {
            StartCoroutine(FailBuyItem());
        }
        else if (num > m_MyAC)
        {
            StartCoroutine(LessMoneyDialog());
        }
        else
        {
            StartCoroutine(BuyItem());
        }
    }

    /// <summary>
    /// Polls until the dialog is destroyed, because a destroyed Unity object compares as false.
    /// </summary>
    private IEnumerator FailBuyItem()
    {
        ACShopOKWindow aCShopOKWindow = ACShopOKWindow.Create(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2721));
        while (aCShopOKWindow)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Hides this window while the web shop page is open and waits for that page to be destroyed.
    /// It then shows the window again and reloads the balance, since a purchase there may have
    /// changed it.
    /// </summary>
    private IEnumerator ClickACBuyButton()
    {
        m_IsBackKey = false;
        WebViewShopWindow webViewShopWindow = WebViewShopWindow.LoginWebShop("/item_entry", -500f);
        gameObject.SetActive(false);
        while (webViewShopWindow)
        {
            yield return null;
        }
        gameObject.SetActive(true);
        CommonUtilBase.CreateConnectDialog();
        yield return GetAC();
        CommonUtilBase.DeleteConnectDialog();
        m_IsBackKey = true;
    }

    /// <summary>
    /// Sends the selected product_id and count to /buyitemcomplete. For example, product 12 with
    /// count 2 adds "&amp;thread_number=1&amp;products_selectcnt_1=12-2" to the base parameters.
    /// </summary>
    private IEnumerator BuyItem()
    {
        string wwwText = null;
        string wwwError = null;
        m_IsBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        string param = WWWUtil.GetWebAPIRequestParamBase();
        param += string.Format("&thread_number=1&products_selectcnt_1={0}-{1}", m_ClickBar.ProductData.product_id, m_CountInput.NowCnt);
        yield return WWWUtil.WebAPIRequestTask(delegate (string text, string error, string status)
        {
            wwwText = text;
            wwwError = error;
        }, GameConstants.WebAPIHttpHost, "/buyitemcomplete", param, this);
        CommonUtilBase.DeleteConnectDialog();
        // With no response text or with an error, shows a modal OK window and waits until it is
        // hidden. It then destroys that window and closes the whole shop, leaving the back key
        // disabled and the balance unrefreshed.
        if (wwwText == null || wwwError != null)
        {
            GameObject gameObject = CommonApiBase.CreateUi("", "OKWindow");
            OKWindow oKWindow = gameObject.AddComponent<OKWindow>();
            oKWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData._10));
            oKWindow.SetModal();
            oKWindow.SetText(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2721));
            while (gameObject.activeSelf)
            {
                yield return null;
            }
            UnityEngine.Object.DestroyImmediate(gameObject);
            ACShopWindowManager.Inst.Close();
            yield break;
        }
        JSONObject aCDic = new JSONObject(wwwText);
        Dictionary<string, string> cpDic = aCDic.ToDictionary();
        // A ret of "0" shows the completion window with the current icon, title and count. "1",
        // "error" and any other value show OK windows with different messages. "2" runs the
        // not-enough-money dialog.
        switch (cpDic["ret"])
        {
            case "0":
                {
                    ACShopBuyCompleteWindow completeWindow = ACShopBuyCompleteWindow.Create(m_ItemBarSprite.spriteName, m_RightTitleLabel.text, m_CountInput.NowCnt);
                    while (completeWindow)
                    {
                        yield return null;
                    }
                    break;
                }
            case "1":
                {
                    ACShopOKWindow aCShopOKWindow = ACShopOKWindow.Create(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2727));
                    while (aCShopOKWindow)
                    {
                        yield return null;
                    }
                    break;
                }
            case "error":
                {
                    ACShopOKWindow aCShopOKWindow2 = ACShopOKWindow.Create(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2728));
                    while (aCShopOKWindow2)
                    {
                        yield return null;
                    }
                    break;
                }
            case "2":
                yield return GameSystem.inst.StartCoroutine(LessMoneyDialog());
                break;
            default:
                {
                    ACShopOKWindow aCShopOKWindow3 = ACShopOKWindow.Create(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2721));
                    while (aCShopOKWindow3)
                    {
                        yield return null;
                    }
                    break;
                }
        }
        // After any parsed server answer, the balance is reloaded and the count input is reset to
        // 1.
        yield return GetAC();
        CommonUtilBase.DeleteConnectDialog();
        m_IsBackKey = true;
        m_CountInput.NowCnt = 1;
    }

    /// <summary>
    /// Shows the not-enough-money dialog, then starts the AC purchase flow on GameSystem.inst
    /// without waiting for it to finish.
    /// </summary>
    private IEnumerator LessMoneyDialog()
    {
        m_IsBackKey = false;
        ACShopOKWindow aCShopOKWindow = ACShopOKWindow.Create(StringTable.GetStringTable(StringTable.TableData._2718), StringTable.GetStringTable(StringTable.TableData._2719));
        while (aCShopOKWindow)
        {
            yield return null;
        }
        GameSystem.inst.StartCoroutine(ClickACBuyButton());
        m_IsBackKey = true;
    }

    /// <summary>
    /// Leaves this window by asking ACShopWindowManager to switch back to the main shop window.
    /// </summary>
    private void ClickBackButton()
    {
        ACShopWindowManager.Inst.ChangeShopMainWindow();
    }

    /// <summary>
    /// obj must carry an ACShopBar, and m_ClickBar must already be set. A bar with null ProductData
    /// only changes the highlight. Course products hide the item detail and load the course image;
    /// other products fill the item detail.
    /// </summary>
    private void ClickShopBar(GameObject obj)
    {
        ACShopBar component = obj.GetComponent<ACShopBar>();
        m_ClickBar.NonSelect();
        component.Select();
        m_ClickBar = component;
        if (component.ProductData == null)
        {
            return;
        }
        if (component.ProductData.product_type == MONTHLY_COURSE_TYPE_CODE)
        {
            m_ItemDetailObj.SetActive(false);
            m_CourceSprite.enabled = true;
            StartCoroutine(GetCourceSprite());
        }
        else
        {
            SetDetailInfo();
        }
    }

    /// <summary>
    /// Fills the detail pane for the selected non-course bar. It shows the name and description, or
    /// the pack name and explain1 text for pack products. The count input is limited to 1 through
    /// the item's maxStack, starting at 1.
    /// </summary>
    private void SetDetailInfo()
    {
        m_ItemDetailObj.SetActive(true);
        m_CourceSprite.enabled = false;
        bool flag = false;
        string desc = string.Empty;
        string itemName = string.Empty;
        string param = string.Empty;
        m_ItemPrice = m_ClickBar.ProductData.price;
        SetItemInfo(m_ClickBar.ID, m_ItemBarSprite, m_IconWaku, ref desc, ref flag, ref itemName, ref param);
        if (m_ClickBar.ProductData != null && m_ClickBar.ProductData.product_type == PACK_ITEM_TYPE_CODE)
        {
            m_RightTitleLabel.text = m_ClickBar.ProductData.name;
            m_ItemDescPanel.DescText = m_ClickBar.ProductData.explain1;
        }
        else
        {
            m_RightTitleLabel.text = itemName;
            m_ItemDescPanel.DescText = desc;
        }
        // Item data exists for this id, because GetItemList only makes non-course bars for
        // products whose game_id had item data.
        m_SelItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ClickBar.ID);
        m_CountInput.MinCnt = 1;
        m_CountInput.NowCnt = 1;
        m_CountInput.MaxCnt = m_SelItemEle.maxStack;
        m_PriceValLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData._2617), m_ClickBar.ProductData.price);
        m_DetailRoot.SetActive(true);
    }

    /// <summary>
    /// Builds desc from the item's description line followed by ItemBagUIManager.ItemStatusText,
    /// and sets the icon and its frame sprite. If the item is not found, desc is empty, isPrev is
    /// false and the name and icons are left unchanged.
    /// </summary>
    private void SetItemInfo(int item_id, UISprite icon, UISprite icon_waku, ref string desc, ref bool isPrev, ref string itemName, ref string param)
    {
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id);
        desc = string.Empty;
        isPrev = false;
        if (itemElement == null)
        {
            return;
        }
        isPrev = itemElement.isPrev;
        itemName = itemElement.jpName;
        desc += string.Format("{0}\n", itemElement.jpDescription);
        ItemDescription.ItemDescInfo descInfo = new ItemDescription.ItemDescInfo();
        desc += ItemBagUIManager.ItemStatusText(itemElement, null, null, null, ref descInfo, null);
        AtlasResources.inst.SetItemSpriteAtlas(icon, descInfo.iconPath);
        // The frame sprite is drawn from the same atlas as the icon, using the frame name returned
        // in descInfo.
        icon_waku.atlas = icon.atlas;
        icon_waku.spriteName = descInfo.iconwakuName;
    }

    /// <summary>
    /// Requests coin info. On error it removes the connecting dialog, shows an OK window, waits for
    /// it and closes the shop. On success it updates the balance label, m_MyAC and the ticket label
    /// from GachaPoint.
    /// </summary>
    private IEnumerator GetAC()
    {
        MyPageCoinInfo coinInfo = new MyPageCoinInfo();
        yield return MyPageCoinInfo.Request(coinInfo, this);
        if (coinInfo.IsRequestError)
        {
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec okWindowExec = OkWindowExec.Create(delegate (bool arg1)
            {
            }, StringTable.GetStringTable(StringTable.TableData._2455), StringTable.GetStringTable(StringTable.TableData._2454));
            while (okWindowExec)
            {
                yield return null;
            }
            ACShopWindowManager.Inst.Close();
            yield break;
        }
        m_ACLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData._2663), coinInfo.Coin.ToString());
        m_MyAC = coinInfo.Coin;
        m_TicketLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData._2632), coinInfo.GachaPoint.ToString());
    }

    /// <summary>
    /// Each bar is detached before Destroy, because Destroy only takes effect at the end of the
    /// frame; detaching removes the bar from its parent at once.
    /// </summary>
    private void DestroyBar()
    {
        foreach (ACShopBar current in m_BarList)
        {
            current.transform.parent = null;
            UnityEngine.Object.Destroy(current.gameObject);
        }
        m_BarList.Clear();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// Focus order is the bars in list order, then the coin button, the description panel parts,
    /// the count input parts, the buy button (the buy label's parent) and the child named
    /// "BackButton".
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (ACShopBar current in m_BarList)
        {
            list.Add(current.gameObject);
        }
        list.Add(m_CoinBuyButton);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.AddRange(m_CountInput.GetFocusObjList());
        list.Add(m_BuyButtonLabel.transform.parent.gameObject);
        list.Add(transform.Find("BackButton").gameObject);
        return list;
    }

    /// <summary>
    /// Hides this window while the course page coroutine runs, then shows it and allows the back
    /// key again. The result passed to the callback is ignored.
    /// </summary>
    private IEnumerator ClickCource()
    {
        m_IsBackKey = false;
        gameObject.SetActive(false);
        yield return GameSystem.inst.StartCoroutine(ACShopWindowManager.OpenCoursePage(delegate (bool res)
        {
        }));
        gameObject.SetActive(true);
        m_IsBackKey = true;
    }

    /// <summary>
    /// Tries three sources in order: an existing atlas named from the ads id (id 7 gives
    /// "CENTER_WEB_IMAGE7_0"), then a PNG cached under temporaryCachePath and the language code,
    /// then a download. It returns early, leaving the sprite's atlas as it was, when the main
    /// window or the ads entry is missing.
    /// </summary>
    private IEnumerator GetCourceSprite()
    {
        Texture2D tex = null;
        ACShopMainWindow mainWindow = ACShopWindowManager.Inst.MainWindow;
        if (mainWindow == null)
        {
            yield break;
        }
        m_CourceAdsImg = mainWindow.GetWebAdsImage(COURCE_ENTRY_ID);
        if (m_CourceAdsImg == null)
        {
            yield break;
        }
        m_CourceImgAtlas = mainWindow.GetAtlas("CENTER_WEB_IMAGE" + m_CourceAdsImg.id + "_" + 0);
        if (m_CourceImgAtlas != null)
        {
            m_CourceSprite.atlas = m_CourceImgAtlas;
            m_CourceSprite.spriteName = string.Empty;
            yield break;
        }
        // The cache path is temporaryCachePath plus the language code plus the image path, and the
        // same path is used when writing the download below.
        string cacheDir = Application.temporaryCachePath + "/" + ACShopWindowManager.LanguageEndCode + "/";
        tex = mainWindow.LoadChacheImage(cacheDir + m_CourceAdsImg.images[0].path);
        if (tex != null)
        {
            mainWindow.CreateAtlas(tex, COURCE_ENTRY_ID, 0);
            m_CourceImgAtlas = mainWindow.GetAtlas("CENTER_WEB_IMAGE" + m_CourceAdsImg.id + "_" + 0);
            m_CourceSprite.atlas = m_CourceImgAtlas;
            m_CourceSprite.spriteName = string.Empty;
            tex = null;
        }
        else if (m_CourceAdsImg.images[0].path != string.Empty)
        {
            CommonUtilBase.CreateConnectDialog();
            string url = string.Format("{0}/campaign/coursecenter_0_{1}_{2}.png", GameConstants.WebResURL, ACShopWindowManager.LanguageEndCode, m_CourceAdsImg.images[0].path);
            tex = null;
            // The callback's error string is ignored, so a failed load is detected only by tex
            // staying null.
            yield return WWWUtil.LoadWWW(delegate (string error, Texture2D texture)
            {
                tex = texture;
            }, url, new byte[1], new Dictionary<string, string>
            {
                {
                    "Cache-Control",
                    "no-cache"
                }
            }, 30f, 6);
            if (tex != null)
            {
                string path = cacheDir + m_CourceAdsImg.images[0].path;
                byte[] bytes = tex.EncodeToPNG();
                // Saves the PNG so that the next call finds it on disk. If the write fails, the
                // file at that path is deleted, and the atlas is still built from the downloaded
                // texture.
                try
                {
                    File.WriteAllBytes(path, bytes);
                }
                catch (Exception)
                {
                    File.Delete(path);
                }
                mainWindow.CreateAtlas(tex, COURCE_ENTRY_ID, 0);
                m_CourceImgAtlas = mainWindow.GetAtlas("CENTER_WEB_IMAGE" + m_CourceAdsImg.id + "_" + 0);
                m_CourceSprite.atlas = m_CourceImgAtlas;
                m_CourceSprite.spriteName = string.Empty;
                tex = null;
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        yield return null;
    }
}
