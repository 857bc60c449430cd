/*
 * Shows a trade menu panel that switches between a send view and a receive view, and offers static
 * helpers that query trade lists and look up a price-based commission rate. Create instantiates
 * the prefab and stores the close callback. Awake fills the labels, hides the avatar preview and
 * builds focus. Start then shows a connect dialog, loads course info, equipped items and the
 * starting mode, and finally stores the merchant-style check in static fields. Clicks run one at a
 * time through OnClickTask. OnDestroy clears those statics, restores the preview and reports the
 * close through the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using SendWindowController = TradeSendStateWindow;
using ReceiveWindowController = TradeReceiveStateWindow;

public class TradeMenuWindow : UiPanelControl
{
    /// <summary>
    /// Background tint for the selected mode button; the other button is set back to white.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(0x99, 0xff, 0x33, 0xff);

    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel TransmissionButtonLabel;
    [SerializeField] private UILabel ReceiveButtonLabel;
    [SerializeField] private UILabel CloseButtonLabel;
    [SerializeField] private UILabel CourseButtonLabel;

    [SerializeField] private UISlicedSprite TransmissionButtonBack;

    [SerializeField] private UISlicedSprite ReceiveButtonBack;

    [SerializeField] private GameObject CourseButton;

    [SerializeField] private GameObject SendWindowObj;
    [SerializeField] private SendWindowController SendState;
    [SerializeField] private GameObject ReceiveWindowObj;
    [SerializeField] private ReceiveWindowController ReceiveState;

    private GameObject StAvatarPreviewObj;
    private EquipElementData[] m_equipElementData = null;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Set while a click task runs, so OnChildClick ignores further clicks until it is cleared.
    /// </summary>
    private bool m_isPushButton = false;
    public bool IsPushButton
    {
        get { return m_isPushButton; }
    }

    /// <summary>
    /// Close callback stored by Create and called with true from OnDestroy.
    /// </summary>
    private System.Action<bool> result;

    private bool m_close = false;
    public bool isClose => m_close;
    private bool m_acShop = false;
    public bool isAcShop => m_acShop;

    /// <summary>
    /// Static, so it is shared by every instance: null means no check has finished since the last
    /// panel was destroyed, true or false is the last result.
    /// </summary>
    static bool? m_guild_style_merchant_use = null;
    public static bool? IsUsingGuildStyleMerchant
    {
        get { return m_guild_style_merchant_use; }
    }

    /// <summary>
    /// Starts at 0 but becomes null after a panel is destroyed, until Start's check stores new
    /// values.
    /// </summary>
    static float? m_effect_value1 = 0.0f;
    static float? m_effect_value2 = 0.0f;

    public static float? UseGuildStyleEffect1
    {
        get { return m_effect_value1; }
    }
    public static float? UseGuildStyleEffect2
    {
        get { return m_effect_value2; }
    }

    public static IEnumerator GetApplyingTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> info)
    {
        // Starts empty so that if the callback never runs, the search below finds nothing and
        // reports null.
        TradeListResponse.TradeDisplayInfo[] Infos = new TradeListResponse.TradeDisplayInfo[0];

        yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] infos, bool in_exist) => { Infos = infos; }, TradeListRequest.ListType.OWN, null);

        // A null list from the request is passed on as a null result, not treated as an empty one.
        if (Infos == null)
        {
            info(null);
            yield break;
        }

        if (Infos.Length > 0)
        {
            // Returns the first entry that has an owner but no request display number; if none
            // matches, the single call after the loop reports null.
            for (int i = 0; i < Infos.Length; i++)
            {
                if (Infos[i].owner_player_no != 0)
                {
                    if (Infos[i].request_display_no == 0)
                    {
                        info(Infos[i]);
                        yield break;
                    }
                }
            }
        }

        info(null);
    }

    public static IEnumerator GetRequestTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> request, long display_no)
    {
        TradeListResponse.TradeDisplayInfo? req = null;
        // Only one display number is sent, and the callback keeps the first returned entry whose
        // request display number equals it.
        long[] lists = new long[1] { display_no };

        yield return CommonApi.TradeListStart((TradeListResponse.TradeDisplayInfo[] infos, bool e) =>
        {
            for (int i = 0; i < infos.Length; i++)
            {
                if (display_no == infos[i].request_display_no)
                {
                    req = infos[i];
                    break;
                }
            }
        },
        TradeListRequest.ListType.RESPONS_OF
        ,lists);

        // Called exactly once, after the request finishes, with null when nothing matched.
        request(req);
    }

    public static double GetCommissionPer(int price)
    {
        List<ConstElement> element = new List<ConstElement>();

        ConstElement[] constElements = GlobalResources.GLOBAL_RESOURCES.constData.elements;

        ConstElement element_data;
        for (int i = 0; i < constElements.Length; i++)
        {
            element_data = constElements[i];

            // Keeps only the const entries whose name matches the price-based rate table.
            if (element_data.const_name == "値段別手数料率")
            {
                element.Add(element_data);
            }
        }

        int PriceNumber;

        int Parcent;

        //テーブルの値段別手数料率の配列ArrayList_RateのKeyを取得
        SortedDictionary<int, int> ArrayList_Rate = new SortedDictionary<int, int>();

        foreach (ConstElement elem in element)
        {
            // Each entry's value[1] is a price ceiling and value[2] a whole percent; int.Parse
            // throws on non-numeric text, and Add throws if two entries share the same ceiling.
            PriceNumber = int.Parse(elem.value[1]);
            Parcent = int.Parse(elem.value[2]);

            ArrayList_Rate.Add(PriceNumber, Parcent);
        }

        int val = -1;

        // The sorted dictionary is walked from the smallest ceiling up, so the first ceiling at or
        // above the price wins. With ceilings 1000→10 and 5000→5, a price of 3000 gives 5.
        foreach (var dic in ArrayList_Rate)
        {
            if (price <= dic.Key)
            {
                val = dic.Value;
                break;
            }
        }

        if (val == -1)
        {
            element.Clear();
            //該当がない場合は最上位の手数料率を適用
            if (ArrayList_Rate.Count > 0)
            {
                // Values.Last belongs to the largest ceiling, so with the table above a price of
                // 8000 also gives 5.
                val = ArrayList_Rate.Values.Last();
            }
        }

        element.Clear();
        ArrayList_Rate.Clear();

        // Converts the percent to a fraction rounded to two places, so 5 becomes 0.05.
        return Math.Round(val / 100f, 2, MidpointRounding.AwayFromZero);
    }

    public static TradeMenuWindow Create(System.Action<bool> res)
    {
        // The panel is created from the UI prefab under the UI root, and the callback is attached
        // before the instance is returned.
        TradeMenuWindow tradeMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResourcePath.UiPrefab.m + ResourcePath.UiPrefab.TradeMenuWindow).GetComponent<TradeMenuWindow>();
        tradeMenu.result = res;
        return tradeMenu;
    }

    protected override void Awake()
    {
        base.Awake();
        m_isPushButton = false;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_11045);
        TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_11046);
        ReceiveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_11047);
        CourseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_11048);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_0);

        // The course button appears only when the user does not hold every course type and the AC
        // shop is not ignored, either by platform settings or by the shop manager.
        CourseButton.SetActive(!MyPageCourseInfo.IsCouseType_All_(AccountInfo.inst.user_course_types) && !(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop));

        StAvatarPreviewObj = GameObject.Find("StAvatarPreview");
        if (StAvatarPreviewObj != null)
        {
            StAvatarPreviewObj.SetActive(false);
        }

        // numMode still holds its default, Transmission, here, so the first focus list includes
        // the send view's parts.
        SetFocus();
    }

    IEnumerator Start()
    {
        // The connect dialog stays up for every step below and is removed only after the
        // merchant-style check returns.
        CommonUtilBase.CreateConnectDialog();

        if (SendState != null)
        {
            yield return SendState.GetCourseInfo();
        }

        yield return EquipDataGet();

        // Accounts whose language is trade-blocked start in the receive view; everyone else starts
        // in the send view.
        yield return SetTradeMode(GameConstants.CheckAccountTradeBlockLang(StringTable.languageType) ? TradeMode.Receive : TradeMode.Transmission);

        yield return CommonApi.GuildStyleUseCheckStart(
        (int _result, int _style_no, float _effect_value1, float _effect_value2) =>
        {
            // Only an OK result code counts as the merchant style being in use; any other code
            // stores false, along with the effect values given.
            m_guild_style_merchant_use = (_result == (int)ServerApiResult.GAMEAPIRESULT_OK);
            m_effect_value1 = _effect_value1;
            m_effect_value2 = _effect_value2;
        }
        , MyPageCoordinateSetWindow.GuildStyleCheckDetailType_Type.Merchant);

        CommonUtilBase.DeleteConnectDialog();
    }

    IEnumerator SetTradeMode(TradeMode mode)
    {
        // Set before switching views because ResetFocud reads numMode to decide which view's parts
        // join the focus list.
        numMode = mode;

        if (numMode == TradeMode.Transmission)
        {
            CommonUtilBase.SetActiveRecursively(SendWindowObj, true);
            TransmissionButtonBack.color = SELECT_COLOR;
            ReceiveButtonBack.color = Color.white;
            CommonUtilBase.SetActiveRecursively(ReceiveWindowObj, false);
            // Focus is rebuilt only after the newly shown view has updated its info.
            yield return (SendState.InfoUpdate());
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(ReceiveWindowObj, true);
            ReceiveButtonBack.color = SELECT_COLOR;
            TransmissionButtonBack.color = Color.white;
            CommonUtilBase.SetActiveRecursively(SendWindowObj, false);
            yield return ReceiveState.InfoUpdate();
        }

        ResetFocud();
    }

    public override void OnChildClick(GameObject component)
    {
        // A click is dropped while the visible view is updating its trade bar or while an earlier
        // click task is still running.
        if(SendState.gameObject.activeSelf && SendState.IsTradeBarUpdating) return;
        if(ReceiveState.gameObject.activeSelf && ReceiveState.IsTradeBarUpdating) return;
        if(m_isPushButton) return;
        StartCoroutine(OnClickTask(component));

    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // This flag stays set until the task finishes, and a branch that leaves early clears it
        // before leaving.
        m_isPushButton = true;
        string componentname = component.name;

        if (componentname == "TransmissionButton")
        {
            if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
            {
                // For a blocked language the panel is hidden while the notice is shown, and the
                // notice's callback shows it again; the mode does not change.
                gameObject.SetActive(false);

                OkWindowExec.Create(res =>
                {
                    gameObject.SetActive(true);
                },
                StringTable.GetStringTable(StringTable.TableData.TABLE_8k),
                StringTable.GetStringTable(StringTable.TableData.TABLE_8m));
            }
            else
            {
                yield return SetTradeMode(TradeMode.Transmission);
            }
        }
        else if (componentname == "ReceiveButton")
        {
            yield return SetTradeMode(TradeMode.Receive);
        }
        else if (componentname == "CourseButton")
        {
            // The shop opens only when the AC shop is not ignored and the send view holds no trade
            // content.
            if (!(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) && !SendState.isTradeContent)
            {
                m_acShop = true;

                Vector3 TempPos = this.transform.position;
                // The panel is moved 5000 units to the side while the shop page is open, then put
                // back at its saved position.
                this.transform.position = new Vector3(TempPos.x + 5000f, TempPos.y, TempPos.z);

                //商品購入画面へ
                yield return CommonUtilBase.StartCoroutine(ACShopWindowManager.OpenCoursePageWithBilling(res =>
                {
                    // m_acShop is cleared by the shop's result callback, not by the restore below.
                    m_acShop = false;
                }));

                this.transform.position = TempPos;
            }
        }
        else if (componentname == "BackButton")
        {
            // Closing is refused while the send view holds trade content; the lock flag is then
            // cleared, so later clicks are still handled.
            if (!SendState.isTradeContent)
            {
                m_close = true;
                Destroy(this.gameObject);
            }
            m_isPushButton = false;
            yield break;
        }

        m_isPushButton = false;
    }

    /// <summary>    
    /// 戻るキー。   
    /// </summary>    
    public override void OnBackKey()
    {
        // Unlike the BackButton branch, the back key destroys the panel without checking the send
        // view's trade content.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        m_isPushButton = false;
        // Clearing the statics here is what makes IsUsingGuildStyleMerchant and both effect values
        // read null once the panel is gone.
        m_guild_style_merchant_use = null;
        m_effect_value1 = null;
        m_effect_value2 = null;

        if (StAvatarPreviewObj != null)
        {
            StAvatarPreviewObj.SetActive(true);
        }
        m_equipElementData = null;

        // Reports the close to the caller of Create, whichever path destroyed the panel.
        result(true);
    }

    IEnumerator EquipDataGet()
    {
        // Both start empty so a response that never arrives leaves zero slots instead of a null
        // array.
        InventoryListResponsePacket.Bag[] bagItems = new InventoryListResponsePacket.Bag[0];
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => { bagItems = obj.inBag; });

        long[] equipArray = new long[0];
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj => { equipArray = obj.inEquipItemList; }, new EquipListRequestPacket());

        // One slot per equip entry; slots whose unique number is zero or less are skipped and keep
        // their default contents.
        m_equipElementData = new EquipElementData[equipArray.Length];

        for (int i = 0; i < m_equipElementData.Length; i++)
        {
            if (equipArray[i] > 0)
            {
                for (int iA = 0; iA < bagItems.Length; iA++)
                {
                    InventoryListResponsePacket.Bag item = bagItems[iA];

                    // Each bag item that fails to match clears the slot, so a slot with no
                    // matching bag item ends cleared; a match overwrites it and stops the search.
                    if (equipArray[i] == item.itemUniqueNo)
                    {
                        m_equipElementData[i].itemInfo = new ItemInfo(item.itemUniqueNo, item.itemNo, item.itemCount);
                        m_equipElementData[i].equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
                        m_equipElementData[i].uniqueID = item.itemUniqueNo;
                        if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                        {
                            // The returned coroutines are not awaited, so the weapon or armor
                            // details fill in after EquipDataGet has finished.
                            SetWeaponUniqueInfo(item.itemUniqueNo, i);
                        }
                        else if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                        {
                            SetClothUniqueInfo(item.itemUniqueNo, i);
                        }

                        break;
                    }
                    else
                    {
                        m_equipElementData[i].itemInfo = null;
                        m_equipElementData[i].equipElement = null;
                        m_equipElementData[i].uniqueID = 0;
                    }
                }
            }
        }
    }

    private Coroutine SetWeaponUniqueInfo(long uid, int index)
    {
        return StartCoroutine(CommonUtil.GetWeaponUniqueInfo(uid, (long _uid, ItemInfoWeaponResponsePacket res) =>
        {
            // The slot index is captured, so the response is written into the itemInfo of the slot
            // that asked for it.
            m_equipElementData[index].itemInfo.weoinResPacket = res;
        }));
    }

    private Coroutine SetClothUniqueInfo(long uid, int index)
    {
        return StartCoroutine(CommonUtil.GetClothUniqueInfo(uid, (long _uid, ItemInfoClothingResponsePacket res) =>
        {
            m_equipElementData[index].itemInfo.clothResPacket = res;
        }));
    }

    private void SetFocus()
    {
        // Builds the focus component once, from the list for the current mode.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    private void ResetFocud()
    {
        // Reuses the component from SetFocus and only replaces its parts, so SetFocus must have
        // run first.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objlist = new List<GameObject>();

        // The four header buttons come first, reached through each label's parent object, followed
        // by the active view's own parts.
        objlist.Add(TransmissionButtonLabel.transform.parent.gameObject);
        objlist.Add(ReceiveButtonLabel.transform.parent.gameObject);
        objlist.Add(CourseButtonLabel.transform.parent.gameObject);
        objlist.Add(CloseButtonLabel.transform.parent.gameObject);

        switch (numMode)
        {
            case TradeMode.Transmission:
                objlist.AddRange(SendState.GetFocusObjList());
                break;

            case TradeMode.Receive:
                objlist.AddRange(ReceiveState.GetFocusObjList());
                break;
            default:
                break;
        }

        return objlist;
    }

    private enum TradeMode
    {
        Transmission,
        Receive,
    }

    private TradeMode numMode;
}
