/*
 * Drives the window where the player picks the equipment to upgrade. SetItemList receives one list
 * of rows per inventory type, indexed by the ITEMLIST_TYPE value. The current type's list goes to
 * the bar manager, and the checkbox decides whether locked items are left out. A button cycles
 * through the types. BarCommand records the tapped row and asks the menu manager to open its
 * detail window, and each time the shown rows change the focus chain is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipEvolutionEquipSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_title_label;
    [SerializeField]
    private UILabel m_checkbox_label;
    [SerializeField]
    private UILabel m_close_button_label;
    [SerializeField]
    private UILabel m_buttonLabel_BagOrGrage;
    [SerializeField]
    private UICheckbox m_checkbox_obj;
    [SerializeField]
    private Collider checkboxCollider;
    [SerializeField]
    private ScrollBarPanel_lambda m_scroll_panel;
    [SerializeField]
    private BarListManager m_bar_manager;
    [SerializeField]
    private BarPageControl m_bar_page_control;

    /// <summary>
    /// Index into m_item_list. It starts at the enum's zero value, and SwitchBagOrGrage cycles it
    /// through four values.
    /// </summary>
    private EquipEvolutionMenuManager.ITEMLIST_TYPE selectInventoryType;

    /// <summary>
    /// One list per inventory type, indexed by (int)ITEMLIST_TYPE, and indexes 0 to 3 are read.
    /// </summary>
    private List<EquipEvolutionEquipSelectBar.BarMetaData>[] m_item_list;
    private BarCommand m_bar_command;
    private UIFocusableComponent m_focus;
    private bool isBag = true;
    /// <summary>
    /// The row last executed through the shared BarCommand; null until a row is tapped.
    /// </summary>
    public EquipEvolutionEquipSelectBar.BarMetaData selected_item
    {
        get
        {
            return m_bar_command.selected_bar;
        }
    }

    /// <summary>
    /// Localizes the labels and wires the buttons: the close button calls the menu manager's Close,
    /// and the type button's UiComponentControl gets this panel. One BarCommand instance is shared
    /// with the bar manager, so selected_item reflects what the bars executed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.SetItem);
        m_checkbox_label.text = StringTable.GetStringTable(StringTable.TableData.SetItem_ChecklistLimitCount);
        m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.DETAILWINDOWCLOSE);
        m_buttonLabel_BagOrGrage.text = StringTable.GetStringTable(StringTable.TableData.BAG);
        m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.Close;
        m_buttonLabel_BagOrGrage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        this.m_bar_manager.bar_command=m_bar_command = new BarCommand();
    }

    void Start()
    {
        // Focus is rebuilt whenever the bar manager reports a list change, and once now for the
        // initial layout.
        m_bar_manager.list_chagne_event = UpdateFocus;
        UpdateFocus();
    }

    public void SetItemList(List<EquipEvolutionEquipSelectBar.BarMetaData>[] meta_datas)
    {
        m_item_list = meta_datas;
        // When the current type has no items, the window advances once to the next type. If that
        // type is also empty, SetBarMetaDatas shows a placeholder row.
        if (m_item_list[(int)selectInventoryType].Count > 0)
        {
            SetBarMetaDatas();
        }
        else
        {
            SwitchBagOrGrage();
        }
    }

    void SetBarMetaDatas()
    {
        if (m_item_list[(int)selectInventoryType].Count > 0)
        {
            m_bar_manager.meta_datas = m_item_list[(int)selectInventoryType].ToArray();
        }
        else
        {
            // An empty type still gets one BarMetaData with no weapon or clothing info, which the
            // bar renders as the no-upgrade text. The scroll is reset only in this case.
            EquipEvolutionEquipSelectBar.BarMetaData dummy_data = new EquipEvolutionEquipSelectBar.BarMetaData();
            m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[] { dummy_data };
            m_scroll_panel.ScrollReset(false);
        }
        UpdateFocus();
    }

    /// <summary>
    /// Shows only the unlocked items of the current type. For example, 5 items with 2 locked give 3
    /// rows, and if every item is locked a single placeholder row is shown instead.
    /// </summary>
    public void SetBarMetaDatasRemoveLockItem()
    {
        int select_list_type = (int)selectInventoryType;
        List<EquipEvolutionEquipSelectBar.BarMetaData> list_remove_locked = new List<EquipEvolutionEquipSelectBar.BarMetaData>();
        for (int i = 0; i < m_item_list[select_list_type].Count; i++)
        {
            if (m_item_list[select_list_type][i].item_info.locked == false)
            {
                list_remove_locked.Add(m_item_list[select_list_type][i]);
            }
        }
        if (list_remove_locked.Count > 0)
        {
            m_bar_manager.meta_datas = list_remove_locked.ToArray();
        }
        else
        {
            EquipEvolutionEquipSelectBar.BarMetaData dummy_data = new EquipEvolutionEquipSelectBar.BarMetaData();
            m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[] { dummy_data };
        }
        // Unlike SetBarMetaDatas, this always resets the scroll, because the filtered list can
        // shrink.
        m_scroll_panel.ScrollReset(false);
        UpdateFocus();
    }

    void SwitchBagOrGrage()
    {
        // Advances to the next type and wraps from 4 back to BAG, e.g. 3 becomes 4 and then BAG.
        selectInventoryType++;
        if ((int)selectInventoryType >= 4)
        {
            selectInventoryType = EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG;
        }
        // The lock-filter checkbox is usable only for type 0 and GARAGE. Its checked state still
        // chooses the filter below even while it is greyed out.
        SetCheckboxState((int)selectInventoryType == 0 || selectInventoryType == EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE);
        m_buttonLabel_BagOrGrage.text = GetInventryTypeText(ref selectInventoryType);
        if (m_checkbox_obj.isChecked)
        {
            SetBarMetaDatas();
        }
        else
        {
            SetBarMetaDatasRemoveLockItem();
        }
    }

    /// <summary>
    /// Enabling toggles the collider (which takes clicks), shows or hides the check sprite, and
    /// makes the label white or grey.
    /// </summary>
    private void SetCheckboxState(bool isEnable)
    {
        checkboxCollider.enabled = isEnable;
        m_checkbox_obj.checkSprite.enabled = isEnable;
        m_checkbox_label.color = isEnable ? Color.white : Color.gray;
    }

    /// <summary>
    /// Text for the type button; a value outside the four cases gives an empty string.
    /// </summary>
    private string GetInventryTypeText(ref EquipEvolutionMenuManager.ITEMLIST_TYPE selectType)
    {
        switch (selectType)
        {
            case EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG:
                return StringTable.GetStringTable(StringTable.TableData.BAG);
            case EquipEvolutionMenuManager.ITEMLIST_TYPE.ELEMENTCASE:
                return StringTable.GetStringTable(StringTable.TableData.MENU_ELEMENT);
            case EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE:
                return StringTable.GetStringTable(StringTable.TableData.VEHICLE);
            case EquipEvolutionMenuManager.ITEMLIST_TYPE.CRYSTALCASE:
                return StringTable.GetStringTable(StringTable.TableData.CLOTHING);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Routes clicks by GameObject name: "Checkbox" reapplies the lock filter, and "ButtonLabel"
    /// cycles the inventory type. Any other object runs its ButtonCommandComponent, if it has one.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name == "Checkbox")
        {
            // Checked shows every item, including locked ones; unchecked hides locked ones.
            if (m_checkbox_obj.isChecked)
            {
                SetBarMetaDatas();
            }
            else
            {
                SetBarMetaDatasRemoveLockItem();
            }
        }
        else if (name == "ButtonLabel")
        {
            SwitchBagOrGrage();
        }
        else
        {
            ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
            if (button_command != null)
            {
                button_command.Execute();
            }
        }
    }

    public override void OnBackKey()
    {
        // The back key is handled as a click on the close button's parent object.
        OnChildClick(m_close_button_label.transform.parent.gameObject);
    }

    private void UpdateFocus()
    {
        // The old focus object is destroyed first, so only one focus chain exists.
        if (m_focus != null)
        {
            GameObject.Destroy(m_focus.gameObject);
        }
        // Focus order is the type button, the checkbox, the bars, the page controls and the close
        // button, navigated horizontally.
        List<GameObject> list_focus_objects = new List<GameObject>();
        list_focus_objects.Add(m_buttonLabel_BagOrGrage.transform.parent.gameObject);
        list_focus_objects.Add(m_checkbox_obj.gameObject);
        list_focus_objects.AddRange(m_bar_manager.GetFocusObjects());
        list_focus_objects.AddRange(m_bar_page_control.GetFocusObjList());
        list_focus_objects.Add(m_close_button_label.transform.parent.gameObject);
        m_focus = UIFocusableComponent.CreateAndSetFocus(list_focus_objects.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    /// <summary>
    /// Handles a bar tap. It stores the row, and when both button_label and button_back are set, it
    /// enables the button only for unlocked items. It then starts the coroutine that shows the
    /// item's detail window.
    /// </summary>
    public class BarCommand : IBarCommand
    {
        private EquipEvolutionEquipSelectBar.BarMetaData m_selected_bar;
        public UILabel button_label
        {
            set
            {
                m_button_label = value;
            }
        }
        public UISprite button_back
        {
            set
            {
                m_button_back = value;
            }
        }

        private UILabel m_button_label;
        private UISprite m_button_back;

        public EquipEvolutionEquipSelectBar.BarMetaData selected_bar
        {
            get
            {
                return m_selected_bar;
            }
        }

        public void Execute(BarBase bar)
        {
            // The cast expects every bar in this list to carry
            // EquipEvolutionEquipSelectBar.BarMetaData.
            m_selected_bar = (EquipEvolutionEquipSelectBar.BarMetaData)bar.MetaData;

            if (m_button_label != null)
            {
                if (m_button_back != null)
                {
                    // A locked item disables the parent UIButton and greys the label to RGB
                    // 121,121,121; an unlocked one re-enables it with a white label.
                    if (m_selected_bar.item_info.locked)
                    {
                        m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
                        m_button_label.color = new Color32(121, 121, 121, 255);
                    }
                    else
                    {
                        m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
                        m_button_label.color = Color.white;
                    }
                }
            }
            // The case flag is passed along so the detail window knows where the item is stored.
            CommonUtilBase.StartCoroutine(EquipEvolutionMenuManager.Inst.ChangeDetailWindow(m_selected_bar.item_info, m_selected_bar.is_InCase));
        }
    }
}
