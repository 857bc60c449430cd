/*
 * Stamina charge dialog with select, charge and return buttons, each raising its own event for the
 * owner to handle. Awake fills the fixed labels from the string table and builds focus over the
 * three buttons, with return selected first. Clicks arrive through OnChildClick, which compares
 * the clicked object against the serialized buttons; the back key acts like return.
 */
using UnityEngine;

public class TotalPointRankingStaminaChargeWindow : UiPanelControl
{
    [SerializeField] private UILabel m_titleLabel = null;
    [SerializeField] private UILabel m_staminaLabel = null;
    [SerializeField] private UILabel m_staminaDescLabel = null;
    [SerializeField] private UILabel m_DescLabel = null;
    [SerializeField] private UILabel m_tapToSelectLabel = null;
    [SerializeField] private UILabel m_itemNameLabel = null;
    [SerializeField] private UILabel m_itemCountLabel = null;
    [SerializeField] private UILabel m_chargeButtonLabel = null;
    [SerializeField] private UILabel m_returnButtonLabel = null;
    [SerializeField] private GameObject m_chargeButton = null;
    [SerializeField] private GameObject m_returnButton = null;
    [SerializeField] private GameObject m_selectButton = null;
    [SerializeField] private GameObject m_selectRoot = null;
    [SerializeField] private GameObject m_nonSelectRoot = null;
    [SerializeField] private UISprite m_itemSprite = null;

    public class ClickEvent : UnityEngine.Events.UnityEvent { }
    private ClickEvent _onClickSelect = new ClickEvent();
    public ClickEvent onClickSelect => _onClickSelect;
    private ClickEvent _onClickCharge = new ClickEvent();
    public ClickEvent onClickCharge => _onClickCharge;
    private ClickEvent _onClickReturn = new ClickEvent();
    public ClickEvent onClickReturn => _onClickReturn;

    protected override void Awake()
    {
        base.Awake();
        SetText();
        SetFocus();
    }

    private void SetText()
    {
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonStaminaChargeTitle);
        m_staminaDescLabel.text = StringTable.GetStringTable(StringTable.TableData.StaminaRecoveryDesc);
        m_tapToSelectLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonTapToSelect);
        m_chargeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonStaminaChargeButton);
        m_returnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonButtonCancel);
    }

    /// <summary>
    /// The clicked object is matched by reference against the three buttons; any other child is
    /// ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (component == m_selectButton)
        {
            onClickSelect.Invoke();
        }
        else if (component == m_chargeButton)
        {
            onClickCharge.Invoke();
        }
        else if (component == m_returnButton)
        {
            onClickReturn.Invoke();
        }
    }

    /// <summary>
    /// Back behaves like the return button, so the owner handles both through onClickReturn.
    /// </summary>
    public override void OnBackKey()
    {
        onClickReturn.Invoke();
    }

    private void SetFocus()
    {
        var focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        // Focus starts on the return button rather than charge, so the initial selection is the
        // cancel action.
        focus.SelectObject(m_returnButton, false);
    }

    /// <summary>
    /// Only these three buttons join focus; the return button must be among them for the
    /// SelectObject call in SetFocus.
    /// </summary>
    private System.Collections.Generic.List<GameObject> GetFocusObjList()
    {
        System.Collections.Generic.List<GameObject> objList = new System.Collections.Generic.List<GameObject>();

        objList.Add(m_selectButton);
        objList.Add(m_chargeButton);
        objList.Add(m_returnButton);

        return objList;
    }
}
