/*
 * Runs the shop window for buying one item: the player picks a count, sees its total price,
 * optionally previews the item on their avatar, then confirms and the purchase goes to the server.
 * The count can change three ways: taps on the up and down buttons, holding them for auto-repeat,
 * or typing it. All three share m_NowCount and are capped by the item's stack limit (m_MaxCount)
 * and by how many the player can afford (m_MaxBuyCount). SetManeger must run before Start and
 * Boot, which read the manager, and SetMoneyLabel must run before Init, which derives the
 * affordable count from the stored money. The Init coroutine then loads the item, and PushOK runs
 * the confirm, server call and result dialog sequence while m_IsBuyWait blocks further input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child buttons get a UiComponentControl in Start, which routes their clicks and presses back here
/// by GameObject name through OnChildClick and OnChildPress.
/// </summary>
public class ShopBuyCountInputWindow : UiPanelControl
{
    /// <summary>
    /// Item bar showing name, parameters and icon; its frame sprite and rank are also passed to the
    /// confirm dialog.
    /// </summary>
    [SerializeField]
    private DispItemBarBase m_DispBar;

    /// <summary>
    /// Typed-count field: OnSubmit reads its InputCheck text, Reset and Init write its child
    /// "Label", and its BoxCollider is toggled with the other inputs.
    /// </summary>
    [SerializeField]
    private GameObject m_KeyInput;

    [SerializeField]
    private GameObject m_DescriptionLabel;

    [SerializeField]
    private GameObject m_InputLabel;

    [SerializeField]
    private GameObject m_PriceLabel;

    [SerializeField]
    private GameObject m_MoneyLabel;

    [SerializeField]
    private GameObject m_UpButton;

    [SerializeField]
    private GameObject m_DownButton;

    [SerializeField]
    private GameObject m_OkButton;

    [SerializeField]
    private UIScrollBar m_ScrollBar;

    [SerializeField]
    private GameObject m_DragObject;

    [SerializeField]
    private GameObject m_AvatarPreviewBg;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_OkButtonLabel;

    [SerializeField]
    private UILabel m_TotalPriceNameLabel;

    [SerializeField]
    private UILabel m_MoneyNameLabel;

    /// <summary>
    /// Input blocker enabled during a purchase; SetButtonDisableCollision resizes it to cover the
    /// screen.
    /// </summary>
    [SerializeField]
    private BoxCollider m_ButtonDisableCollision;

    [SerializeField]
    private GameObject m_DetailRoot;

    [SerializeField]
    private GameObject m_AvatarPreviewRoot;

    [SerializeField]
    private UILabel m_DetailButtonLabel;

    [SerializeField]
    private UILabel m_PreviewButtonLabel;

    [SerializeField]
    private UILabel m_NoEquipMsgLabel;

    [SerializeField]
    private GameObject m_DetailButton;

    [SerializeField]
    private GameObject m_PreviewButton;

    /// <summary>
    /// Cached from m_InputLabel in Awake and rewritten with m_NowCount every frame.
    /// </summary>
    private UILabel m_ItemCountLabel;

    private ShopWindowManager m_Mane;

    /// <summary>
    /// Null means no item is loaded; Update then hides the OK button, and OK clicks are ignored.
    /// </summary>
    private ItemElement m_ItemInfo;

    private int m_MyMoney;

    private int m_NowCount;

    /// <summary>
    /// Stack cap from the item's maxStack, set in Init; 99 until then.
    /// </summary>
    private int m_MaxCount;

    private int m_NowPrice;

    private int m_Price;

    /// <summary>
    /// Number of units the stored money can pay for; 0 until Init computes it.
    /// </summary>
    private int m_MaxBuyCount;

    private ShopItemBar.SHOP_ITEM m_Item;

    private string m_ItemEffectText;

    /// <summary>
    /// Time since the last auto-repeat step; it resets to 0 on each step.
    /// </summary>
    private float m_PushDeltaTime;

    /// <summary>
    /// Time since the hold began, compared with m_ChangeSpeedUpTime to switch to the fast interval.
    /// </summary>
    private float m_PushStartDeltaTime;

    private float m_CountIntervalTime;

    private float m_ChangeSpeedUpTime;

    /// <summary>
    /// Description label's starting y, captured in Awake so Init can put the label back at its top
    /// position for each new item.
    /// </summary>
    private float m_TargetStartPosY;

    /// <summary>
    /// True while the up or down button is held; drives CalcPushTime.
    /// </summary>
    private bool m_isPush;

    private BUTTON_KIND m_ButtonKind;

    private float m_ScrollRaito;

    private string m_Description;

    /// <summary>
    /// True while a confirm, result or alert dialog is pending; up, down and OK clicks are ignored
    /// meanwhile.
    /// </summary>
    private bool m_IsBuyWait;

    [SerializeField]
    private GameObject m_AvatarPreviewObject;

    [SerializeField]
    private AvatarPreview m_AvatarPreview;

    [SerializeField]
    private Camera m_PrevCamera;

    private bool m_IsShowAvatarPreview;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Set by Init. True means the item gets the avatar preview buttons, and the count stays fixed
    /// at 1 (see Init). It also picks which colliders ButtonOff and ButtonOn toggle. It starts
    /// true, so up and down stay hidden before any Init.
    /// </summary>
    private bool isEquipment = true;

    private const int WEAK_TYPE = 1;

    /// <summary>
    /// Seconds between auto-repeat steps. CalcPushTime switches to the fast value once the hold
    /// passes m_ChangeSpeedUpTime (5 s).
    /// </summary>
    public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

    public const float COUNT_INTERVAL_TIME_FAST = 0.05f;

    private enum BUTTON_KIND
    {
        UP,
        DOWN
    }

    public bool IsBuyWait()
    {
        return m_IsBuyWait;
    }

    /// <summary>
    /// Shows the window with the detail view and no input blocker. In the item shop the detail and
    /// preview buttons are hidden. Needs m_Mane set.
    /// </summary>
    public void Boot()
    {
        CommonUtilBase.SetActiveRecursively(base.gameObject, true);
        ShowAvatarPreview(_show: false);
        if (m_Mane.IsUseItemShop)
        {
            CommonUtilBase.SetActiveRecursively(m_DetailButton, false);
            CommonUtilBase.SetActiveRecursively(m_PreviewButton, false);
        }
        m_NoEquipMsgLabel.enabled = false;
        SetButtonDisableCollision(_enable: false);
    }

    /// <summary>
    /// Hides the window and stops any hold. Both count colliders are re-enabled because
    /// OnChildPress may have disabled one mid-hold.
    /// </summary>
    public void End()
    {
        ShowAvatarPreview(_show: false);
        CommonUtilBase.SetActiveRecursively(base.gameObject, false);
        m_isPush = false;
        m_DownButton.GetComponent<BoxCollider>().enabled = true;
        m_UpButton.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Clears the item. m_Price 0 makes UpdatePriceLabel show a zero total, while the typed field
    /// shows "0" even though m_NowCount is 1.
    /// </summary>
    public void Reset()
    {
        m_ItemInfo = null;
        m_NowCount = 1;
        m_Description = string.Empty;
        m_DispBar.NameLabel.text = string.Empty;
        m_Price = 0;
        m_DispBar.ParamLabel.text = string.Empty;
        m_TitleLabel.text = string.Empty;
        m_DispBar.ItemNone();
        m_DescriptionLabel.GetComponent<UILabel>().text = string.Empty;
        UpdatePriceLabel();
        m_KeyInput.transform.Find("Label").GetComponent<UILabel>().text = "0";
    }

    protected override void Awake()
    {
        base.Awake();
        m_TargetStartPosY = m_DescriptionLabel.transform.localPosition.y;
        m_NowCount = 1;
        m_MaxCount = 99;
        m_isPush = false;
        m_ButtonKind = BUTTON_KIND.UP;
        m_PushDeltaTime = 0f;
        m_PushStartDeltaTime = 0f;
        m_ChangeSpeedUpTime = 5f;
        m_CountIntervalTime = 0.25f;
        m_MaxBuyCount = 0;
        m_ItemCountLabel = m_InputLabel.GetComponent<UILabel>();
        // Builds the focus component here; its cancel handler reads m_Mane only when the key is
        // pressed, so the manager may be set later.
        SetFocus();
    }

    /// <summary>
    /// Stops the preview before destroying its object, whether it was assigned in the inspector or
    /// loaded in Start.
    /// </summary>
    private void OnDestroy()
    {
        if (m_AvatarPreviewObject != null)
        {
            m_AvatarPreview.PreviewEnd();
            m_AvatarPreview = null;
            UnityEngine.Object.Destroy(m_AvatarPreviewObject);
        }
    }

    /// <summary>
    /// Reads texts from m_Mane.m_TextDict, so SetManeger must have run before the first frame.
    /// </summary>
    private void Start()
    {
        m_OkButtonLabel.text = m_Mane.m_TextDict[13];
        m_TotalPriceNameLabel.text = m_Mane.m_TextDict[31];
        m_MoneyNameLabel.text = m_Mane.m_TextDict[16];
        m_DragObject.AddComponent<UiComponentControl>().panelControll = this;
        m_UpButton.AddComponent<UiComponentControl>().panelControll = this;
        m_DownButton.AddComponent<UiComponentControl>().panelControll = this;
        m_OkButton.AddComponent<UiComponentControl>().panelControll = this;
        m_AvatarPreviewBg.AddComponent<UiComponentControl>().panelControll = this;
        m_ScrollBar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // Loads and instantiates the AvatarPreview prefab from Resources only when none was
        // assigned.
        if (m_AvatarPreviewObject == null)
        {
            UnityEngine.Object @object = UnityEngine.Resources.Load("Character/AvatarPreview");
            m_AvatarPreviewObject = (GameObject)UnityEngine.Object.Instantiate(@object);
            m_AvatarPreview = m_AvatarPreviewObject.GetComponent<AvatarPreview>();
        }
        ShowAvatarPreview(_show: false);
        m_PreviewButtonLabel.text = m_Mane.m_TextDict[71];
        m_DetailButtonLabel.text = m_Mane.m_TextDict[70];
        m_NoEquipMsgLabel.text = m_Mane.m_TextDict[80];
    }

    private void Update()
    {
        // The OK button is shown only while an item is loaded; this is re-checked every frame.
        CommonUtilBase.SetActiveRecursively(m_OkButton, m_ItemInfo != null);
        CalcPushTime();
        m_ItemCountLabel.text = m_NowCount.ToString();
        UpdatePriceLabel();
    }

    private void SetVisibleCountChengeButton()
    {
        // With a stack cap of 1 there is nothing to change, so both buttons are hidden. Otherwise
        // up depends on isCanCountUp and down on the count being above 1.
        if (m_MaxCount == 1)
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_UpButton, isCanCountUp());
        CommonUtilBase.SetActiveRecursively(m_DownButton, m_NowCount > 1);
    }

    /// <summary>
    /// Both caps must allow one more. Example: stack cap 99, affordable 3, count 3: 3 &lt; 99 holds
    /// but 3 &lt; 4 makes isOverPriceToMyMoney true, so the result is false.
    /// </summary>
    private bool isCanCountUp()
    {
        return m_NowCount < m_MaxCount && !isOverPriceToMyMoney(m_NowCount + 1);
    }

    /// <summary>
    /// Compares against the precomputed affordable count, not against money directly.
    /// </summary>
    private bool isOverPriceToMyMoney(int count)
    {
        return m_MaxBuyCount < count;
    }

    /// <summary>
    /// Runs once per frame from Update. At most one step happens per frame, and resetting
    /// m_PushDeltaTime to 0 drops the leftover time. So at 30 fps (about 0.033 s per frame) the
    /// 0.05 s fast interval actually steps every second frame, about 0.067 s.
    /// </summary>
    private void CalcPushTime()
    {
        if (!m_isPush)
        {
            return;
        }
        m_PushDeltaTime += Time.deltaTime;
        m_PushStartDeltaTime += Time.deltaTime;
        if (m_CountIntervalTime < m_PushDeltaTime)
        {
            ItemCountChange();
            m_PushDeltaTime = 0f;
        }
        // After 5 s of continuous holding the interval drops to 0.05 s; PushUp, PushDown and
        // OnChildPress restore 0.25 s.
        if (m_ChangeSpeedUpTime < m_PushStartDeltaTime)
        {
            m_CountIntervalTime = 0.05f;
        }
    }

    private void ItemCountChange()
    {
        if (m_ButtonKind == BUTTON_KIND.UP)
        {
            if (isCanCountUp())
            {
                m_NowCount++;
            }
            else
            {
                m_DownButton.GetComponent<BoxCollider>().enabled = true;
            }
        }
        else if (m_NowCount > 1)
        {
            m_NowCount--;
        }
        else
        {
            m_UpButton.GetComponent<BoxCollider>().enabled = true;
        }
        UpdatePriceLabel();
        SetVisibleCountChengeButton();
    }

    /// <summary>
    /// Swaps between the detail panel and the preview panel and records the mode in
    /// m_IsShowAvatarPreview, which Init uses to keep preview mode across items.
    /// </summary>
    private void ShowAvatarPreview(bool _show)
    {
        CommonUtilBase.SetActiveRecursively(m_DetailRoot, !_show);
        CommonUtilBase.SetActiveRecursively(m_AvatarPreviewRoot, _show);
        // For previewable items the count buttons are hidden in both modes, since their count
        // stays 1.
        if (isEquipment)
        {
            m_UpButton.SetActive(false);
            m_DownButton.SetActive(false);
        }
        if (_show)
        {
            if (m_ItemInfo != null && m_AvatarPreview != null)
            {
                // Ends any running preview before starting one for the current item, then places
                // the preview camera from the window position plus the background's offset and
                // scale.
                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview.PreviewStart(m_ItemInfo);
                CommonUtil.SetPreviewCameraSetting(m_PrevCamera, base.transform.localPosition + m_AvatarPreviewBg.transform.localPosition, m_AvatarPreviewBg.transform.localScale);
            }
        }
        else if (m_AvatarPreview != null)
        {
            m_AvatarPreview.PreviewEnd();
        }
        m_IsShowAvatarPreview = _show;
    }

    private void UpdatePriceLabel()
    {
        // Total is count times unit price, for example 3 × 300 = 900. The text suffix depends on
        // whether the current server group is a WvW server.
        m_NowPrice = m_NowCount * m_Price;
        string empty = string.Empty;
        empty = ((!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)) ? StringTable.SystemUI2 : StringTable.SystemUI1);
        m_PriceLabel.GetComponent<UILabel>().text = CommonUtil.GetTextOfMoneyAmount(m_NowPrice, true) + empty;
    }

    /// <summary>
    /// The stored money is what Init divides by the unit price, so this must run before Init for
    /// the affordable cap to match.
    /// </summary>
    public void SetMoneyLabel(int _money)
    {
        string empty = string.Empty;
        empty = ((!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)) ? StringTable.SystemUI2 : StringTable.SystemUI1);
        m_MoneyLabel.GetComponent<UILabel>().text = CommonUtil.GetTextOfMoneyAmount(_money, true) + empty;
        m_MyMoney = _money;
    }

    private void SetButtonDisableCollision(bool _enable)
    {
        m_ButtonDisableCollision.enabled = _enable;
        if (_enable)
        {
            // Sized to 1.5 times the UI root in both axes so it spans the whole screen area, and
            // offset to z -8 from the window.
            m_ButtonDisableCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
            m_ButtonDisableCollision.center = new Vector3(0f, 0f, -8f);
        }
    }

    /// <summary>
    /// Up, down and OK are ignored while m_IsBuyWait is set. OK also needs the main buy menu not to
    /// be ending and an item loaded. The preview toggles work at any time.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string buttonName = component.name;
        if (buttonName == null)
        {
            return;
        }
        if (buttonName == "Up_Btn")
        {
            if (!m_IsBuyWait)
            {
                PushUp();
            }
        }
        else if (buttonName == "Down_Btn")
        {
            if (!m_IsBuyWait)
            {
                PushDown();
            }
        }
        else if (buttonName == "Ok_Btn")
        {
            if (!m_IsBuyWait && !m_Mane.MainBuyMenu.IsEnd && m_ItemInfo != null)
            {
                StartCoroutine(PushOK());
            }
        }
        else if (buttonName == "ModelView_Btn")
        {
            ShowAvatarPreview(_show: true);
        }
        else if (buttonName == "ItemDetail_Btn")
        {
            ShowAvatarPreview(_show: false);
        }
    }

    /// <summary>
    /// Shows a modal alert, then blocks shop buttons and hides the model until the player closes
    /// it.
    /// </summary>
    private IEnumerator MaxStackAlart()
    {
        m_IsBuyWait = true;
        m_Mane.AllButtonOnOff(false);
        m_AvatarPreview.ModelDisp = false;
        GameObject createObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
        OKWindow okWindow = createObj.AddComponent<OKWindow>();
        okWindow.SetButtonText(m_Mane.m_TextDict[15]);
        okWindow.SetModal();
        okWindow.SetText(m_Mane.m_TextDict[36], m_Mane.m_TextDict[37]);
        // The OK window deactivates itself when closed; this polls each frame until then, then
        // destroys it and restores input.
        while (createObj.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.DestroyImmediate(createObj);
        m_Mane.AllButtonOnOff(true);
        m_IsBuyWait = false;
        m_AvatarPreview.ModelDisp = true;
    }

    /// <summary>
    /// Two phases. First a confirm dialog, whose callback sets isAllow. Only on acceptance comes
    /// the server purchase, and after it a result dialog, then the return to the main menu.
    /// </summary>
    private IEnumerator PushOK()
    {
        bool isAllow = false;
        ServerApiResult result = default(ServerApiResult);
        m_IsBuyWait = true;
        string dialogKeyWord = ((!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)) ? StringTable.SystemUI2 : StringTable.SystemUI1);
        StStallBuyConfirmWindow windowCom = StStallBuyConfirmWindow.Create();
        // The price argument is the product converted to text followed by the suffix, for example
        // 300 × 3 gives "900" plus the suffix.
        windowCom.Init(delegate (bool arg1)
        {
            isAllow = arg1;
        }, m_ItemInfo, m_ItemInfo.jpName, m_ItemInfo.buyPrice * m_NowCount + dialogKeyWord, m_ItemEffectText, m_NowCount.ToString(), m_ItemInfo.iconPath, m_DispBar.IconWaku.spriteName, m_DispBar.CommonParts.ItemRank, m_ItemInfo.slot_cap);
        // A destroyed Unity object compares as false, so this waits until the confirm window is
        // gone.
        while (windowCom)
        {
            yield return null;
        }
        // A declined or closed confirm restores input and the model without contacting the server.
        if (!isAllow)
        {
            m_IsBuyWait = false;
            ButtonOn();
            SetButtonDisableCollision(_enable: false);
            m_AvatarPreview.ModelDisp = true;
            yield break;
        }
        // Stops any hold and locks input with the blocker before the request, so the count cannot
        // change while it is in flight.
        m_isPush = false;
        ButtonOff();
        SetButtonDisableCollision(_enable: true);
        m_AvatarPreview.ModelDisp = false;
        CommonUtilBase.CreateConnectDialog();
        // Waits for the server buy request with the item number and current count; the callback
        // stores the result code.
        yield return CommonApi.BuyItemStart(delegate (ServerApiResult obj)
        {
            result = obj;
        }, m_Item.m_ItemNo, m_NowCount);
        CommonUtilBase.DeleteConnectDialog();
        GameObject okObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
        OKWindow anim = okObj.AddComponent<OKWindow>();
        anim.SetButtonText(m_Mane.m_TextDict[15]);
        // Each listed result code sets a matching message; any other code leaves the dialog with
        // only its button text.
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    UISoundManager.PlaySound(UISoundManager.SoundType.Buy);
                    // The NGUI color tags show the count in white before the purchase message.
                    string itemCountText = m_ItemInfo.jpName + "[ffffff] " + m_NowCount + "[-]";
                    string value = string.Format("{0}{1}", itemCountText, m_Mane.m_TextDict[38]);
                    anim.SetText(m_Mane.m_TextDict[36], value);
                    // Tells quest progress which item and how many were bought.
                    SceneManager.questProgressManager.SetTargetItemInfo(m_ItemInfo.itemNo, m_NowCount);
                    // Kind 1 items reset their slot icon. Kinds 2 and 3 and subkind 42 wait for a
                    // shortcut update before the dialog wait begins.
                    if (m_ItemInfo.itemKind == 1)
                    {
                        m_DispBar.CommonParts.SetSlotIcon(m_ItemInfo.slot_cap, 0);
                    }
                    else if (m_ItemInfo.itemKind == 2 || m_ItemInfo.itemKind == 3 || m_ItemInfo.itemsubKind == 42)
                    {
                        yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.itemNo);
                    }
                    break;
                }
            case ServerApiResult.GAMEAPIRESULT_TOO_LOW_LV:
            case ServerApiResult.GAMEAPIRESULT_INVAILD_STATE:
                anim.SetText(m_Mane.m_TextDict[36], m_Mane.m_TextDict[39]);
                break;
            case ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY:
                anim.SetText(m_Mane.m_TextDict[36], m_Mane.m_TextDict[41]);
                break;
            case ServerApiResult.GAMEAPIRESULT_FAIL:
                anim.SetText(m_Mane.m_TextDict[36], StringTable.SystemUI1);
                break;
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY:
                anim.SetText(m_Mane.m_TextDict[36], m_Mane.m_TextDict[42]);
                break;
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
                anim.SetText(m_Mane.m_TextDict[36], m_Mane.m_TextDict[40]);
                break;
        }
        while (okObj.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.DestroyImmediate(okObj);
        // Cleanup after the result dialog closes mirrors the cancel path, then switches the shop
        // back to its main view.
        SetButtonDisableCollision(_enable: false);
        ButtonOn();
        m_Mane.ChangeToMain(true, true);
        m_AvatarPreview.ModelDisp = true;
        m_IsBuyWait = false;
    }

    /// <summary>
    /// A tap adds one without its own limit check. SetVisibleCountChengeButton hides the up button
    /// once isCanCountUp fails, which stops further taps. Timers reset so the hold's first repeat
    /// waits the full 0.25 s.
    /// </summary>
    private void PushUp()
    {
        m_PushDeltaTime = 0f;
        m_PushStartDeltaTime = 0f;
        m_CountIntervalTime = 0.25f;
        m_NowCount++;
        UpdatePriceLabel();
        m_ButtonKind = BUTTON_KIND.UP;
        SetVisibleCountChengeButton();
    }

    private void PushDown()
    {
        m_PushDeltaTime = 0f;
        m_PushStartDeltaTime = 0f;
        m_CountIntervalTime = 0.25f;
        m_ButtonKind = BUTTON_KIND.DOWN;
        // Keeps the count at least 1: at 1 the test is 0 < 0, so nothing changes.
        if (0 < m_NowCount - 1)
        {
            m_NowCount--;
        }
        UpdatePriceLabel();
        SetVisibleCountChengeButton();
    }

    /// <summary>
    /// Press starts and release stops auto-repeat. While one button is held the other's collider is
    /// disabled so both cannot be held together; release re-enables it.
    /// </summary>
    public override void OnChildPress(GameObject component, bool isPressed)
    {
        string buttonName = component.name;
        if (buttonName != null)
        {
            if (!(buttonName == "Up_Btn"))
            {
                if (buttonName == "Down_Btn")
                {
                    m_PushDeltaTime = 0f;
                    m_PushStartDeltaTime = 0f;
                    m_CountIntervalTime = 0.25f;
                    m_ButtonKind = BUTTON_KIND.DOWN;
                    m_isPush = isPressed;
                    m_UpButton.GetComponent<BoxCollider>().enabled = !isPressed;
                }
            }
            else
            {
                m_PushDeltaTime = 0f;
                m_PushStartDeltaTime = 0f;
                m_CountIntervalTime = 0.25f;
                m_isPush = isPressed;
                m_ButtonKind = BUTTON_KIND.UP;
                m_DownButton.GetComponent<BoxCollider>().enabled = !isPressed;
            }
        }
    }

    /// <summary>
    /// Must be called before Start and Boot, which read the manager.
    /// </summary>
    public void SetManeger(ShopWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    /// <summary>
    /// Loads the item for purchase as a coroutine and calls dst once the description has loaded.
    /// Button visibility is set last, after m_MaxCount and m_MaxBuyCount are known.
    /// </summary>
    public IEnumerator Init(ShopItemBar.SHOP_ITEM in_item, string effect_text, Action dst)
    {
        m_DescriptionLabel.transform.localPosition = new Vector3(m_DescriptionLabel.transform.localPosition.x, m_TargetStartPosY, m_DescriptionLabel.transform.localPosition.z);
        m_Item = in_item;
        m_NowCount = 1;
        m_KeyInput.transform.Find("Label").GetComponent<UILabel>().text = "1";
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.m_ItemNo);
        m_isPush = false;
        m_TitleLabel.text = m_ItemInfo.jpName;
        m_DispBar.NameLabel.text = m_ItemInfo.jpName;
        m_Price = m_ItemInfo.buyPrice;
        m_MaxCount = m_ItemInfo.maxStack;
        m_ItemEffectText = effect_text;
        // Integer division runs before the cast, so Math.Ceiling never rounds up; this is the
        // floor of money over unit price. Example: 1000 money at 300 each gives 3. A zero price
        // leaves the cap at 0, which OnSubmit then clamps any typed count down to before raising
        // it to 1.
        m_MaxBuyCount = ((m_Price != 0) ? Convert.ToInt32(Math.Ceiling((double)(m_MyMoney / m_Price))) : 0);
        // isEquipment stays true only for kind 1 items whose gender minus 1 equals the player's
        // sex_no, or for items outside kinds 3 to 5 and subkinds 42 and 4 with a nonzero gender.
        // Example: kind 1 with gender 2 and sex_no 1 gives 2 - 1 = 1, a match, so it stays true.
        isEquipment = true;
        if (m_ItemInfo.itemKind == 1)
        {
            int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
            if (m_ItemInfo.gender - 1 != sex_no)
            {
                isEquipment = false;
            }
        }
        else if (m_ItemInfo.itemKind == 3)
        {
            isEquipment = false;
        }
        else if (m_ItemInfo.itemKind == 4)
        {
            isEquipment = false;
        }
        else if (m_ItemInfo.itemKind == 5)
        {
            isEquipment = false;
        }
        else if (m_ItemInfo.itemsubKind == 42)
        {
            isEquipment = false;
        }
        else if (m_ItemInfo.itemsubKind == 4)
        {
            isEquipment = false;
        }
        else if (m_ItemInfo.gender == 0)
        {
            isEquipment = false;
        }
        // Preview buttons appear only for previewable items. The preview opens only if it was
        // already open, so the chosen mode persists when moving between items.
        bool isPreview = false;
        if (isEquipment)
        {
            isPreview = true;
        }
        m_DetailButton.SetActive(isPreview);
        m_PreviewButton.SetActive(isPreview);
        if (!m_IsShowAvatarPreview)
        {
            isPreview = false;
        }
        ShowAvatarPreview(isPreview);
        // Typing is disabled for previewable items. Together with the hidden count buttons this
        // fixes their count at 1.
        BoxCollider keyCollider = m_KeyInput.GetComponent<BoxCollider>();
        if (keyCollider != null)
        {
            keyCollider.enabled = !isEquipment;
        }
        m_UpButton.GetComponent<BoxCollider>().enabled = true;
        m_DownButton.GetComponent<BoxCollider>().enabled = true;
        UpdatePriceLabel();
        yield return DescriptionSet();
        if (dst != null)
        {
            dst();
        }
        SetVisibleCountChengeButton();
    }

    /// <summary>
    /// Clears the old text and scrolls to the top, then asks ItemDescription for a description of a
    /// bag entry built from the item number. The callback fills the item bar, and the label is
    /// written after the wait because m_Description is only set inside the callback.
    /// </summary>
    private IEnumerator DescriptionSet()
    {
        m_Description = string.Empty;
        m_DescriptionLabel.GetComponent<UILabel>().text = string.Empty;
        m_DispBar.ParamLabel.text = string.Empty;
        m_ScrollBar.scrollValue = 0f;
        InventoryListResponsePacket.Bag _buyItem = default(InventoryListResponsePacket.Bag);
        _buyItem.itemNo = m_ItemInfo.itemNo;
        _buyItem.uneven_reduce = 1;
        yield return ItemDescription.SetDescription(_buyItem, 0, delegate (ItemDescription.ItemDescInfo dec)
        {
            m_Description = dec.desc;
            // Accessories show no parameter text.
            m_DispBar.ParamLabel.text = (m_ItemInfo.isAccessory ? string.Empty : dec.param);
            m_NoEquipMsgLabel.enabled = !dec.isEquip;
            m_DispBar.SetItemIcon(m_ItemInfo);
            // Slot capacity is shown only for weapons and for armor that is not a jewel; otherwise
            // 0 is passed.
            bool useSlot = m_ItemInfo.isWeapon || (m_ItemInfo.isArmor && !m_ItemInfo.isJewel);
            m_DispBar.CommonParts.SetInfoEx(_buyItem, useSlot ? m_ItemInfo.slot_cap : 0, 0, null);
            m_DispBar.ElementIconPath = dec.attIconName;
            m_DispBar.enabled = !string.IsNullOrEmpty(dec.attIconName);
        }, false, false, true);
        m_DescriptionLabel.GetComponent<UILabel>().text = m_Description;
    }

    /// <summary>
    /// Turns the typed text into a count, clamped first to the stack cap and then to the affordable
    /// count. Example: stack cap 99, affordable 3, "50" becomes 3; "0" becomes 1.
    /// </summary>
    private void OnSubmit()
    {
        char[] array = m_KeyInput.GetComponent<InputCheck>().text.ToCharArray();
        m_isPush = false;
        m_DownButton.GetComponent<BoxCollider>().enabled = true;
        m_UpButton.GetComponent<BoxCollider>().enabled = true;
        if (array.Length != 0)
        {
            for (int i = 0; i < array.Length; i++)
            {
                // Any non-digit makes the whole entry "0", which keeps int.Parse from throwing on
                // letters or a sign. A string of digits too long for int is read as int.MaxValue
                // and then clamped below.
                if (array[i] < '0' || '9' < array[i])
                {
                    m_KeyInput.GetComponent<InputCheck>().text = "0";
                    break;
                }
            }
            int inputCount;
            if (!int.TryParse(m_KeyInput.GetComponent<InputCheck>().text, out inputCount))
            {
                inputCount = int.MaxValue;
            }
            m_KeyInput.GetComponent<InputCheck>().text = inputCount.ToString();
            if (m_MaxCount < inputCount)
            {
                m_KeyInput.GetComponent<InputCheck>().text = m_MaxCount.ToString();
                inputCount = m_MaxCount;
            }
            if (m_MaxBuyCount < inputCount)
            {
                m_KeyInput.GetComponent<InputCheck>().text = m_MaxBuyCount.ToString();
                inputCount = m_MaxBuyCount;
            }
            if (inputCount == 0)
            {
                m_KeyInput.GetComponent<InputCheck>().text = "1";
            }
            m_NowCount = int.Parse(m_KeyInput.GetComponent<InputCheck>().text);
            SetVisibleCountChengeButton();
            UpdatePriceLabel();
        }
        // The field is always rewritten with the resulting count, so an empty entry restores the
        // previous count.
        m_KeyInput.GetComponent<InputCheck>().text = m_NowCount.ToString();
    }

    public GameObject GetObject2()
    {
        return base.gameObject;
    }

    /// <summary>
    /// For previewable items only OK is locked, since their count controls are already hidden or
    /// off. Otherwise the typed field and both count buttons are locked. The drag area is locked in
    /// both cases.
    /// </summary>
    private void ButtonOff()
    {
        if (isEquipment)
        {
            m_OkButton.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            m_KeyInput.GetComponent<BoxCollider>().enabled = false;
            m_UpButton.GetComponent<BoxCollider>().enabled = false;
            m_DownButton.GetComponent<BoxCollider>().enabled = false;
        }
        m_DragObject.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Mirror of ButtonOff; it re-enables the same colliders.
    /// </summary>
    private void ButtonOn()
    {
        if (isEquipment)
        {
            m_OkButton.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            m_KeyInput.GetComponent<BoxCollider>().enabled = true;
            m_UpButton.GetComponent<BoxCollider>().enabled = true;
            m_DownButton.GetComponent<BoxCollider>().enabled = true;
        }
        m_DragObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Keeps the preview viewport horizontally centered on the window in normalized screen units.
    /// Example: UI width 1280, background scale 400, window x 0 gives width 0.3125 and x 0.5 -
    /// 0.15625 = 0.34375. The viewport's y and height are unchanged.
    /// </summary>
    public void SetPos(Vector3 in_Pos)
    {
        base.transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
        if (m_AvatarPreviewObject != null && m_AvatarPreview != null)
        {
            Rect previewViewPort = m_AvatarPreview.PreviewViewPort;
            float x = m_AvatarPreviewBg.transform.localScale.x / GameSystemBase.UIRootWidth;
            previewViewPort.x = base.transform.localPosition.x / GameSystemBase.UIRootWidth + 0.5f - x * 0.5f;
            previewViewPort.width = x;
            m_AvatarPreview.PreviewViewPort = previewViewPort;
        }
    }

    private void SetFocus()
    {
        // The cancel key hands focus back to the main buy menu.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
        m_FocusCom.onCancelKeyAction = delegate
        {
            m_Mane.MainBuyMenu.FocusReq();
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_KeyInput.gameObject);
        list.Add(m_UpButton);
        list.Add(m_PreviewButton);
        list.Add(m_DragObject.gameObject);
        list.Add(m_OkButton);
        list.Add(m_DownButton);
        list.Add(m_DetailButton);
        return list;
    }

    /// <summary>
    /// Requests focus and rebuilds the part list, so parts that changed since Awake are included.
    /// </summary>
    public void FocusReq()
    {
        UIFocusManager.RequestFocus(m_FocusCom);
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
}
