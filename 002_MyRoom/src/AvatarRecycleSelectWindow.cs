using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_BagNameTextLabel;
	[SerializeField]
	private UILabel m_ReferencesButtonLabel;
	[SerializeField]
	private UILabel m_ExchangeButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_MessageTextLabel;
	[SerializeField]
	private UILabel m_MaterialLabel;
	[SerializeField]
	private UILabel m_MaterialCountLabel;
	[SerializeField]
	private GameObject m_ExchangeButtonObj;
	[SerializeField]
	private UISlicedSprite m_ExchangeButtonBack;

	/// <summary>
	/// Index in the left list of the bar last moved into the selection, or -1 for none; UpdateFocus
	/// clamps it to the list size and moves focus to the bar now at that position.
	/// </summary>
	private int leftSelectBarIndex = -1;

	[SerializeField]
	private ScrollBarPanelInfo m_AvatarScrollBarPanel;
	private ScrollBarList<ItemInfoBar> m_AvatarBarList;
	private const string barPath = "ui/AvatarRecycle/AvatarRecycleItemBar";
	private ItemInfoBar m_NotExistBar;

	/// <summary>
	/// Size of m_CurrentItems after the previous UpdateCurrentItemList call. It starts at -1, so
	/// the first non-empty list (for example 5 items, |-1-5| = 6) always passes the resize check.
	/// </summary>
	private int prevCurrentItemCount = -1;

	[SerializeField]
	private ScrollBarPanelInfo m_SelectScrollBarPanel;
	private ScrollBarList<ItemInfoBar> m_SelectBarList;
	private ItemInfoBar m_NotSelectedBar;

	/// <summary>
	/// Index in the right list of the bar last removed from the selection, or -1; it is used by
	/// UpdateFocus in the same way as leftSelectBarIndex.
	/// </summary>
	private int rightSelectBarIndex = -1;

	/// <summary>
	/// Init fills the bag and warehouse candidate lists. m_CurrentItems is the list the left panel
	/// shows: one of those candidates minus whatever is already selected. m_SelectMaterialItems
	/// holds the chosen materials and is cleared only by AllInitTask.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_BagAvaItems;
	private List<InventoryListResponsePacket.Bag> m_WareAvaItems;
	private List<InventoryListResponsePacket.Bag> m_CurrentItems;
	private List<InventoryListResponsePacket.Bag> m_SelectMaterialItems;

	/// <summary>
	/// Chooses whether m_CurrentItems is built from bag or warehouse candidates; only BagKindChange
	/// flips it.
	/// </summary>
	private bool isBagList = true;

	/// <summary>
	/// Number of materials a recycle needs. It stays 5 unless Awake finds a constant-data entry
	/// that overrides it.
	/// </summary>
	private int m_RecycleNeedAvatarCount = 5;

	private SpringPosition m_SpringPos;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Called with Cancel on back, or with NO when the confirm window returns neither Cancel nor
	/// OK; the OK path keeps the window open instead.
	/// </summary>
	private Action<GameConstants.WindowResult> m_Result;

	public AvatarRecycleSelectWindow()
	{
	}

	/// <summary>
	/// Instantiates the panel prefab and stores the callback. Awake has already run on
	/// instantiation, so the lists exist before the caller gets the component.
	/// </summary>
	public static AvatarRecycleSelectWindow Create(Action<GameConstants.WindowResult> result)
	{
		var component = CommonApiBase.CreateUi("ui/AvatarRecycle/AvatarRecycle_Panel", "AvatarRecycle_Panel").GetComponent<AvatarRecycleSelectWindow>();
		component.m_Result = result;
		return component;
	}

	/// <summary>
	/// Adding UiComponentControl to each button's parent routes their clicks to OnChildClick. Init
	/// runs here, after Awake has created the lists and focus component it uses.
	/// </summary>
	private void Start()
	{
		m_ReferencesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ExchangeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		Init();
	}

	protected override void Awake()
	{
		base.Awake();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_TITLE_ITEM);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eALLY_WITHDRAW_TITLE_WAREHOUSE);

		// The first value of the entry is parsed as an int; int.Parse throws if it is not numeric.
		var elem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_NEED_AVATAR_COUNT);
		if (elem != null)
		{
			m_RecycleNeedAvatarCount = int.Parse(elem.value[0]);
		}

		m_BagNameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.eBAG_ITEM);
		m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCHANGE_BAG_BUTTON_WAREHOUSE_VIEW);
		m_ExchangeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_BUTTON_EXECUTE);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eBUTTON_NAME_BACK_TO_MY_PAGE);
		m_MessageTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_NEED_MATERIAL_INFORMATION), m_RecycleNeedAvatarCount);
		m_MaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_LABEL_SELECT_MATERIAL);
		m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_SELECT_COUNT_LABEL), 0, m_RecycleNeedAvatarCount);

		// Each list gets a scroll callback that refills visible bars from a top index, and a click
		// callback that moves the item between lists.
		m_AvatarScrollBarPanel.BarScrollFunc = UpdateAvatarPanel;
		m_AvatarBarList = new ScrollBarList<ItemInfoBar>();
		m_AvatarBarList.BarClickFunc = (bar) => {BagBarSelectExec(bar);};
		m_AvatarBarList.Initialize(m_AvatarScrollBarPanel);

		m_SelectScrollBarPanel.BarScrollFunc = UpdateSelectPanel;
		m_SelectBarList = new ScrollBarList<ItemInfoBar>();
		m_SelectBarList.BarClickFunc = (bar) => {SelectBarSelectExec(bar);};
		m_SelectBarList.Initialize(m_SelectScrollBarPanel);

		m_BagAvaItems = new List<InventoryListResponsePacket.Bag>();
		m_WareAvaItems = new List<InventoryListResponsePacket.Bag>();
		m_CurrentItems = new List<InventoryListResponsePacket.Bag>();

		m_SelectMaterialItems = new List<InventoryListResponsePacket.Bag>();

		// Must come after both bar lists are initialized, because GetFocusObjList reads their
		// focus lists.
		SetFocus();
	}

	/// <summary>
	/// Runs after the confirm window reports OK. It reloads inventory through InitExec, then clears
	/// the selection before Init so items that were just used are not carried over.
	/// </summary>
	private System.Collections.IEnumerator AllInitTask()
	{
		// Connect生成
		CommonUtilBase.CreateConnectDialog();
		yield return CreateWindowManager.m_inst.InitExec();
		m_SelectMaterialItems.Clear();
		Init();

		// Connect削除
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Rebuilds both candidate lists from the manager's current inventory, then rebuilds the left
	/// bars, the right placeholder and all labels.
	/// </summary>
	private void Init()
	{
		CommonUtilBase.CreateConnectDialog();

		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];

		m_BagAvaItems.Clear();
		bags = CreateWindowManager.m_inst.GetBagItems();

		for (int i = 0; i < bags.Length; i++)
		{
			// Slots with a non-positive unique or item number are treated as empty and skipped.
			if (bags[i].itemUniqueNo <= 0 || bags[i].itemNo <= 0)
				continue;

			// Bag items that are locked or equipped are excluded; the warehouse loop below checks
			// only the lock.
			if (bags[i].locked || CreateWindowManager.m_inst.IsEquip(bags[i].itemUniqueNo))
				continue ;

			// Items already in the selection stay out of the candidates.
			if (m_SelectMaterialItems.Exists((item) => item.itemUniqueNo == bags[i].itemUniqueNo))
				continue;

			var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);

			// Items flagged isRecycle are skipped, and only item kinds 6 or 7 are kept.
			if (itemElem.isRecycle)
				continue;

			if (itemElem.itemKind != 6 && itemElem.itemKind != 7)
				continue;

			m_BagAvaItems.Add(bags[i]);
		}

		m_WareAvaItems.Clear();
		bags = CreateWindowManager.m_inst.GetWarehouseItems();

		for (int i = 0; i < bags.Length; i++)
		{
			if (bags[i].itemUniqueNo <= 0 || bags[i].itemNo <= 0)
				continue;

			if (bags[i].locked)
				continue ;

			if (m_SelectMaterialItems.Exists((item) => item.itemUniqueNo == bags[i].itemUniqueNo))
				continue;

			var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);

			if (itemElem.isRecycle)
				continue;

			if (itemElem.itemKind != 6 && itemElem.itemKind != 7)
				continue;

			m_WareAvaItems.Add(bags[i]);
		}

		// Creates one bar per bag candidate with an empty per-bar callback. UpdateInfo then fills
		// their contents and resizes when the current list differs.
		m_AvatarBarList.CreateAndSetBar(
			(bar, i) =>
			{
			}
			, m_BagAvaItems.Count, Module.gxm<string>(2307106805u));

		// Empties the right list and shows its placeholder bar.
		CreateNoSelectedBar();

		UpdateInfo();

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Writes items into visible bars from startIndex onward. With topIndex 3, four bars and five
	/// items, bars 1 and 2 get items 3 and 4, and the loop stops at the third bar after resetting
	/// only its mark and select state.
	/// </summary>
	private void UpdateAvatarPanel(int startIndex)
	{
		if (m_CurrentItems.Count <= 0)
			return;

		// Once the selection is full, every left bar is disabled so no more items can be picked.
		var isExecutable = m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount;

		foreach (var script in m_AvatarBarList.list)
		{
			script.SetEquipMark(false, string.Empty, Color.white, Color.white);
			if (isExecutable)
			{
				script.DisableSelect(StringTable.GetStringTable(StringTable.TableData.eBUTTON_NAME_SELECT));
			}
			else
			{
				script.EnableSelect();
			}

			if (startIndex >= m_CurrentItems.Count)
				break;

			var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_CurrentItems[startIndex].itemNo);
			script.SetBag(m_CurrentItems[startIndex]);
			script.SetLabel(itemElem.jpName, string.Empty);

			startIndex++;
		}
	}

	/// <summary>
	/// Returns early when nothing is selected, so the placeholder bar is left as it is.
	/// </summary>
	private void UpdateSelectPanel(int startIndex)
	{
		if (m_SelectMaterialItems.Count <= 0)
			return;

		foreach (var script in m_SelectBarList.list)
		{
			script.SetEquipMark(false, string.Empty, Color.white, Color.white);

			if (startIndex >= m_SelectMaterialItems.Count)
				break;

			var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectMaterialItems[startIndex].itemNo);
			script.SetBag(m_SelectMaterialItems[startIndex]);
			script.SetLabel(itemElem.jpName, string.Empty);
			
			startIndex++;
		}
	}

	/// <summary>
	/// Builds the visible list from the active candidate list. A selected entry is shown with its
	/// count reduced by the selected count (for example, 3 held and 1 selected shows 2) and hidden
	/// when the counts are equal.
	/// </summary>
	private void UpdateCurrentItemList()
	{
		m_CurrentItems.Clear();

		List<InventoryListResponsePacket.Bag> baseItems = null;
		if (isBagList)
			baseItems = m_BagAvaItems;
		else
			baseItems = m_WareAvaItems;

		foreach (var item in baseItems)
		{
			var itemInfo = item;
			var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
			var index = m_SelectMaterialItems.FindIndex((it) => it.itemUniqueNo == itemInfo.itemUniqueNo);
			if (index >= 0)
			{
				var tmpItem = new InventoryListResponsePacket.Bag();
				tmpItem = itemInfo;
				tmpItem.itemCount -= m_SelectMaterialItems[index].itemCount;

				if (m_SelectMaterialItems[index].itemCount != itemInfo.itemCount)
				{
					m_CurrentItems.Add(tmpItem);
				}
			}
			else
			{
				m_CurrentItems.Add(itemInfo);
			}
		}

		if (m_CurrentItems.Count > 0)
		{
			// Resizes the bar list only when the count changed by 2 or more, was 0, or is now 1. A
			// one-step change from a single click, such as 4 to 3, keeps the bars already added or
			// removed by the click handlers.
			if (Mathf.Abs(prevCurrentItemCount - m_CurrentItems.Count) >= 2 || prevCurrentItemCount == 0 || m_CurrentItems.Count == 1)
			{
				m_AvatarBarList.SetBarSpaceSize(Module.gxo<string>(2296199095u), m_CurrentItems.Count);
			}
		}
		else
		{
			// With no visible items, the left list is replaced by its placeholder bar.
			CreateNotExistBar();
		}

		prevCurrentItemCount = m_CurrentItems.Count;
	}

	/// <summary>
	/// The item list must be rebuilt first, because the panel refresh reads m_CurrentItems.
	/// </summary>
	private void UpdateInfo()
	{
		UpdateCurrentItemList();
		UpdateAvatarPanel(m_AvatarScrollBarPanel.BarRoot.topIndex);

		UpdateSelectPanel(m_SelectScrollBarPanel.BarRoot.topIndex);

		m_MaterialCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.eAVATAR_RECYCLE_SELECT_COUNT_LABEL), m_SelectMaterialItems.Count, m_RecycleNeedAvatarCount);

		// A full selection enables the exchange button's collider and colors. Clearing both
		// indices lets UpdateFocus keep the exchange button selected.
		if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount)
		{
			m_ExchangeButtonObj.GetComponent<Collider>().enabled = true;
			m_ExchangeButtonBack.color = Color.white;
			m_ExchangeButtonLabel.color = Color.white;
			m_MaterialCountLabel.color = Color.red;

			leftSelectBarIndex = -1;
			rightSelectBarIndex = -1;

			m_FocusCom.SelectObject(m_ExchangeButtonObj, false);
		}
		else
		{
			m_ExchangeButtonObj.GetComponent<Collider>().enabled = false;
			m_ExchangeButtonBack.color = Color.gray;
			m_ExchangeButtonLabel.color = Color.gray;
			m_MaterialCountLabel.color = Color.white;
		}

		UpdateFocus();
	}

	/// <summary>
	/// Destroys every left bar, then creates the placeholder once and reuses it on later calls
	/// while the reference is still held.
	/// </summary>
	private void CreateNotExistBar()
	{
		m_AvatarBarList.AllBarDestroy();

		if (m_NotExistBar == null)
		{
			m_NotExistBar = CommonApiBase.CreateUi(m_AvatarBarList.BarRoot.name, Module.gxp<string>(3749810152u), true).GetComponent<ItemInfoBar>();
			m_NotExistBar.gameObject.name = Module.gxm<string>(1237433982u);
			m_AvatarBarList.AddBar(m_NotExistBar);
		}

		m_NotExistBar.SetOffMode();
		m_NotExistBar.gameObject.SetActive(true);
		m_AvatarBarList.ScrollReset();
	}

	/// <summary>
	/// Clearing the reference makes the next CreateNotExistBar build a new placeholder.
	/// </summary>
	private void DestroyNotExistBar()
	{
		if (m_NotExistBar != null)
		{
			m_AvatarBarList.DestroyBar(m_NotExistBar);
			m_NotExistBar = null;
		}
	}

	private void CreateNoSelectedBar()
	{
		m_SelectBarList.AllBarDestroy();
		// Built under the selection list's bar root and registered with the selection list.
		if (m_NotSelectedBar == null)
		{
			m_NotSelectedBar = CommonApiBase.CreateUi(m_SelectBarList.BarRoot.name, Module.gxl<string>(2282863782u), true).GetComponent<ItemInfoBar>();
			m_NotSelectedBar.gameObject.name = Module.gxn<string>(3870059932u);
			m_SelectBarList.AddBar(m_NotSelectedBar);
		}
		m_NotSelectedBar.SetOffMode();
		m_NotSelectedBar.gameObject.SetActive(true);
		m_SelectBarList.ScrollReset();
	}

	private void DestroyNoSelectedBar()
	{
		if (m_NotSelectedBar != null)
		{
			m_SelectBarList.DestroyBar(m_NotSelectedBar);
			m_NotSelectedBar = null;
		}
	}

	/// <summary>
	/// Moves a clicked left item into the selection. The right placeholder is removed first, even
	/// when the selection is already full and the method returns.
	/// </summary>
	private void BagBarSelectExec(GameObject _bar)
	{
		ItemInfoBar selfBar = null;

		rightSelectBarIndex = -1;
		DestroyNoSelectedBar();

		selfBar = _bar.GetComponent<ItemInfoBar>();

		if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount)
			return;

		// The bar's index is taken before it is destroyed, so focus later lands on the bar that
		// takes its place.
		leftSelectBarIndex = m_AvatarBarList.FindIndex(selfBar);
		m_AvatarBarList.DestroyBar(selfBar);

		m_SelectMaterialItems.Add(selfBar.Bag);

		// A new right bar is appended and scrolled to the bottom; UpdateSelectPanel fills it with
		// the item.
		m_SelectBarList.CreateAddBar(Module.gxl<string>(2282863782u));
		m_SelectBarList.RepositionBottom();

		UpdateInfo();
	}

	/// <summary>
	/// Moves a clicked selected item back to the left list. This mirrors BagBarSelectExec,
	/// including recording the bar's index for focus.
	/// </summary>
	private void SelectBarSelectExec(GameObject bar)
	{
		var selfBar = bar.GetComponent<ItemInfoBar>();

		m_SelectMaterialItems.Remove(selfBar.Bag);

		leftSelectBarIndex = -1;
		rightSelectBarIndex = m_SelectBarList.FindIndex(selfBar);
		m_SelectBarList.DestroyBar(selfBar);

		// The left placeholder is removed before a bar is added back to that list.
		DestroyNotExistBar();

		m_AvatarBarList.CreateAddBar(Module.gxo<string>(2296199095u));

		// Keeps the left scroll position while items remain selected; an empty selection brings
		// back the right placeholder.
		if (m_SelectMaterialItems.Count > 0)
		{
			m_AvatarBarList.RepositionHoldScroll();
		}
		else
		{
			CreateNoSelectedBar();
		}

		UpdateInfo();
	}

	/// <summary>
	/// Handles the three buttons by the clicked object's name. Both focus indices are reset first,
	/// so focus is not moved onto a bar.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		rightSelectBarIndex = -1;
		leftSelectBarIndex = -1;

		string name = component.name;

		if (name == Module.gxm<string>(555273192u))
		{
			m_Result (GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else if (name == Module.gxp<string>(1730419008u))
		{
			// The exchange button has no effect until the selection is full.
			if (m_SelectMaterialItems.Count >= m_RecycleNeedAvatarCount)
			{
				// Hides this window and opens the confirm window with a copy of the selection.
				// Cancel shows this window again, OK shows it and reloads everything, and any
				// other result reports NO and destroys it.
				this.gameObject.SetActive(false);
				AvatarRecycleEnterWindow.Create(
					(res) =>
					{
						if( res == GameConstants.WindowResult.Cancel )
						{
							this.gameObject.SetActive(true);
						}
						else if( res == GameConstants.WindowResult.OK )
						{
							this.gameObject.SetActive(true);

							StartCoroutine(AllInitTask());
						}
						else
						{
							m_Result (GameConstants.WindowResult.NO);
							UnityEngine.Object.Destroy(this.gameObject);
						}
					}
					,m_SelectMaterialItems.ToArray());
			}
		}
		else if (name == Module.gxl<string>(3488848519u))
		{
			// Resets scrolling after the switch so the new list starts at its top.
			BagKindChange();
			m_AvatarBarList.ScrollReset();
		}
	}

	/// <summary>
	/// Switches between the bag and warehouse candidates and sets the button label to name the
	/// other view. The left placeholder is destroyed so UpdateInfo can recreate it when needed.
	/// </summary>
	private void BagKindChange()
	{
		isBagList = !isBagList;

		if (!isBagList)
			m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCHANGE_BAG_BUTTON_BAG_VIEW);
		else
			m_ReferencesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCHANGE_BAG_BUTTON_WAREHOUSE_VIEW);

		DestroyNotExistBar();

		UpdateInfo();
	}

	/// <summary>
	/// The back key is ignored while an overlay panel exists.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_Result (GameConstants.WindowResult.Cancel);
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Creates the focus component from the button and bar objects and lets both bar lists move
	/// focus through it.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		m_AvatarBarList.SetFocusMoveAction(m_FocusCom);
		m_SelectBarList.SetFocusMoveAction(m_FocusCom);
		UpdateFocus();
	}

	/// <summary>
	/// The order here sets the focus sequence: references button, left bars, right bars, exchange
	/// button, then back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.Add(m_ReferencesButtonLabel.transform.parent.gameObject);
		objList.AddRange(m_AvatarBarList.GetFocusList());
		objList.AddRange(m_SelectBarList.GetFocusList());
		objList.Add(m_ExchangeButtonObj);
		objList.Add(m_BackButtonLabel.transform.parent.gameObject);
		return objList;
	}

	/// <summary>
	/// Rebuilds the focusable parts from the current bars, since bars are created and destroyed on
	/// every move. It keeps the current selection unless a stored index names a bar; for example,
	/// an index of 4 with 4 bars is clamped to 3.
	/// </summary>
	private void UpdateFocus()
	{
		GameObject targetObj = m_FocusCom.selectedObject;

		m_FocusCom.SetParts(GetFocusObjList(), true);

		if (leftSelectBarIndex >= 0)
		{
			if (leftSelectBarIndex >= m_AvatarBarList.listCount)
				leftSelectBarIndex = m_AvatarBarList.listCount - 1;
			targetObj = m_AvatarBarList.GetBarObject(leftSelectBarIndex);
		}
		else if (rightSelectBarIndex >= 0)
		{
			if (rightSelectBarIndex >= m_SelectBarList.listCount)
				rightSelectBarIndex = m_SelectBarList.listCount - 1;
			targetObj = m_SelectBarList.GetBarObject(rightSelectBarIndex);
		}

		if (targetObj != null)
		{
			m_FocusCom.SelectObject(targetObj, false);
		}

		UpdateFocusLink();
	}

	/// <summary>
	/// Resets the item links, then links each bar list's edges to the references button and the
	/// exchange button.
	/// </summary>
	private void UpdateFocusLink()
	{
		m_FocusCom.ResetItemLinkElem();

		m_AvatarBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
		m_SelectBarList.SetFocusLink(m_FocusCom, m_ReferencesButtonLabel.transform.parent.gameObject, m_ExchangeButtonObj);
	}
}
