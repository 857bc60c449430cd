/*
 * Shows a paged list of inventory bags as selectable bars, with a detail panel for the highlighted
 * one, and reports the user's choice through a callback. Init or InitMsgWnd stores the list and
 * callback, then InitTask gathers per-item weapon and clothing detail packets into two
 * dictionaries, builds a fixed pool of bars and fills them for the current page. UpdateBar reuses
 * that pool on every page change, and SetDesc reads the same dictionaries to fill the detail view.
 * OK and Back both call the return callback with the highlighted bag, differing only in the bool.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectWindow : UiPanelControl
{
    /// <summary>
    /// Size of the reused bar pool and the number of list entries per page; used both to create
    /// bars and to compute page offsets.
    /// </summary>
    protected const int MAX_BAR_COUNT = 10;
    [SerializeField]
    protected UILabel m_LeftTitleLabel;
    [SerializeField]
    protected UILabel m_RightTitleLabel;
    [SerializeField]
    protected UILabel m_BackButtonLabel;
    [SerializeField]
    protected UILabel m_OKButtonLabel;
    [SerializeField]
    protected BarPageControl m_BarPageCtrl;
    [SerializeField]
    protected ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    protected ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    protected DispItemBarBase m_DispItemBarBase;

    [SerializeField]
    protected UILabel m_LeftMsgLabel;
    [SerializeField]
    protected UILabel m_RightMsgLabel;

    /// <summary>
    /// Detail packets keyed by itemUniqueNo, rebuilt by GetItemUniInfo and read by UpdateBar and
    /// SetDesc.
    /// </summary>
    protected CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WepUniDict;
    protected CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniDict;
    protected List<InventoryListResponsePacket.Bag> m_DispItemList;

    protected List<ItemBarBase> m_BarList;
    /// <summary>
    /// Highlighted bar; first set by UpdateBar, so the default click handler and ClickOK/ClickBack
    /// expect a page to have been shown.
    /// </summary>
    protected ItemBarBase m_NowSelectBar;
    protected Action<bool, InventoryListResponsePacket.Bag> m_ReturnFunc;
    /// <summary>
    /// OnBackKey ignores the back key while false; InitTask clears it during setup and sets it
    /// again afterwards.
    /// </summary>
    protected bool m_isBackKey;

    protected Action<GameObject> m_BarClickFunc;

    private EquipListResponsePacket m_EqListPacket;

	private UIFocusableComponent m_FocusCom;

    public Action<bool, InventoryListResponsePacket.Bag> RetAction
    {
        set
        {
            m_ReturnFunc = value;
        }
    }

    /// <summary>
    /// Assigning this after Create replaces the default highlight-and-describe handler installed in
    /// Awake.
    /// </summary>
    public Action<GameObject> BarClickFunc
    {
        set
        {
            m_BarClickFunc = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_DispItemList = new List<InventoryListResponsePacket.Bag>();
        m_BarList = new List<ItemBarBase>();
        m_WepUniDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };
		// m_BarList is still empty here, so the first focus set holds only page controls, buttons
		// and the description panel; InitTask adds the bars later through SetParts.
		SetFocus();
        m_BarClickFunc = (obj) =>
        {
            m_NowSelectBar.ChangeNormalColor();
            var bar = obj.GetComponent<ItemBarBase>();
            bar.ChangeSelectColor();
            m_NowSelectBar = bar;
            SetDesc();
        };
        m_isBackKey = true;
    }

    public static ItemSelectWindow Create(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, EquipListResponsePacket eqListPacket, string title, string backBtnLabel, string okBtnLabel)
    {
        var selWnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Constants.UI_SELECT_WINDOW).GetComponent<ItemSelectWindow>();
        selWnd.Init(func, dispItemList, eqListPacket, title, backBtnLabel, okBtnLabel);
        return selWnd;
    }

    /// <summary>
    /// Creates the window without initializing it; the caller must then call Init or InitMsgWnd
    /// before the window is used.
    /// </summary>
    public static ItemSelectWindow Create()
    {
        var selWnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Constants.UI_ITEM_SELECT_WINDOW).GetComponent<ItemSelectWindow>();
        return selWnd;
    }

    public static ItemSelectWindow CreateMsgWnd()
    {
        var selWnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Constants.UI_MSG_SELECT_WINDOW).GetComponent<ItemSelectWindow>();
        return selWnd;
    }

    public virtual void Init(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, EquipListResponsePacket eqListPacket, string title, string backBtnLabel, string okBtnLabel)
    {
        m_ReturnFunc = func;
        m_LeftTitleLabel.text = title;
        m_BackButtonLabel.text = backBtnLabel;
        m_OKButtonLabel.text = okBtnLabel;
        m_DispItemList = dispItemList;
        m_EqListPacket = eqListPacket;
        StartCoroutine(InitTask());
    }

    public virtual void InitMsgWnd(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, string title, string backBtnLabel, string okBtnLabel, string leftMsg, string rightMsg)
    {
        m_ReturnFunc = func;
        m_LeftTitleLabel.text = title;
        m_BackButtonLabel.text = backBtnLabel;
        m_OKButtonLabel.text = okBtnLabel;
        if(m_LeftMsgLabel != null)
        {
            m_LeftMsgLabel.text = leftMsg;
        }
        if(m_RightMsgLabel != null)
        {
            m_RightMsgLabel.text = rightMsg;
        }
        // m_EqListPacket is left untouched here, so UpdateBar chooses its branch by whatever value
        // the field already holds.
        m_DispItemList = dispItemList;
        StartCoroutine(InitTask());
    }

    protected virtual IEnumerator InitTask()
    {
        m_isBackKey = false;
        // Resets to the first page before CreateBar recomputes MaxPage from the list length.
        m_BarPageCtrl.NowPage = 1;
        m_BarPageCtrl.MaxPage = 1;
        CommonUtilBase.CreateConnectDialog();
        CommonUtilBase.DeleteConnectDialog();
        GetItemUniInfo();
        CreateBar();
        m_isBackKey = true;
        // Rebuilds focus now that the bars exist, so the bars come first in focus order.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        yield return null;
    }

    protected virtual void GetItemUniInfo()
    {
        m_WepUniDict.Clear();
        m_ClothUniDict.Clear();
        foreach (var bag in m_DispItemList)
        {
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
            // The armor check and the weapon check are separate ifs, so a bag that matches both
            // gets an entry in each dictionary.
            if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {
                m_ClothUniDict.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(bag));
            }

            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || item.itemsubKind == 42)
            {
                m_WepUniDict.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(bag));
            }
        }
    }
    protected virtual void CreateBar()
    {
        // Clears any bars from an earlier Init before a new pool of MAX_BAR_COUNT bars is created;
        // the created list arrives through the second callback.
        m_ScrollBarPanel.AllBarDestroy();
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
        {
        }, (list) =>
        {
            m_BarList = list;
        }, MAX_BAR_COUNT, ItemBarBase.ResPath, this);
        m_BarPageCtrl.CalcMaxPage(m_DispItemList.Count, MAX_BAR_COUNT);
        UpdateBar();
    }

    protected virtual void UpdateBar()
    {
        // Start index of the page, e.g. NowPageAsIdx 1 gives 10; with 13 bags, bars 0 to 2 show
        // bags 10 to 12 and bars 3 to 9 are hidden.
        int dispListidx = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;
        foreach (var bar in m_BarList)
        {
            if (dispListidx >= m_DispItemList.Count)
            {
                bar.gameObject.SetActive(false);
                continue;
            }
            bar.SetItem(m_DispItemList[dispListidx]);

            if (m_EqListPacket != null)
            {
                // Marks a bar as equipped when its unique number appears in the packet's
                // inEquipItemList.
                var idx = Array.FindIndex(m_EqListPacket.inEquipItemList, uniqueNo => { return uniqueNo == m_DispItemList[dispListidx].itemUniqueNo; });
                bar.Emark.enabled = idx >= 0;
                bar.gameObject.SetActive(true);

                ItemElement newItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DispItemList[dispListidx].itemNo);
                if (newItem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                {
                    // The indexer expects GetItemUniInfo to have added this key, which holds
                    // because both use the same kind tests on the same list.
                    bar.SetClothUniqueInfo(m_DispItemList[dispListidx], m_ClothUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                }

                if (newItem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || newItem.itemsubKind == 42)
                {
                    bar.SetWeaponUniqueInfo(m_DispItemList[dispListidx], m_WepUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                }               
            }
            else
            {
                // This branch runs only when m_EqListPacket is null, as it always is after
                // InitMsgWnd, so no item is marked as equipped.
                bar.Emark.enabled = false;
                bar.gameObject.SetActive(true);

                ItemElement newItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DispItemList[dispListidx].itemNo);
                if (newItem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                {
                    bar.SetClothUniqueInfo(m_DispItemList[dispListidx], m_ClothUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                }

                if (newItem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || newItem.itemsubKind == 42)
                {
                    bar.SetWeaponUniqueInfo(m_DispItemList[dispListidx], m_WepUniDict[m_DispItemList[dispListidx].itemUniqueNo]);
                }
            }

            // Every shown bar is reset to normal color, and then bar 0 is highlighted below.
            bar.ChangeNormalColor();

            ++dispListidx;
        }
        m_ScrollBarPanel.ScrollReset(false);
        // Bar 0 is highlighted even when the page has no items and it is hidden.
        m_BarList[0].ChangeSelectColor();
        m_NowSelectBar = m_BarList[0];
        SetDesc();
    }

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        // Dispatch is by the clicked object's name, matched against three constant names.
        if (name == Constants.OK_BUTTON) ClickOK();
        if (name == Constants.BACK_BUTTON) ClickBack();
        if (name == Constants.IS_ITEM_BUTTON) ClickBar(component);
    }

    public override void OnBackKey()
    {
        if (m_isBackKey == false)
        {
            return;
        }
        ClickBack();
    }

    protected virtual void ClickOK()
    {
        // Passes the highlighted bar's bag with true; ClickBack passes the same bag with false, so
        // the caller tells OK from Back only by the bool.
        m_ReturnFunc(true, m_NowSelectBar.ItemInfo);
    }

    protected virtual void ClickBack()
    {
        m_ReturnFunc(false, m_NowSelectBar.ItemInfo);
    }

    protected virtual void ClickBar(GameObject component)
    {
        m_BarClickFunc(component);
    }

    protected virtual void SetDesc()
    {
        m_DispItemBarBase.SetItemInfo(m_NowSelectBar.ItemInfo);
        // A bag may appear in both dictionaries, so both detail setters can run for one item.
        if (m_WepUniDict.ContainsKey(m_NowSelectBar.ItemInfo.itemUniqueNo))
        {
            m_DispItemBarBase.SetWeaponUniInfo(m_NowSelectBar.ItemInfo, m_WepUniDict[m_NowSelectBar.ItemInfo.itemUniqueNo]);
        }

        if (m_ClothUniDict.ContainsKey(m_NowSelectBar.ItemInfo.itemUniqueNo))
        {
            m_DispItemBarBase.SetClothUniInfo(m_NowSelectBar.ItemInfo, m_ClothUniDict[m_NowSelectBar.ItemInfo.itemUniqueNo]);
        }
        // The right-hand title and description text are filled in asynchronously, when the
        // coroutine calls back with the item's name and desc.
        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.ItemInfo, 0, (arg1) =>
        {
            m_RightTitleLabel.text = arg1.name;

            m_ItemDescPanel.DescText = arg1.desc;
        }));
    }

    private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// Focus order: item bars, page controls, OK button, description panel parts, then Back button;
	/// the buttons are added through their labels' parent objects.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		foreach(ItemBarBase bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.AddRange(m_BarPageCtrl.GetFocusObjList());
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		objList.AddRange(m_ItemDescPanel.GetFocusObjList());
		objList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
