/*
 * Runs the warehouse option panel with two checkboxes and a close entry. Awake fills the labels
 * from the string table, restores both checkbox states from PlayerPrefs keys defined on
 * WarehouseDrawerWindow, wires the checkbox callbacks by method name and builds keyboard focus
 * over the three entries. Other code reads the choices through IsOpenDetail and IsSelectCount.
 * Closing hands control back to the WarehouseWindowManager given through Manager, so that setter
 * must be called before Close is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarehouseOptionWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private UICheckbox m_detailCheckBox;
    [SerializeField]
    private UILabel m_detailCheckLabel;

    [SerializeField]
    private UICheckbox m_countCheckBox;
    [SerializeField]
    private UILabel m_countCheckLabel;

    private WarehouseWindowManager m_mane;
    private UIFocusableComponent m_focusCom;

    public WarehouseWindowManager Manager
    {
        set
        {
            m_mane = value;
        }
    }

    /// <summary>
    /// Inverted: a checked detail box means IsOpenDetail is false.
    /// </summary>
    public bool IsOpenDetail
    {
        get { return !m_detailCheckBox.isChecked; }
    }

    public bool IsSelectCount
    {
        //個数指定は選択してるかどうかで決まる
        get { return m_countCheckBox.isChecked; }
    }

    /// <summary>
    /// Instantiates the WarehouseOptionWindow object from the WarehouseContainerWindow prefab and
    /// returns its component, or null if the object lacks it.
    /// </summary>
    static public WarehouseOptionWindow Create()
    {
        
        var obj =CommonApiBase.CreateUi("Prefabs/Ui/WarehouseContainerWindow","WarehouseOptionWindow",true );
        return obj.GetComponent<WarehouseOptionWindow>();
    }

    protected override void Awake()
    {

        base.Awake();

        while (true)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_WAREHOUSE_WINDOW_OPTON_TITLE);

            m_detailCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_WAREHOUSE_WINDOW_OPTON_CHECK_DETAIL);
            // A saved value of 1 means checked; any other value, including the default 0 when the
            // key is absent, means unchecked.
            int no = PlayerPrefs.GetInt(WarehouseDrawerWindow.WAREHOUSE_OP_ITEM_DETAIL, 0);
            m_detailCheckBox.isChecked = no == 1;
            // The checkbox sends a message named by functionName to eventReceiver, so the private
            // handlers below are called by name and renaming them breaks the link.
            m_detailCheckBox.eventReceiver = gameObject;
            m_detailCheckBox.functionName = "ChangeDetailCheck";

            //個数指定かどうか
            m_countCheckLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_WAREHOUSE_WINDOW_OPTON_CHECK_NUM);
            int no1 = PlayerPrefs.GetInt(WarehouseDrawerWindow.WAREHOUSE_OP_EACH_SELECT, 0);
            m_countCheckBox.isChecked = no1 == 1;
            m_countCheckBox.eventReceiver = gameObject;
            m_countCheckBox.functionName = "ChangeCountCheck";

            //閉じる項目
            m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_WAREHOUSE_WINDOW_OPTON_CLOSE);
            break;
        }
        // Focus order follows GetFocusList: detail box, count box, close entry.
        m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// Only a child named Close reacts: the manager's main view is reactivated and this panel is
    /// hidden, not destroyed.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        var name = component.name;

        if (name != null)
        {
            while (true)
            {
                if (name == "Close")
                {
                    m_mane.SetMainActive(true);
                    gameObject.SetActive(false);
                    break;
                }
                
                break;
            }
        }
    }
    /// <summary>
    /// With detail unchecked, the count box is greyed, its collider disabled so it cannot be
    /// clicked, and it is forced checked, so IsSelectCount reads true; with detail checked the box
    /// is clickable again and keeps its current state.
    /// </summary>
    private void ChangeDetailCheck()
    {
        while (true)
        {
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
                m_countCheckBox.isChecked = true;
            }
            break;
        }
    }

    private void ChangeCountCheck()
    {

    }

    /// <summary>
    /// Resets focus to its starting entry each time the panel is shown, but only once the focus
    /// component exists.
    /// </summary>
    void OnEnable()
    {
        if (m_focusCom != null)
        {
            while (true)
            {
                m_focusCom.SelectReset();
                break;
            }
        }
    }
    private List<GameObject> GetFocusList()
    {
        var list = new List<GameObject>();

        list.Add(m_detailCheckBox.gameObject);
        list.Add(m_countCheckBox.gameObject);
        // For the close entry the label's parent object is the focus target, not the label itself.
        list.Add(m_closeButtonLabel.transform.parent.gameObject);
        return list;
    }
}
