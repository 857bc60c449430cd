/*
 * A modal window that lists every item element whose sub-kind is GranrTrophy, with one bar per
 * element paired with the player's matching bag if there is one. Create builds the window and then
 * calls Init, which relies on the list and prefab set up in Awake. Selecting a bar highlights it
 * and loads its description through a coroutine, during which a connect dialog blocks button
 * clicks. Enter passes the current selection to the result callback; Close and the back key pass
 * the selection the window opened with. Either way, the window then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ElementGranrItemSelectWindow : UiPanelControl
{
	private readonly string SELECT_METHOD_NAME			= "ItemSelectEvent";

	/// <summary>
	/// This grey is applied to the Enter button when the selected row has no bag and Enter is
	/// disabled.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR			= new Color32(121, 121, 121, 255);

	private readonly Vector3 DEFAULT_PANEL_POS			= new Vector3(-12.5f, -55, 0);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE	= new Vector4(0, 0, 450, 320);

	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	[SerializeField]
	private UILabel m_EnterButtonLabel;
	[SerializeField]
	private GameObject m_EnterButtonObj;
	[SerializeField]
	private UISlicedSprite m_EnterButtonBack;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	private List<ElementGranrUseItemBar> m_BarList;
	private GameObject m_BarPrefab;

	private ElementGranrUseItemBar m_SelectBar;
	[SerializeField] 
	private ItemDescPanel m_ItemDescPanel;

	/// <summary>
	/// m_DefSelectBag is what the caller gets back on Close or back, so the caller's choice stays
	/// unchanged; m_SelectBag follows each selection, may be null, and is what Enter returns.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_DefSelectBag;
	private InventoryListResponsePacket.Bag? m_SelectBag;
	private ItemElement m_Element;

	/// <summary>
	/// Each exit path calls this once and then destroys the window.
	/// </summary>
	private System.Action<InventoryListResponsePacket.Bag?> m_Result;

	// Focus
	private UIFocusableComponent m_FocusCom;

	[SerializeField]
	private Transform itemIconRoot;
	private ItemIcon itemIcon;


	public static ElementGranrItemSelectWindow Create(System.Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
	{
		ElementGranrItemSelectWindow window
			= CommonApiBase.CreateUi("ElementGranrItemSelectWindow", "ElementGranrItemSelectWindow").
				GetComponent<ElementGranrItemSelectWindow>();
		
		window.Init(res, in_items, in_selectItem);

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		m_LeftTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.SELECT_ITEM_TITLE);
		m_RightTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DECIDE);

		m_BarList	= new List<ElementGranrUseItemBar>();
		m_BarPrefab	= (GameObject)Resources.Load("ElementGranrItemBar");

		// Clicks on objects without an ElementGranrUseItemBar component are ignored.
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar) 
		{
			ElementGranrUseItemBar element = bar.GetComponent<ElementGranrUseItemBar>();

			if(element != null)
				SelectExec(element);
		};

		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	/// <summary>
	/// Lists every element ore (GranrDelegate) with the stack of it in in_items, or none when the
	/// player has none, and selects the row of in_selectItem (the first row when it is null).
	/// </summary>
	private void Init(System.Action<InventoryListResponsePacket.Bag?> res, InventoryListResponsePacket.Bag[] in_items, InventoryListResponsePacket.Bag? in_selectItem)
	{
		m_Result = res;
		m_DefSelectBag = in_selectItem;
		m_SelectBag = in_selectItem;

		foreach (ItemElement ele in GlobalResources.GLOBAL_RESOURCES.itemData.FindAll(GranrDelegate))
		{
			InventoryListResponsePacket.Bag? bag = null;
			// The first bag with a matching itemNo wins and any further stacks of the same item
			// are skipped; with no match, bag stays null and the bar shows as not owned.
			foreach (InventoryListResponsePacket.Bag item in in_items)
			{
				if (item.itemNo == ele.itemNo)
				{
					bag = item;
					break;
				}
			}
			GameObject obj = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
			m_ScrollBarPanel.AddBar(obj);
			ElementGranrUseItemBar bar = obj.GetComponent<ElementGranrUseItemBar>();
			bar.SetInfo(bag, ele);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.ScrollReset();

		// Focus is set after the bars exist, because the focus list includes every bar.
		SetFocus();
		ElementGranrUseItemBar first = null;
		// The first bar is the default, and any bar whose itemNo equals in_selectItem's replaces
		// it; with bars for items 1, 2 and 3 and in_selectItem itemNo 2, first goes from bar 1 to
		// bar 2.
		foreach (ElementGranrUseItemBar bar in m_BarList)
		{
			if (first == null || (in_selectItem != null && bar.Element.itemNo == in_selectItem.Value.itemNo))
			{
				first = bar;
			}
		}
		if (first != null)
		{
			SelectExec(first);
		}
	}

	private void SelectExec(ElementGranrUseItemBar in_bar)
	{
		// Un-highlighting the previous bar first keeps only one row coloured as selected.
		if (m_SelectBar != null)
			m_SelectBar.ChangeColor(false);

		in_bar.ChangeColor(true);

		m_SelectBag	    = in_bar.Bag;
		m_Element		= in_bar.Element;
		m_SelectBar		= in_bar;

		DetailUpdate(m_SelectBag, m_Element);

		// Focus jumps to Enter only for an owned item, because Enter is disabled otherwise.
		if (m_SelectBag != null && m_FocusCom != null)
			m_FocusCom.SelectObject(m_EnterButtonObj, false);
	}

	private void DetailUpdate(InventoryListResponsePacket.Bag? in_item, ItemElement in_ele)
	{
		InventoryListResponsePacket.Bag reqItem;
		if (in_item != null)
		{
			reqItem = in_item.Value;

			m_EnterButtonObj.GetComponent<Collider>().enabled = true;
			m_EnterButtonBack.color = Color.white;
			m_EnterButtonLabel.color = Color.white;
		}
		else
		{
			// An unowned element still gets a description by building a zero-count bag with its
			// itemNo.
			reqItem = new InventoryListResponsePacket.Bag();
			reqItem.itemNo = in_ele.itemNo;
			reqItem.itemCount = 0;

			m_EnterButtonObj.GetComponent<Collider>().enabled = false;
			m_EnterButtonBack.color = OFF_BUTTON_COLOR;
			m_EnterButtonLabel.color = OFF_BUTTON_COLOR;
		}

		// Bag is a value type (it is used as Nullable), so clearing these fields on reqItem leaves
		// m_SelectBag untouched.
		reqItem.itemUniqueNo = 0;

		reqItem.locked = false;

		// The dialog stays up until the description callback deletes it, and OnChildClick ignores
		// clicks while it exists.
		CommonUtilBase.CreateConnectDialog();

		StartCoroutine(ItemDescription.SetDescription(reqItem, 0,
				delegate (ItemDescription.ItemDescInfo dec)
				{
					m_ItemDescPanel.DescText = dec.desc;
					m_ItemNameLabel.text = dec.name;
					itemIcon.SetItemInfo(in_ele);

					CommonUtilBase.DeleteConnectDialog();
				},
				false, false, false));
	}

	public override void OnChildClick(GameObject component)
	{
		if (ConnectingDialogBase.IsExist)
			return;

		switch (component.name)
		{
			case "EnterButton":
				// m_SelectBag may be null here only if Enter was clicked without a collider check,
				// since DetailUpdate disables Enter for empty rows.
				m_Result(m_SelectBag);
				DestroyImmediate(gameObject);
				break;

			case "CloseButton":
				m_Result(m_DefSelectBag);
				DestroyImmediate(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open; otherwise it behaves like Close.
		if (OverlayUiPanelControl.isExist)
			return;

		m_Result(m_DefSelectBag);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
															UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	/// <summary>
	/// Focus order is every bar, the close button (the label's parent object), the description
	/// panel's focusable objects, and finally Enter.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();

		foreach (ElementGranrUseItemBar bar in m_BarList)
		{
			retList.Add(bar.gameObject);
		}

		retList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		retList.AddRange(m_ItemDescPanel.GetFocusObjList());

		retList.Add(m_EnterButtonObj);

		return retList;
	}

	private static bool GranrDelegate(ItemElement item)
	{
		// This is the filter Init passes to FindAll to choose which item elements get bars.
		return item.itemsubKind == (int)ItemElementBase.NewItemKind.GranrTrophy;
	}
}
