/*
 * Lets the player put one inventory item up for sale in a street stall. Init resets the panel,
 * caps the sale count at the item's stack limit and starts a coroutine that fills the item bar and
 * description. Price text is checked on submit, and only a positive whole number enables the sell
 * button; pass text has disallowed characters and commas stripped. The OK, cancel and market
 * buttons hand control to StreetStallManager, and each does nothing until the description
 * coroutine has set isInitialized.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StStallInputWindow : UiPanelControl
{
    private const string BLUE_COLOR = "[4CCCFF]";

    [SerializeField]
    private DispItemBarBase m_DispBar;

    [SerializeField]
    private GameObject m_TapMessage;

    [SerializeField]
    private UIInput m_PriceKeyInput;

    [SerializeField]
    private GameObject m_PriceLabel;

    [SerializeField]
    private GameObject m_OKButton;

    [SerializeField]
    private UIInput m_PassInput;

    /// <summary>
    /// Set by SetItemElement, then overwritten in Init by a lookup on the bag's item number; a
    /// failed lookup makes Init stop early.
    /// </summary>
    private ItemElement m_ItemInfo;

    private InventoryListResponsePacket.Bag m_Item;

    [SerializeField]
    private UISlicedSprite m_SellOKSprite;

    [SerializeField]
    private BoxCollider m_SellOKCol;

    [SerializeField]
    private UILabel m_SellOKLabel;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private CountInput m_CountInput;

    /// <summary>
    /// Found in Awake under "JMenu/Label"; shown once the price text parses as a number, hidden
    /// when the field is empty or rejected.
    /// </summary>
    private GameObject m_GLabel;

    private string m_Description;

    private WeaponCategoryData weaponCategories;

    private int m_CompareItemNo;

    /// <summary>
    /// Last accepted price, zero while none is set; this is the price passed to ChangeSellConfirm.
    /// </summary>
    private int m_Price;

    private bool m_isBackKey;

    private ItemDescription.ItemDescInfo m_ItemDescInfo;

    /// <summary>
    /// True only after the description callback in Init has run; Clear sets it back to false, which
    /// makes every button handler a no-op.
    /// </summary>
    private bool isInitialized;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_NumLabel;

    [SerializeField]
    private UILabel m_TapMessageLabel;

    [SerializeField]
    private UILabel m_OKButtonLabel;

    [SerializeField]
    private UILabel m_CancelButtonLabel;

    [SerializeField]
    private UILabel m_SettingMoneyLabel;

    [SerializeField]
    private UILabel m_PassNameLabel;

    [SerializeField]
    private UILabel m_MoneyInputMsg;

    [SerializeField]
    private UILabel m_CheckMarketButtonLabel;

    private UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        base.Awake();
        m_GLabel = base.transform.Find("JMenu/Label").gameObject;
        weaponCategories = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData;
        // Init later calls m_FocusCom.SetParts, so Init relies on Awake having created the focus
        // component here.
        SetFocus();
    }

    private void TextSet()
    {
        StreetStallManager inst = StreetStallManager.inst;
        m_RightTitleLabel.text = inst.m_TextDict[40];
        m_PassNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.SM_PASS_NAME);
        m_MoneyInputMsg.text = inst.GetText(StreetStallManager.TEXT_KEY.SM_MONEY_INPUT_MSG);
        m_LeftTitleLabel.text = inst.m_TextDict[33];
        m_NumLabel.text = inst.m_TextDict[36];
        m_TapMessageLabel.text = inst.m_TextDict[34];
        m_OKButtonLabel.text = inst.m_TextDict[35];
        m_CancelButtonLabel.text = inst.m_TextDict[135];
        m_SettingMoneyLabel.text = inst.m_TextDict[37] + StringTable.GetStringTable(StringTable.TableData.CURRENCY_UNIT_009);
        m_CheckMarketButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST3_UI_0000_0037);
    }

    private void Start()
    {
        m_isBackKey = true;
        TextSet();
        CommonApiBase.AddDeleteUIObject(base.gameObject);
    }

    public void SetItemElement(ItemElement in_Element)
    {
        m_ItemInfo = in_Element;
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "SellOKButton":
                PushOK();
                break;
            case "CancelButton":
                PushCancel();
                break;
            case "CheckMarket":
                PushCheckMarket();
                break;
            default:
                // A child named Diction_Input only hides the tap hint; clicks on any other
                // unlisted child are ignored.
                if (component.name == "Diction_Input")
                {
                    m_TapMessage.SetActive(value: false);
                }
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            PushCancel();
        }
    }

    private void PushOK()
    {
        if (!isInitialized)
        {
            return;
        }
        InventoryListResponsePacket.Bag player = m_Item;
        // The count chosen in m_CountInput replaces the bag's itemCount before it is sent with the
        // pass text and price. The sell button's collider is enabled only when OnPriceSubmit
        // accepts a positive price.
        player.itemCount = m_CountInput.NowCnt;
        StreetStallManager.inst.ChangeSellConfirm(m_PassInput.text, player, m_Price);
    }

    private void PushCancel()
    {
        if (!isInitialized)
        {
            return;
        }
        // Clearing first leaves the panel empty and inert before control returns to item
        // selection.
        Clear();
        StreetStallManager.inst.ChangeSellSelect(false);
    }

    private void PushCheckMarket()
    {
        if (!isInitialized)
        {
            return;
        }
        StreetStallManager.inst.ChangeMarket(m_Item.itemNo);
    }

    private void Clear()
    {
        // The bar is reset with an empty info and a null element, so no stale item stays visible
        // between uses.
        ItemDescription.ItemDescInfo player = new ItemDescription.ItemDescInfo();
        m_DispBar.SetItemDescInfo(player, null);
        isInitialized = false;
        m_DispBar.ItemCountLabel.text = string.Empty;
        m_ItemDescPanel.DescText = string.Empty;
        m_Item = default(InventoryListResponsePacket.Bag);
        m_Price = 0;
        m_PriceLabel.GetComponent<UILabel>().text = string.Empty;
    }

    public void Init(bool isBack, InventoryListResponsePacket.Bag bag)
    {
        Clear();
        m_PriceLabel.GetComponent<UILabel>().text = string.Empty;
        m_Price = 0;
        // The sell button starts disabled and grey, with the money input hint shown, until a valid
        // price is submitted.
        m_SellOKCol.enabled = false;
        m_SellOKLabel.color = Color.gray;
        m_SellOKSprite.color = Color.gray;
        m_MoneyInputMsg.enabled = true;
        m_Item = bag;
        // The count is set to 1 before the lookup. If the item is unknown, Init returns here,
        // leaving that count, the old focus parts and isInitialized false.
        m_CountInput.NowCnt = 1;
        m_CompareItemNo = StreetStallManager.inst.m_CompareItem;
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
        if (m_ItemInfo == null)
        {
            return;
        }
        // The sale count starts at the full bag count, capped at maxStack. For example, a bag of
        // 30 with maxStack 20 gives MaxCnt and NowCnt of 20, while a bag of 5 gives 5.
        m_CountInput.NowCnt = (m_CountInput.MaxCnt = m_Item.itemCount);
        if (m_ItemInfo.maxStack < m_CountInput.MaxCnt)
        {
            m_CountInput.NowCnt = (m_CountInput.MaxCnt = m_ItemInfo.maxStack);
        }
        CommonUtilBase.SetActiveRecursively(m_GLabel, false);
        CommonUtilBase.SetActiveRecursively(m_TapMessage, true);
        // When isBack is true, the pass text typed earlier is kept; otherwise the field is emptied
        // and shows the tap prompt.
        if (!isBack)
        {
            m_PassInput.label.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SM_PLEASE_TAP_PASS);
            m_PassInput.text = string.Empty;
        }
        // Refreshes focus targets with the same ordered list Awake used.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
        // The callback runs later, when the coroutine finishes. Only then are the bar and
        // description filled and the buttons made live; ele is captured from the lookup above.
        StartCoroutine(ItemDescription.SetDescription(m_Item, m_CompareItemNo, delegate(ItemDescription.ItemDescInfo info)
        {
            m_ItemDescInfo = info;
            m_DispBar.SetItemDescInfo(info, ele);
            isInitialized = true;
            m_DispBar.ItemCountLabel.text = string.Empty;
            m_ItemDescPanel.DescText = info.desc;
        }));
    }

    private void OnPriceSubmit()
    {
        // Becomes true when the typed text is rejected.
        bool flag = false;
        char[] array = m_PriceKeyInput.text.ToCharArray();
        // Empty text disables the sell button and shows the tap hint, without touching m_Price.
        if (array.Length == 0)
        {
            m_TapMessage.SetActive(value: true);
            m_GLabel.SetActive(value: false);
            m_SellOKCol.enabled = false;
            m_SellOKLabel.color = Color.gray;
            m_SellOKSprite.color = Color.gray;
            m_MoneyInputMsg.enabled = true;
            return;
        }
        // On the first non-digit the field is cleared and charIndex is pushed past the end, which stops
        // the loop.
        int charIndex = 0;
        while (charIndex < array.Length)
        {
            // Anything outside '0' to '9' is rejected, so "-5", "1.5" or " 3" all clear the field.
            if (array[charIndex] < '0' || '9' < array[charIndex])
            {
                m_PriceKeyInput.text = string.Empty;
                charIndex = array.Length + 1;
                flag = true;
            }
            charIndex++;
        }
        // A digit string beyond int range is rejected the same way as a non-digit.
        int parsedPrice = 0;
        if (!flag && !int.TryParse(m_PriceKeyInput.text, out parsedPrice))
        {
            m_PriceKeyInput.text = string.Empty;
            flag = true;
        }
        // After rejected text the sell button is disabled and m_Price is reset to zero.
        if (flag)
        {
            m_Price = 0;
            m_SellOKCol.enabled = false;
            m_SellOKLabel.color = Color.gray;
            m_SellOKSprite.color = Color.gray;
            m_MoneyInputMsg.enabled = true;
            m_TapMessage.SetActive(value: true);
            m_GLabel.SetActive(value: false);
            return;
        }
        // Round-tripping through int drops leading zeros, so "007" becomes "7".
        m_PriceKeyInput.text = parsedPrice.ToString();
        m_GLabel.SetActive(value: true);
        // The price is read back from the normalised text. "000" becomes "0" and gives m_Price 0,
        // so the label shows but the sell button stays disabled with the tap hint hidden.
        m_Price = int.Parse(m_PriceKeyInput.text);
        if (0 >= m_Price)
        {
            m_SellOKCol.enabled = false;
            m_SellOKLabel.color = Color.gray;
            m_SellOKSprite.color = Color.gray;
            m_MoneyInputMsg.enabled = true;
            m_TapMessage.SetActive(value: false);
        }
        else
        {
            m_SellOKCol.enabled = true;
            m_SellOKLabel.color = Color.white;
            m_SellOKSprite.color = Color.white;
            m_MoneyInputMsg.enabled = false;
            m_TapMessage.SetActive(value: false);
        }
    }

    private void OnPassSubmit()
    {
        // Invalid characters are replaced first, then commas are removed from the result.
        m_PassInput.text = CommonUtilBase.ReplaceInvalidChars(m_PassInput.text);
        m_PassInput.text = m_PassInput.text.Replace(",", string.Empty);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }

    /// <summary>
    /// Order: description panel parts, pass input, price input, cancel button, sell button, then
    /// count input parts. The two buttons are reached as the parents of their labels.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.Add(m_PassInput.gameObject);
        list.Add(m_PriceKeyInput.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);
        list.Add(m_SellOKLabel.transform.parent.gameObject);
        list.AddRange(m_CountInput.GetFocusObjList());
        return list;
    }
}
