/*
 * Shows one inventory item's details and lets the player choose how many to supply to the guild in
 * exchange for guild points. Create builds the panel and binds it to the owning GuildPointGetBag;
 * SetInfo then fills in the description, starts the count at the full stack and shows the point
 * total. The count is changed by up/down taps, by holding a button (Update, then CountPress, then
 * NumberChange, speeding up after a while) or by typing a value that CountCheck clamps. The OK
 * button runs SupplyTask, which asks for confirmation, sends the payment, reads the new guild
 * total, shows it and re-initialises the bag list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static ItemDescription;

public class GuildPointGetDetail : UiPanelControl
{
    /// <summary>
    /// SetInfo restores this position and clip range for every item, so a scroll offset left by the
    /// previous description does not carry over.
    /// </summary>
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 25f, 0);
    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 250f);
    /// <summary>
    /// Hold-repeat timing: one step every 0.25 s, and every 0.05 s once the button has been held
    /// 1.5 s. Held for 2 s: steps at 0.25, 0.5 … 1.5 (six), then about ten more in the last 0.5 s,
    /// so about 16, rounded to frame timing.
    /// </summary>
    readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
    readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_SupplyButtonLabel;
    [SerializeField] private UILabel m_CountTextLabel;
    [SerializeField] private UILabel m_GetPointTextLabel;
    [SerializeField] private UILabel m_GuildPointLabel;
    [SerializeField] private UILabel m_ItemNameLabel;
    [SerializeField] private UISprite m_ItemTexture;
    [SerializeField] private UISprite m_FrameTexture;
    [SerializeField] private UILabel m_ItemDetailLabel;
    [SerializeField] private UILabel m_ItemEffectLabel;
    [SerializeField] private UISprite m_ElementIcon;
    [SerializeField] private UIGrid m_RankRoot;
    [SerializeField] private UILabel m_SlashLabel;
    [SerializeField] private InputCheck m_CountInput;
    [SerializeField] private GameObject m_UpButton;
    [SerializeField] private GameObject m_DownButton;

    /// <summary>
    /// Time since the last repeated step; reset to 0 at each step.
    /// </summary>
    private float m_CountTime = 0;
    /// <summary>
    /// Time since the current press began; drives the switch to the fast interval.
    /// </summary>
    private float m_SpeadUpTime = 0;
    /// <summary>
    /// Current repeat interval; set back to the normal value on every press, release or tap.
    /// </summary>
    private float m_IntervalTime = 0;
    /// <summary>
    /// True while an up or down button is held; Update polls it each frame.
    /// </summary>
    private bool m_PressFlag = false;
    /// <summary>
    /// Direction of the held or tapped button: true counts up, false counts down.
    /// </summary>
    private bool m_UpDownFlag = false;

    /// <summary>
    /// Quantity to supply. NumberChange and CountCheck keep it between 1 and m_Bag.itemCount.
    /// </summary>
    private int m_SupplyItemNum;
    /// <summary>
    /// Guild points given per item, taken from the item's data element.
    /// </summary>
    private int m_PaymentValue = 0;

    [SerializeField]
    private UIPanel m_ParentPanel;

    /// <summary>
    /// Its collider is enabled only when the description text is taller than this window.
    /// </summary>
    [SerializeField]
    private GameObject m_BarWindow;

    private InventoryListResponsePacket.Bag m_Bag;
    private ItemElement m_Element;
    private GuildPointGetBag m_PointGetBag;

    protected ItemBarCommonParts CommonParts;
    private UIFocusableComponent m_FocusCom;

    public UIFocusableComponent FocusCom { get { return m_FocusCom; } }

    /// <summary>
    /// Instantiates the panel under the UI root and stores the bag list. SetInfo and SupplyTask
    /// both read m_PointGetBag, so this must run first.
    /// </summary>
    public static GuildPointGetDetail Create(GuildPointGetBag in_point_bag)
    {
        GuildPointGetDetail detail = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildPointGetDetail").GetComponent<GuildPointGetDetail>();
        detail.m_PointGetBag = in_point_bag;
        return detail;
    }

    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_TITLE);
        m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_COUNT_TEXT);
        m_GetPointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_POINT_TEXT);
        m_SupplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_SUPPLYBUTTON);

        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        // Registers the focusable controls. Cancel hands focus back to the bag list's own focus
        // component.
        SetFocus();
    }

    /// <summary>
    /// Fills the panel for one bag entry. The description is built by a coroutine, while the count
    /// and points are set at once. The connect dialog opened here is closed only inside that
    /// coroutine's callback.
    /// </summary>
    public void SetInfo( InventoryListResponsePacket.Bag in_Bag)
    {
        // Filled by the callbacks given to SetWeaponDesc or SetArmorDesc. SetDescription receives
        // whatever value it holds at the moment of that call, and it stays null for item kinds
        // other than 2 and 3.
        EQItemDesc? eq_desc = null;

        CommonUtilBase.CreateConnectDialog();
        m_Bag = in_Bag;

        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

        // Kind 2 takes the weapon path and kind 3 the clothing path. Each compares the item with
        // the matching equipped entry.
        if (m_Element.itemKind == 2)
        {
            ItemInfoWeaponResponsePacket wepPacket = m_PointGetBag.GetWeaponUniqueInfo(m_Bag.itemUniqueNo).wepPacket;
            ItemInfoWeaponResponsePacket equipPacket = null;
            ItemElement equipElement = null;

            // When no weapon is equipped, equipElement and equipPacket stay null and are passed on
            // as null.
            InventoryListResponsePacket.Bag? equipBag = m_PointGetBag.GetEquipWeaponInfo();
            if (equipBag.HasValue)
            {
                equipPacket = m_PointGetBag.GetWeaponUniqueInfo(equipBag.Value.itemUniqueNo).wepPacket;
                equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipBag.Value.itemNo);
            }

            ItemBagUIManager.SetWeaponDesc(desc => eq_desc = desc, wepPacket, m_Element, m_Bag.uneven_reduce, equipElement, equipPacket, in_Bag.arousal_count.GetValueOrDefault());
        }
        else if (m_Element.itemKind == 3)
        {
            ItemInfoClothingResponsePacket clothPacket = m_PointGetBag.GetClothUniqueInfo(m_Bag.itemUniqueNo).clothPacket;
            ItemInfoClothingResponsePacket equipPacket = null;
            ItemElement equipElement = null;

            // EquipPartsCheck turns the kind and sub-kind into the equipment slot, so the item is
            // compared only with armor in the same slot.
            InventoryListResponsePacket.Bag? equipBag = m_PointGetBag.GetEquipArmorInfo(ItemBagUIManager.EquipPartsCheck(m_Element.itemKind, m_Element.itemsubKind));
            if (equipBag.HasValue)
            {
                equipPacket = m_PointGetBag.GetClothUniqueInfo(equipBag.Value.itemUniqueNo).clothPacket;
                equipElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipBag.Value.itemNo);
            }

            ItemBagUIManager.SetArmorDesc(desc => eq_desc = desc, clothPacket, m_Element, m_Bag.uneven_reduce, equipElement, equipPacket, in_Bag.arousal_count.GetValueOrDefault());
        }

        StartCoroutine(ItemBagUIManager.SetDescription(m_Bag, dec =>
        {
            m_ItemDetailLabel.text = dec.desc;
            m_ItemNameLabel.text = dec.name;
            AtlasResources.inst.SetItemSpriteAtlas(m_ElementIcon, dec.attIconName);
            m_FrameTexture.spriteName = dec.iconwakuName;

            m_ItemEffectLabel.text = dec.param;
            AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, dec.iconPath);

            m_FrameTexture.atlas = m_ItemTexture.atlas;

            Vector2 size = m_ItemDetailLabel.relativeSize;

            // Enables the scroll collider when the scaled text height exceeds the window height
            // less a 10-unit margin. For example, 12 × 22 = 264 is greater than 250 − 10, so it is
            // enabled.
            if (size.y * m_ItemDetailLabel.transform.localScale.y > m_BarWindow.transform.localScale.y - 10)
            {
                m_BarWindow.GetComponent<Collider>().enabled = true; 
            }
            else
            {
                m_BarWindow.GetComponent<Collider>().enabled = false;
            }
            // The attribute icon is hidden when the description has no attribute icon name.
            if (dec.attIconName != string.Empty)
            {
                m_ElementIcon.enabled = true;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }

            CommonParts.SetDescription(dec);

            CommonUtilBase.DeleteConnectDialog();
        }, eq_desc, false, false));

        m_PaymentValue = m_Element.paymentValue;
        m_SupplyItemNum = m_Bag.itemCount;
        // Points shown are the per-item value times the count, followed by the unit text; for
        // example, 30 × 5 shows 150.
        m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_TEXT);
        m_CountInput.text = m_SupplyItemNum.ToString();

        // The count starts at the full stack, so up is always hidden here. Down is hidden when
        // only one item is held.
        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
        if (m_SupplyItemNum <= 1)
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        }

        //パネル初期化
        m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // Clears the hold timers so a press left over from the previous item cannot fire a step.
        m_CountTime = 0;
        m_SpeadUpTime = 0;
    }

    /// <summary>
    /// Runs the whole supply exchange. It hides the list and this panel, shows a yes/no window and
    /// waits for it to close, then calls the payment API. On success it reads the guild's delivery
    /// points and shows them in an OK window. Every exit path (No, failure, success) reactivates
    /// both panels.
    /// </summary>
    private IEnumerator SupplyTask()
    {
        bool yes_noFlag = false;
        ServerApiResult result;
        long guildPoint;
        GameObject window = null;
        GameObject label;
        UILabel labelComponent;
        UIFilledSprite filledSprite;
        UIAtlas atlas;

        // Hidden so only the dialog windows take input. Each branch below restores them before it
        // ends.
        m_PointGetBag.gameObject.SetActive(false);
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        // The element icon's atlas supplies the grey backdrop sprite used behind the extra labels
        // in both windows.
        atlas = m_ElementIcon.atlas;

        // The message is the confirmation text formatted with the item name and count, then a
        // usage line.
        string content = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_YESNO_CONTENT),
                            string.Concat("", m_Element.jpName, "", m_SupplyItemNum, "")) + "\n" +
                        StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_YESNO_USE);
        // The callback records the answer. The window object is destroyed when the player closes
        // it, which ends the wait loop below.
        window = GuildManager.CreateYesNoWindow(
            (bool res) => { yes_noFlag = res; },
            StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_OK_TITLE),
            content,
            StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_YESNO_YES),
            StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_YESNO_NO),
            UIWidget.Pivot.Top, new Vector3(0, 100, -2));

        filledSprite = UGUI.UIUtil.CreateUIFilledSprite(
            atlas,
            "Gray",
            window,
            "GuildPointGetYesNoBackGround");

        filledSprite.enabled = true;
        filledSprite.transform.localPosition = new Vector3(0, -35, -1);
        filledSprite.transform.localScale = new Vector3(550, 60, 1);

        // The item name label is cloned so the added text uses the same font. This one is
        // left-aligned; the next clone is right-aligned and shows the points total.
        label = NGUITools.AddChild(window, m_ItemNameLabel.gameObject);
        labelComponent = label.GetComponent<UILabel>();
        labelComponent.text = StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_POINT_TEXT) + "+";
        labelComponent.pivot = UIWidget.Pivot.Left;
        label.transform.localPosition = new Vector3(-260f, -35f, -2f);
        label.transform.localScale = new Vector3(25, 25, 1);
        label.SetActive(true);

        // Cloned from the label just made, so it starts with that label's settings before being
        // changed.
        label = NGUITools.AddChild(window, label);
        labelComponent = label.GetComponent<UILabel>();
        labelComponent.text = m_GuildPointLabel.text;
        labelComponent.pivot = UIWidget.Pivot.Right;
        label.transform.localPosition = new Vector3(260f, -35f, -2f);
        label.transform.localScale = new Vector3(25, 25, 1);
        label.SetActive(true);

        // Unity's destroyed-object check: the loop yields one frame at a time until the window is
        // gone.
        while (window)
        {
            yield return null;
        }

        // A No answer, or closing without Yes, restores the panels and sends nothing to the
        // server.
        if (!yes_noFlag)
        {
            m_PointGetBag.gameObject.SetActive(true);
            CommonUtilBase.SetChildActiveRecursively(gameObject, true);
            yield break;
        }

        // Preset to failure, so the result is treated as a failure unless the callback reports OK.
        result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return CommonApi.PaymentGuildStart(
            in_result =>
            {
                result = in_result;
            },
            m_Bag.itemUniqueNo, m_SupplyItemNum, m_PointGetBag.isGarageInventory);

        // On failure an error window is shown and awaited, then the panels are restored with the
        // list unchanged.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_NG_TITLE),
                StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_NG_CONTENT));

            m_PointGetBag.gameObject.SetActive(true);
            CommonUtilBase.SetChildActiveRecursively(gameObject, true);
            yield break;
        }

        // Stays 0 if the guild info callback never runs, and 0 is then what the OK window shows.
        guildPoint = 0;
        // The guild's deliveryPoint is taken as the current total after the payment.
        yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] in_memberInfo) =>
        {
            guildPoint = in_info.deliveryPoint;
        }, 0, false);

        // OK ウインドウ
        window = GuildManager.CreateOkWindow(StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_OK_TITLE),
            StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_OK_CONTENT),
            UIWidget.Pivot.Center, new Vector3(0f, 50f, -1f));

        filledSprite = UGUI.UIUtil.CreateUIFilledSprite(
            atlas,
            "Gray",
            window,
            "GuildPointGetOkBackGround");

        filledSprite.enabled = true;
        filledSprite.transform.localPosition = new Vector3(0f, -20f, 0f);
        filledSprite.transform.localScale = new Vector3(550, 60, 1);

        label = NGUITools.AddChild(window, m_ItemNameLabel.gameObject);
        labelComponent = label.GetComponent<UILabel>();
        labelComponent.text = StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_GET_OK_USE_COMPLIitem) + m_ItemNameLabel.text;
        labelComponent.pivot = UIWidget.Pivot.Left;
        label.transform.localPosition = new Vector3(-245f, -20f, -1f);
        label.transform.localScale = new Vector3(25, 25, 1);
        label.SetActive(true);

        // ギルドの現在のポイント
        label = NGUITools.AddChild(window, label);
        labelComponent = label.GetComponent<UILabel>();
        labelComponent.text = guildPoint + StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_TEXT);
        labelComponent.pivot = UIWidget.Pivot.Right;
        label.transform.localPosition = new Vector3(260f, -20f, -1f);
        label.transform.localScale = new Vector3(25, 25, 1);
        label.SetActive(true);

        // Items flagged isShortCut == 1 also have their shortcut entry refreshed after being
        // supplied.
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
        if (item.isShortCut == 1)
        {
            StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo));
        }

        while (window)
        {
            yield return null;
        }

        // After the OK window closes, the panels are restored and the bag list reloads so the
        // reduced stack is shown.
        m_PointGetBag.gameObject.SetActive(true);
        CommonUtilBase.SetChildActiveRecursively(gameObject, true);
        StartCoroutine(m_PointGetBag.Init());
    }

    /// <summary>
    /// Moves the count by one in the given direction. The pressed direction's opposite button is
    /// shown first, and a button is hidden once its bound (1 or the stack size) is reached. At a
    /// bound it returns without touching the labels. Example: stack 3, count 2, up gives 3 and
    /// hides up.
    /// </summary>
    public void NumberChange( bool in_UpDownFlag)
    {
        if (in_UpDownFlag)
        {
            if (!m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }

            // Already at the stack size: up is hidden and nothing changes.
            if (m_SupplyItemNum >= m_Bag.itemCount)
            {
                if (m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
                return;
            }

            m_SupplyItemNum++;

            if (m_SupplyItemNum == m_Bag.itemCount)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            }
        }
        else
        {
            if (!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }

            // Already at 1: down is hidden and nothing changes.
            if (m_SupplyItemNum <= 1)
            {
                if (m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
                return;
            }

            m_SupplyItemNum--;

            if (m_SupplyItemNum == 1)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
        }

        // Only reached after a real step, so the text field and the point total always match the
        // new count.
        m_CountInput.text = m_SupplyItemNum.ToString();
        m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_TEXT);
    }

    /// <summary>
    /// Validates typed input. Numbers are clamped to 1 through the stack size, and non-numeric text
    /// becomes 1. Examples: stack 10 turns "99" into 10, "0" or "-4" into 1, and "abc" into 1. The
    /// buttons and point label are then set to match.
    /// </summary>
    public void CountCheck()
    {
        int num;

        if (int.TryParse(m_CountInput.text, out num))
        {
            if (num >= m_Bag.itemCount)
            {
                num = m_Bag.itemCount;
                CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);

                if (num <= 1)
                {
                    num = 1;
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
            }
        }
        else
        {
            num = 1;
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            CommonUtilBase.SetActiveRecursively(m_UpButton, true);
        }

        m_SupplyItemNum = num;
        m_CountInput.text = m_SupplyItemNum.ToString();
        m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + StringTable.GetStringTable(StringTable.TableData.GUILD_POINT_TEXT);

    }

    /// <summary>
    /// Click handling runs as a coroutine so the OK button can wait on SupplyTask's dialogs.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {        
        string name = component.name;

        if (name != null)
        {
            if (name == "BUTTON_OK")
            {
                // Clears any hold in progress so Update does not keep changing the count under the
                // dialogs.
                m_PressFlag = false;

                yield return SupplyTask();
            }
            else if (name == "UpButton")
            {
                m_PressFlag = false;
                m_UpDownFlag = true;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
            }
            else if (name == "DownButton")
            {
                m_PressFlag = false;
                m_UpDownFlag = false;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
            }
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        // Typed values are checked only when the field named InputCheck submits.
        if(component.name == "InputCheck")
        {
            CountCheck();
        }
    }

    /// <summary>
    /// Polls every frame; repeated steps happen only while a button is held.
    /// </summary>
    void Update()
    {
        if (m_PressFlag)
        {
            CountPress(m_UpDownFlag);
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        OnPressTask(component, isPressed);
    }

    /// <summary>
    /// A press sets the hold flag and direction; a release clears the flag. Both reset the timers
    /// and the normal interval, so every new hold starts slow.
    /// </summary>
    private void OnPressTask(GameObject component, bool isPressed)
    {
        string name = null;
        name = component.name;

        if (name != null)
        {
            if (name == "UpButton")
            {
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = true;
                }
                else
                {
                    m_PressFlag = false;
                }
                m_SpeadUpTime = 0;
                m_CountTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
            }
            else if (name == "DownButton")
            {
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = false;

                }
                else
                {
                    m_PressFlag = false;
                }
                m_SpeadUpTime = 0;
                m_CountTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
            }
        }
    }

    /// <summary>
    /// Adds frame time to both timers and steps once each interval. Once the hold reaches the
    /// change time, the interval switches to the fast value for the rest of the press.
    /// </summary>
    private void CountPress(bool in_UpDownFlag)
    {
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;
        if (m_CountTime >= m_IntervalTime)
        {
            m_CountTime = 0;
            NumberChange(in_UpDownFlag);
        }
        if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
        {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
    }

    private void SetFocus()
    {
        // No operation mode is given, and focus is taken as soon as the panel is created.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NONE, gameObject);
        m_FocusCom.onCancelKeyAction = () =>
        {
            UIFocusManager.RequestFocus(m_PointGetBag.FocusCom);
        };
    }

    /// <summary>
    /// Builds the focus order: OK button, count field, the supply button label's parent, down, then
    /// up. BUTTON_OK must be a direct child of this object for the lookup to find it.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(transform.Find("BUTTON_OK").gameObject);
        list.Add(m_CountInput.gameObject);
        list.Add(m_SupplyButtonLabel.transform.parent.gameObject);
        list.Add(m_DownButton);
        list.Add(m_UpButton);

        return list;
    }
}
