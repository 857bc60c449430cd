/*
 * Shows the crystal case contents as a paged list of bars and routes clicks on them into detail
 * views, slot expansion or NPC selection states. InitInfo builds an ordered list mixing crystal
 * entries, an optional empty-slot entry and an optional expand marker. PageUpdate then runs
 * PageUpdateTask, which fetches weapon and clothing details for the current slice and creates one
 * bar per entry. Clicks arrive through OnChildClick and are dispatched either by object name or by
 * the CrystalItemInfoBar attached to each bar. The shared m_backEventSkip flag makes OnBackKey do
 * nothing while pages rebuild or overlays are open; Create stores the result callback, and the
 * caller still has to run InitInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalCaseSelectMenu : UiPanelControl
{
	/// <summary>
	/// Npc puts a selectable empty-slot entry first when the case has room. Main appends the expand
	/// entry and shows an item's details on click. Npc is the first member, so its value is 0,
	/// which ChangeReInitReInitMainWindow relies on.
	/// </summary>
	public enum MenuMode
	{
		Npc,
		Main,
		ItemUse
	}

	/// <summary>
	/// Marker object placed in the meta list so PageUpdateTask can tell the expand row apart from
	/// crystal entries; its property is not read anywhere in this class.
	/// </summary>
	private class ExpandInfo
	{
		public int dummy { get; set; }
	}

	[SerializeField]
	private UILabel m_leftTitleLabel;

	[SerializeField]
	private UILabel m_rightTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_amountLabel;

	[SerializeField]
	private UILabel m_descMessageButtonLabel;

	[SerializeField]
	private ItemDescPanel m_itemDescPanel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UIButton m_descMessageButton;

	[SerializeField]
	private UITextButton m_detailButton;

	[SerializeField]
	private UITextButton m_synthesisButton;

	[SerializeField]
	private GameObject m_descMessageButton2;

	[SerializeField]
	private GameObject m_buttonMode1;

	[SerializeField]
	private GameObject m_buttonMode2;

	[SerializeField]
	private GameObject m_synthesisMode;

	[SerializeField]
	private GameObject m_detailMode;

	[SerializeField]
	private ItemBarBase m_itemBar;

	[SerializeField]
	private ItemDescPanel m_detailDescPanel;

	[SerializeField]
	private PullDownListButton m_PullDownListButton;

	private CrystalCaseManager.PullDownCategory m_NowCategory;

	[SerializeField]
	private PullDownListButton m_PullDownSortListButton;

	private CrystalCaseManager.PullDownSort m_NowSort;

	/// <summary>
	/// Set once a page's bars are built, so that Update resets the scroll position on its next run.
	/// </summary>
	private bool m_scrollBarReset;

	/// <summary>
	/// While true, OnBackKey ignores the back key. It is set during list and page rebuilds and
	/// while overlays are open, and cleared by their close callbacks.
	/// </summary>
	private bool m_backEventSkip;

	/// <summary>
	/// Receives the chosen entry in Npc mode, just before the manager switches to the matching
	/// item-select state.
	/// </summary>
	private Action<CrystalCaseManager.CrystalItemInfo> m_Result;

	private MenuMode m_MenuMode;

	/// <summary>
	/// Ordered display entries: CrystalCaseManager.CrystalItemInfo objects and at most one
	/// ExpandInfo. Page n shows indices (n-1)*DISP_MAX onward, at most DISP_MAX of them.
	/// </summary>
	private List<object> m_CrystalItemMetaList = new List<object>();

	/// <summary>
	/// Bars of the current page only. It is cleared on every page rebuild and used for selection
	/// colouring and the focus order.
	/// </summary>
	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

	private UIFocusableComponent m_focusCom;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// While this is non-null, OnClickTask ignores every click.
	/// </summary>
	private OkWindowExec m_okWindow;

	/// <summary>
	/// Instantiates the menu prefab under the UI root and stores the selection callback. The list
	/// stays empty until InitInfo is run as a coroutine.
	/// </summary>
	public static CrystalCaseSelectMenu Create(Action<CrystalCaseManager.CrystalItemInfo> in_result)
	{
		CrystalCaseSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI_crystalc_menu/Prefab/1. NPC_crystalc_Menu").GetComponent<CrystalCaseSelectMenu>();
		component.m_Result = in_result;
		return component;
	}

	/// <summary>
	/// Default filter is category All with sort OLDER. UiComponentControl is attached to the close
	/// button (the label's parent) and to both description buttons, so their clicks reach
	/// OnChildClick. The page control calls PageUpdate when the page changes.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_NowCategory = CrystalCaseManager.PullDownCategory.All;
		m_NowSort = CrystalCaseManager.PullDownSort.OLDER;
		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_L_TITLE);
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_S_OPTION);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.otherwise_ButtonA);
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_amountLabel.text = string.Empty;
		m_descMessageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_X_HELP);
		m_descMessageButton2.AddComponent<UiComponentControl>().panelControll = this;
		m_descMessageButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BarPageCtrl.UpdateFunc = PageUpdate;
		m_detailButton.SetPanelControl(this);
		m_synthesisButton.SetPanelControl(this);
		m_detailButton.label_text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_Y_S_TITLE3);
		m_synthesisButton.label_text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_Y_S_TITLE4);
		m_itemBar.NormalMode();
		SetHelpBookElement();
	}

	/// <summary>
	/// The help book entry is looked up only when a content invite entry exists for this window and
	/// is enabled. Otherwise m_helpBookElement stays null, and the description buttons open a
	/// scrolling text window instead.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CrystalCase);
		if (contentInviteElement.HasValue)
		{
			ContentInviteElement value = contentInviteElement.Value;
			if (value.isEnable)
			{
				ContentInviteElement value2 = contentInviteElement.Value;
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(value2.help_book_id);
			}
		}
	}

	/// <summary>
	/// Pull-downs exist only with the new filter and sort. Their entries are the display names in
	/// dictionary enumeration order, and selections are matched back to keys by that same text.
	/// </summary>
	private void Start()
	{
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			List<string> list = new List<string>();
			using (IEnumerator<string> enumerator = CrystalCaseManager.inst.CatNameDic.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					list.Add(current);
				}
			}
			m_PullDownListButton.Init(list, OnSelectCategory);
			// The same list object is cleared and refilled with sort names for the second
			// pull-down.
			list.Clear();
			using (IEnumerator<string> sortNameEnumerator = CrystalCaseManager.inst.SortNameDic.Values.GetEnumerator())
			{
				while (sortNameEnumerator.MoveNext())
				{
					string current2 = sortNameEnumerator.Current;
					list.Add(current2);
				}
			}
			m_PullDownSortListButton.Init(list, OnSelectSort);
			m_PullDownListButton.SelectBar(StringTable.GetStringTable(StringTable.TableData.COMMON_ALL));
			m_PullDownListButton.PermitSameSelect = true;
		}
	}

	/// <summary>
	/// Runs the scroll reset requested by PageUpdateTask. It happens on the next frame instead of
	/// inside the coroutine.
	/// </summary>
	private void Update()
	{
		if (m_scrollBarReset)
		{
			m_scrollBarReset = false;
			m_ScrollBarPanel.ScrollBar.scrollValue = 0f;
			m_ScrollBarPanel.ScrollBar.ForceUpdate();
		}
	}

	/// <summary>
	/// Rebuilds the whole entry list for the current category and sort, then shows page 1. Example:
	/// in Npc mode with 3 crystals and capacity 5, the list is the empty-slot entry followed by 3
	/// crystals. In Main mode, if capacity is below the extend limit, the list is the crystals
	/// followed by one ExpandInfo.
	/// </summary>
	public IEnumerator InitInfo(MenuMode mode)
	{
		m_MenuMode = mode;
		// Back is ignored while the list rebuilds; PageUpdateTask then keeps it ignored until the
		// first page is loaded.
		m_backEventSkip = true;
		m_CrystalItemMetaList.Clear();
		// A default-constructed entry is placed first. PageUpdateTask renders it as a null bar
		// when its ItemNo is 0, and clicking it in Npc mode leads to crystallize selection.
		if (m_MenuMode == MenuMode.Npc && CrystalCaseManager.inst.CrystalItemList.Length < CrystalCaseManager.inst.CrystalItemListCapacity)
		{
			m_CrystalItemMetaList.Add(new CrystalCaseManager.CrystalItemInfo());
		}
		// Without the new filter the category pull-down is destroyed. Unity's null comparison
		// treats the destroyed object as null, so later calls skip this.
		if (!CrystalCaseManager.inst.IsUseNewFilterSort && m_PullDownListButton != null)
		{
			UnityEngine.Object.Destroy(m_PullDownListButton.gameObject);
		}
		m_amountLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_NUM);
		// Main mode shows the second button set; every other mode shows the first.
		m_buttonMode2.SetActive(mode == MenuMode.Main);
		m_buttonMode1.SetActive(!m_buttonMode2.activeSelf);
		m_synthesisMode.SetActive(value: true);
		m_detailMode.SetActive(value: false);
		List<CrystalCaseManager.CrystalItemInfo> tmpList = new List<CrystalCaseManager.CrystalItemInfo>();
		// tmpList is replaced by the manager's callback list. If the callback never runs, no
		// crystal entries are added.
		yield return CrystalCaseManager.inst.CreateCrystalItemFilterList(delegate(List<CrystalCaseManager.CrystalItemInfo> list)
		{
			tmpList = list;
		}, m_NowCategory, m_NowSort);
		m_CrystalItemMetaList.AddRange(tmpList.ToArray());
		if (m_MenuMode == MenuMode.Main && CrystalCaseManager.inst.CrystalItemListCapacity < CrystalCaseUtil.GetCrystalCaseLimitExtend())
		{
			m_CrystalItemMetaList.Add(new ExpandInfo());
		}
		// Appends the count text to the heading set above, with item count and capacity as format
		// arguments 0 and 1.
		m_amountLabel.text += string.Format(StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_NUM_TX), CrystalCaseManager.inst.CrystalItemList.Length, CrystalCaseManager.inst.CrystalItemListCapacity);
		m_itemDescPanel.DescText = CrystalCaseManager.inst.GetTotalAddStatusString();
		ItemDescPanel itemDescPanel = m_itemDescPanel;
		itemDescPanel.DescText += CrystalCaseManager.inst.GetSoulGemTotalAddStatusString();
		// Page count comes from all entries, including the empty-slot entry and the expand marker.
		m_BarPageCtrl.CalcMaxPage(m_CrystalItemMetaList.Count, CrystalCaseManager.DISP_MAX);
		m_BarPageCtrl.NowPage = 1;
		// Back is re-enabled here, but PageUpdate starts PageUpdateTask, which blocks it again
		// until the page is built.
		m_backEventSkip = false;
		PageUpdate(1);
	}

	private void PageUpdate(int page)
	{
		StartCoroutine(PageUpdateTask(page));
	}

	/// <summary>
	/// Works in two passes over the same slice. First it fetches unique weapon and clothing info
	/// for each real crystal while a connect dialog is shown. Then it creates bars by entry type.
	/// Example: page 2 with DISP_MAX 10 gives page_begin 10, so indices 10 to 19 are used, stopping
	/// early at the list's end.
	/// </summary>
	private IEnumerator PageUpdateTask(int page)
	{
		int page_begin = (page - 1) * CrystalCaseManager.DISP_MAX;
		m_backEventSkip = true;
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		CommonUtilBase.CreateConnectDialog();
		for (int load_index = 0; load_index < CrystalCaseManager.DISP_MAX; load_index++)
		{
			int meta_index = load_index + page_begin;
			if (meta_index >= m_CrystalItemMetaList.Count)
			{
				break;
			}
			CrystalCaseManager.CrystalItemInfo loadInfo = m_CrystalItemMetaList[meta_index] as CrystalCaseManager.CrystalItemInfo;
			// The empty-slot entry (ItemNo 0) and ExpandInfo (cast gives null) need no server
			// lookup.
			if (loadInfo != null && loadInfo.ItemNo != 0)
			{
				// Lookups run one after another. The info is stored only when enable is true;
				// otherwise the bar is built without unique info.
				yield return CrystalCaseManager.inst.GetItemUniqueInfo(delegate(bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
				{
					if (enable)
					{
						loadInfo.WeaponInfo = wepPacket;
						loadInfo.ClothInfo = clothPacket;
					}
				}, loadInfo.Bag.Value, null);
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		int disp_begin = 0;
		// disp_begin is the position on the page and also the bar index; disp_end holds the
		// absolute list index. An entry of any other type gets no bar but still uses a position.
		while (true)
		{
			int disp_end = disp_begin + page_begin;
			if (disp_end >= m_CrystalItemMetaList.Count)
			{
				break;
			}
			CrystalCaseManager.CrystalItemInfo cInfo = m_CrystalItemMetaList[disp_end] as CrystalCaseManager.CrystalItemInfo;
			if (cInfo != null)
			{
				if (cInfo.ItemNo != 0)
				{
					CreateCrystalBar(cInfo, disp_begin);
				}
				else
				{
					CreateNullBar(cInfo, disp_begin);
				}
			}
			else
			{
				ExpandInfo eInfo = m_CrystalItemMetaList[disp_end] as ExpandInfo;
				if (eInfo != null)
				{
					CreateExpandBar(disp_begin);
				}
			}
			disp_begin++;
			if (disp_begin >= CrystalCaseManager.DISP_MAX)
			{
				break;
			}
		}
		// After the bars exist: the scroll resets next frame, back works again, and focus is
		// rebuilt to include the new bars.
		m_scrollBarReset = true;
		m_backEventSkip = false;
		SetFocus();
	}

	/// <summary>
	/// Creates one bar through the scroll panel. The first callback fills it in and attaches the
	/// entry; the second adds the created bars to m_BarList.
	/// </summary>
	private void CreateCrystalBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			bar.SetItem(crystalItemInfo.Bag.Value);
			if (crystalItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.WeaponInfo);
			}
			if (crystalItemInfo.ClothInfo != null)
			{
				bar.SetClothUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.ClothInfo);
			}
			bar.SetItemIconEnable(isEnable: true);
			bar.gameObject.name = "CrystalBar" + bar_index + "_" + bar.gameObject.name;
			// The attached component links the bar to its entry, which OnClickTask reads to decide
			// what a click does.
			bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;
			CrystalCaseUtil.ChangeCrystallizeBar(bar, crystalItemInfo.CrystalCaseItemInfo);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
		// In Main mode, each crystal bar created re-clicks the first bar in m_BarList once it
		// holds one, so the detail view shows the first bar on the page.
		if (m_MenuMode == MenuMode.Main && m_BarList.Count >= 1)
		{
			OnChildClick(m_BarList[0].gameObject);
		}
	}

	/// <summary>
	/// Bar for the empty-slot entry. It keeps the entry reference so a click in Npc mode goes to
	/// ChangeCrystallizeItemSelectWindow.
	/// </summary>
	private void CreateNullBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			bar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_PROPERTY_23);
			bar.NameLabel.transform.localPosition = new Vector3(-138f, 12f, -1f);
			bar.gameObject.name = "NullBar" + bar_index + "_" + bar.gameObject.name;
			bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;
			bar.SetItemIconEnable(isEnable: false);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	/// <summary>
	/// Bar for the expand row. It carries no entry and is marked Expand, so OnClickTask starts the
	/// slot purchase flow.
	/// </summary>
	private void CreateExpandBar(int bar_index)
	{
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			bar.NameLabel.text = "+ " + StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_EMPTY);
			bar.NameLabel.transform.localPosition = new Vector3(-111f, 12f, -1f);
			bar.KeySprite.enabled = true;
			bar.KeySprite.transform.localPosition = new Vector3(-127f, 0f, -1f);
			bar.gameObject.name = "ExpandBar" + bar_index + "_" + bar.gameObject.name;
			CrystalItemInfoBar crystalItemInfoBar = bar.gameObject.AddComponent<CrystalItemInfoBar>();
			crystalItemInfoBar.CrystalItemInfo = null;
			crystalItemInfoBar.Type = CrystalItemInfoBar.BarType.Expand;
			bar.SetItemIconEnable(isEnable: false);
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList.AddRange(list.ToArray());
		}, 1, ItemBarBase.ResPath, this);
	}

	private void WindowClose()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.Close);
	}

	private void ChangeCrystallizeItemSelectWindow(CrystalCaseManager.CrystalItemInfo crystalItemInfo)
	{
		m_Result(crystalItemInfo);
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcCrystallizeItemSelect);
	}

	/// <summary>
	/// Non-zero means any mode other than Npc, so Main and ItemUse reinitialise the main-menu state
	/// and Npc reinitialises the NPC state.
	/// </summary>
	private void ChangeReInitReInitMainWindow()
	{
		if (m_MenuMode != 0)
		{
			CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitMainMenuMain);
		}
		else
		{
			CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcMain);
		}
	}

	private void ChangeRestoreItemSelectWindow(CrystalCaseManager.CrystalItemInfo crystalItemInfo)
	{
		m_Result(crystalItemInfo);
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcRestoreItemSelect);
	}

	/// <summary>
	/// Uses the bought expansion item by its unique number. result starts as NG, so a missing
	/// response shows the generic error. An inventory-full result gets its own message, NG gets the
	/// generic one, and any other result reinitialises the menu state.
	/// </summary>
	private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag)
	{
		string body = null;
		CommonUtilBase.CreateConnectDialog();
		InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.NG;
		yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(delegate(InventoryUseResponsePacket obj)
		{
			result = obj.inResult;
		}, new InventoryUseRequestPacket(bag.itemUniqueNo, true));
		CommonUtilBase.DeleteConnectDialog();
		if (result == InventoryUseResponsePacket.Result.NG_INVENTRY_OVER)
		{
			body = StringTable.GetStringTable(StringTable.TableData.INVENTORY_PLAYER_SIZE_OVER);
		}
		else if (result == InventoryUseResponsePacket.Result.NG)
		{
			body = StringTable.GetStringTable(StringTable.TableData.INVENTORY_USE_ERROR);
		}
		if (body != null)
		{
			// The error window's close callback re-shows the panel and re-enables back, undoing
			// what the expand click did.
			OkWindowExec.Create(delegate
			{
				m_backEventSkip = false;
				gameObject.SetActive(true);
			}, StringTable.GetStringTable(StringTable.TableData.INVENTORY_PLAYER_SIZE_OVER_ERROR), body, true, false);
		}
		else
		{
			ChangeReInitReInitMainWindow();
		}
	}

	/// <summary>
	/// The coroutine is started through CommonUtilBase instead of this component. OnClickTask
	/// deactivates this gameObject midway, which in Unity stops coroutines owned by this component.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		CommonUtilBase.StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Named buttons are checked first; only then are bars dispatched by CrystalItemInfoBar.Type.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		if (m_okWindow != null)
		{
			yield break;
		}
		string key = component.name;
		if (key == null)
		{
			yield break;
		}
		CrystalItemInfoBar crystalItemInfoBar = component.GetComponent<CrystalItemInfoBar>();
		// With a help book, the panel hides until the help content closes. Otherwise a scrolling
		// text window opens and back is blocked until it closes.
		if (key == "DescButton" || key == "DescButton2")
		{
			if (m_helpBookElement != null)
			{
				gameObject.SetActive(false);
				HelpContentExec.Create(delegate
				{
					gameObject.SetActive(true);
				}, m_helpBookElement);
			}
			else
			{
				m_backEventSkip = true;
				m_okWindow = OkWindowExec.CreateLabelScrollMenu(delegate
				{
					m_backEventSkip = false;
				}, StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_X_HELP), StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_X_HELP_TX));
			}
		}
		else if (key == "CloseButton")
		{
			WindowClose();
		}
		else if (key == "Exit")
		{
			m_synthesisMode.SetActive(value: true);
			m_detailMode.SetActive(value: false);
			m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_S_OPTION);
		}
		else if (crystalItemInfoBar != null)
		{
			if (crystalItemInfoBar.Type == CrystalItemInfoBar.BarType.Expand)
			{
				// The expansion item's number is the first value of the constant entry, parsed as
				// an int.
				ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CRYSTALCASE_LIMIT_EXTEND_ITEM);
				string[] value = constElement.value;
				ItemElement extendItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(int.Parse(value[0]));
				m_backEventSkip = true;
				gameObject.SetActive(false);
				// Enforces a 3-second gap after the last expansion use. Example: the last use was
				// 1 s ago, so delay is 2 s and the wait is 2 s; if 5 s have passed, the delay is
				// negative and there is no wait.
				TimeSpan delayTimeSpan = CrystalCaseManager.inst.ExpandItemUseTime.AddSeconds(3.0) - DateTime.Now;
				if (delayTimeSpan.TotalSeconds > 0.0)
				{
					// This connect dialog stays up through the purchase and is closed in the
					// buy-menu callback, or before the notice when the shop is disabled.
					CommonUtilBase.CreateConnectDialog();
					float num = Mathf.Min(3f, (float)delayTimeSpan.TotalSeconds);
					yield return new WaitForSeconds(num);
				}
				// With the shop disabled, only a notice naming the expansion item is shown, and
				// the panel returns when it closes.
				if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
				{
					CommonUtilBase.DeleteConnectDialog();
					yield return OkWindowExec.Create(delegate
					{
						m_backEventSkip = false;
						gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_L_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_BOX_CHECK), extendItem.jpName));
				}
				else
				{
					AcShopItemBuyMenu.Create(delegate(bool res, InventoryListResponsePacket.Bag bag)
					{
						CommonUtilBase.DeleteConnectDialog();
						if (res)
						{
							// Recording the time arms the 3-second wait for the next expand click.
							// ItemUseTask then uses the bought item and reinitialises on success.
							CrystalCaseManager.inst.ExpandItemUseTime = DateTime.Now;
							CommonUtilBase.StartCoroutine(ItemUseTask(bag));
						}
						else
						{
							m_backEventSkip = false;
							gameObject.SetActive(true);
						}
					}, extendItem.itemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_L_TITLE));
				}
			}
			else if (crystalItemInfoBar.Type == CrystalItemInfoBar.BarType.CrystalItem)
			{
				// Every bar on the page is reset to the normal colour before the clicked one is
				// highlighted.
				foreach (ItemBarBase bar in m_BarList)
				{
					bar.ChangeNormalColor();
				}
				ItemBarBase selectedBar = crystalItemInfoBar.GetComponent<ItemBarBase>();
				if (selectedBar == null)
				{
					yield break;
				}
				selectedBar.ChangeSelectColor();
				CrystalCaseManager.CrystalItemInfo crystalItemInfo = crystalItemInfoBar.CrystalItemInfo;
				// Main mode fills the detail panel from the entry. In other modes, an ItemNo of 0
				// (the empty-slot entry) goes to crystallize selection and anything else goes to
				// restore selection.
				if (m_MenuMode == MenuMode.Main)
				{
					if (crystalItemInfo != null)
					{
						ItemBarBase itemBarBase = m_itemBar;
						InventoryListResponsePacket.Bag? bag = crystalItemInfo.Bag;
						itemBarBase.SetItem(bag.Value);
						ItemBarBase itemBarBase2 = m_itemBar;
						InventoryListResponsePacket.Bag? bag2 = crystalItemInfo.Bag;
						if (crystalItemInfo.WeaponInfo != null)
						{
							itemBarBase2.SetWeaponUniqueInfo(bag2.Value, crystalItemInfo.WeaponInfo);
						}
						ItemBarBase itemBarBase3 = m_itemBar;
						InventoryListResponsePacket.Bag? bag3 = crystalItemInfo.Bag;
						if (crystalItemInfo.ClothInfo != null)
						{
							itemBarBase3.SetClothUniqueInfo(bag3.Value, crystalItemInfo.ClothInfo);
						}
						ItemDescription.ItemDescInfo itemDescInfo = ItemDescription.CreateDescription(crystalItemInfo.ToFullItem(), CrystalCaseManager.inst.ChrStatPacket, CrystalCaseManager.inst.ItemStatusListPacket, true);
						m_detailDescPanel.DescText = itemDescInfo.desc + "\n";
						m_itemBar.NormalMode();
						m_synthesisMode.SetActive(value: false);
						m_detailMode.SetActive(value: true);
						m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_L_TITLE);
					}
				}
				else if (crystalItemInfo.ItemNo == 0)
				{
					ChangeCrystallizeItemSelectWindow(crystalItemInfoBar.CrystalItemInfo);
				}
				else
				{
					ChangeRestoreItemSelectWindow(crystalItemInfoBar.CrystalItemInfo);
				}
			}
		}
	}

	/// <summary>
	/// Back closes the case only when no rebuild or overlay has set m_backEventSkip.
	/// </summary>
	public override void OnBackKey()
	{
		if (!m_backEventSkip)
		{
			WindowClose();
		}
	}

	/// <summary>
	/// Order sets vertical focus navigation: category pull-down (new filter only), bars, page
	/// controls, buttons, then the two description panels. The sort pull-down is not in the list.
	/// </summary>
	public GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			list.AddRange(m_PullDownListButton.GetFocusObjList());
		}
		foreach (ItemBarBase mBar in m_BarList)
		{
			list.Add(mBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		list.Add(m_descMessageButton.gameObject);
		list.Add(m_detailButton.gameObject);
		list.Add(m_synthesisButton.gameObject);
		list.Add(m_descMessageButton2.gameObject);
		list.AddRange(m_itemDescPanel.GetFocusObjList());
		list.AddRange(m_detailDescPanel.GetFocusObjList());
		return list.ToArray();
	}

	/// <summary>
	/// The new focus component is created before the old one's object is destroyed.
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
		if (m_focusCom != null)
		{
			UnityEngine.Object.Destroy(m_focusCom.gameObject);
		}
		m_focusCom = uIFocusableComponent;
	}

	/// <summary>
	/// Maps the chosen display text back to its key. The loop does not stop at a match, so the last
	/// match wins, and unmatched text leaves All. The sort pull-down shows only for All, and the
	/// list is rebuilt from page 1.
	/// </summary>
	private void OnSelectCategory(string str)
	{
		CrystalCaseManager.PullDownCategory key = CrystalCaseManager.PullDownCategory.All;
		using (GenericDictionaryExtention.Enumerator<CrystalCaseManager.PullDownCategory, string> enumerator = GenericDictionaryExtention.GetEnumerable(CrystalCaseManager.inst.CatNameDic).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<CrystalCaseManager.PullDownCategory, string> current = enumerator.Current;
				if (current.Value == str)
				{
					key = current.Key;
				}
			}
		}
		m_NowCategory = key;
		m_PullDownSortListButton.gameObject.SetActive(m_NowCategory == CrystalCaseManager.PullDownCategory.All);
		StartCoroutine(InitInfo(m_MenuMode));
	}

	/// <summary>
	/// Unlike the category lookup, the first matching name wins, and unmatched text gives NONE.
	/// InitInfo then rebuilds the list and returns to page 1.
	/// </summary>
	private void OnSelectSort(string str)
	{
		CrystalCaseManager.PullDownSort key = CrystalCaseManager.PullDownSort.NONE;
		using (GenericDictionaryExtention.Enumerator<CrystalCaseManager.PullDownSort, string> enumerator = GenericDictionaryExtention.GetEnumerable(CrystalCaseManager.inst.SortNameDic).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<CrystalCaseManager.PullDownSort, string> current = enumerator.Current;
				if (current.Value == str)
				{
					key = current.Key;
					break;
				}
			}
		}
		m_NowSort = key;
		StartCoroutine(InitInfo(m_MenuMode));
	}
}
