/*
 * Displays one reward item as a clickable row and reports clicks to a listener. SetItem fills the
 * row from a CatalogItemInfo: it shows the amount, looks up the item's ItemElement and shows its
 * icon. SetOffMode replaces that content with a placeholder text and disables clicking. Awake must
 * run before either method, because both use the icon it creates. OnClick sends the item stored by
 * the last SetItem to the receiver and method name given to SetEventReceiver.
 */
using UnityEngine;

public class ChallengeDungeonRewardBoxItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_ItemNameLabel;

    [SerializeField]
    private UILabel m_ItemNumLabel;

    [SerializeField]
    private UILabel m_ItemEffectLabel;

    [SerializeField]
    private UISlicedSprite m_Background;

    [SerializeField]
    private UIGrid m_RankRoot;

    [SerializeField]
    private UILabel m_SlashLabel;

    [SerializeField]
    private Transform m_itemIconRoot;

    /// <summary>
    /// Target and method name for the click message, set together by SetEventReceiver; while the
    /// receiver is null, clicks are ignored.
    /// </summary>
    private GameObject m_EventReceiver;

    private string m_CallMethodName;

    private UIPanel m_ParentPanel;

    private Transform m_ParentTr;

    private float m_WindowHalfSize;

    private CatalogItemInfo m_RewardItemInfo;

    private ItemElement m_Element;

    /// <summary>
    /// True after SetOffMode and false after SetItem; OnClick sends nothing while it is true.
    /// </summary>
    private bool m_IsOffMode;

    protected ItemBarCommonParts CommonParts;

    private ItemIcon itemIcon;

    public float WindowHalfSize
    {
        set
        {
            this.m_WindowHalfSize = value;
        }
    }

    public ItemElement Element
    {
        get
        {
            return this.m_Element;
        }
        set
        {
            this.m_Element = value;
        }
    }

    public void NameLabelSetting(Vector3 pos, UIWidget.Pivot piv)
    {
        this.m_ItemNameLabel.pivot = piv;
        this.m_ItemNameLabel.transform.localPosition = pos;
    }

    private void Awake()
    {
        this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
        // The icon is built under m_itemIconRoot; SetOffMode and SetItem both call itemIcon, so
        // they rely on this having run.
        this.itemIcon = ItemIcon.Create(this.m_itemIconRoot);
    }

    private void Start()
    {
        this.m_ParentTr = this.transform.parent;
        // The panel is looked up on the grandparent, so the row is expected to sit one level below
        // a child of a UIPanel object.
        this.m_ParentPanel = this.m_ParentTr.parent.GetComponent<UIPanel>();
    }

    private void Update()
    {
        if (this.m_RewardItemInfo.item_no <= 0)
        {
            return;
        }
    }

    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        this.m_EventReceiver = in_receiver;
        this.m_CallMethodName = in_methodName;
    }

    public void SetLabel(string in_name, string in_effect)
    {
        this.m_ItemNameLabel.text = in_name;
        this.m_ItemEffectLabel.text = in_effect;
    }

    public void SetOffMode()
    {
        this.m_IsOffMode = true;
        this.SetLabel(StringTable.GetStringTable(StringTable.TableData.EXPLAIN_OFF), string.Empty);
        // Turning off the collider stops NGUI from delivering clicks to this row; SetItem
        // turns it back on.
        base.gameObject.GetComponent<Collider>().enabled = false;
        this.CommonParts.Reset();
        if (this.m_ItemNumLabel != null)
        {
            this.m_ItemNumLabel.enabled = false;
        }
        this.itemIcon.SetIconEnable(false);
        this.itemIcon.SetNonItemIcon();
    }

    public void SetItem(CatalogItemInfo in_item)
    {
        this.m_IsOffMode = false;
        base.gameObject.GetComponent<Collider>().enabled = true;
        this.m_RewardItemInfo = in_item;
        this.CommonParts.SetInfoEx(in_item.ToFullItem(), 0);
        this.m_ItemNumLabel.text = in_item.item_amount.ToString();
        // The element is found by item_no in the global item data and then given to the icon
        // below, so the icon follows the most recent SetItem.
        this.m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.item_no);
        this.itemIcon.SetIconEnable(true);
        if (this.m_ItemNumLabel != null)
        {
            this.m_ItemNumLabel.enabled = true;
        }
        this.itemIcon.SetItemInfo(this.m_Element);
    }

    private void OnClick()
    {
        if (this.m_EventReceiver == null)
        {
            return;
        }
        // An empty method name or off mode suppresses the message, and DontRequireReceiver keeps a
        // receiver without that method from raising an error.
        if (!this.m_IsOffMode && this.m_CallMethodName != string.Empty)
        {
            this.m_EventReceiver.SendMessage(this.m_CallMethodName, this.m_RewardItemInfo, SendMessageOptions.DontRequireReceiver);
        }
    }
}
