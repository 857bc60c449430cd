/*
 * Lists the player's bag items so one can be picked and passed to an item count window of type
 * Destroy, next to an EvolutionRewardWindow that this window creates, hides, shows and destroys
 * along with itself. Awake builds the empty lists, labels and focus handlers; Start then runs
 * Init, which fetches the equip list and the inventory, drops equipped, avatar-listed and locked
 * items, and sorts the rest into per-category lists. CreateExec draws one page of up to ten bars
 * from the selected category's list, and paging, the category dropdown and a reload after a YES
 * result all come back through it. Both windows' focusable objects are gathered into one focus
 * list, rebuilt whenever the bars change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel for the bag list; it reports Delete or OK through the callback passed to Create when it
/// closes.
/// </summary>
public class EvolutionBagWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CategoryButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_WeightLabel;

	[SerializeField]
	private UILabel m_WeightTextLabel;

	[SerializeField]
	private UILabel m_FrameLabel;

	[SerializeField]
	private UILabel m_FrameTextLabel;

	[SerializeField]
	private UILabel m_CategoryTextLabel;

	[SerializeField]
	private UILabel m_PageLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private InputCheck m_PageInput;

	[SerializeField]
	private UIGrid m_BarGrid;

	[SerializeField]
	private UIDraggablePanel m_DraggablePanel;

	/// <summary>
	/// Bars currently drawn for the shown page; they are destroyed and rebuilt on every CreateExec.
	/// </summary>
	private List<ItemInfoBar> m_BarList;

	private GameObject m_BarPrefab;

	/// <summary>
	/// One list per category name: index 0 holds every kept bag item, and the other indexes hold
	/// the subsets selected by m_CategoryIndex.
	/// </summary>
	private List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;

	/// <summary>
	/// Page count and current page, both 1-based; CreateExec keeps m_NumPage within 1..m_PageMax.
	/// </summary>
	private int m_PageMax = 1;

	private int m_NumPage = 1;

	[SerializeField]
	private UIGrid m_CategoryGrid;

	[SerializeField]
	private TweenScale m_TweenScale;

	[SerializeField]
	private BoxCollider m_FullCollider;

	/// <summary>
	/// Selected category; its value is used directly as an index into m_ItemInfoList.
	/// </summary>
	private ItemBagUIManager.ItemCategory m_CategoryIndex;

	private CategoryBar[] m_CategoryBarArray;

	private SpringPosition m_SpringPos;

	/// <summary>
	/// The seven names here set the number of category lists, category bars and the dropdown
	/// entries.
	/// </summary>
	private string[] m_CategoryNames = new string[7]
	{
		StringTable.GetStringTable((StringTable.TableData)200),
		StringTable.GetStringTable((StringTable.TableData)201),
		StringTable.GetStringTable((StringTable.TableData)202),
		StringTable.GetStringTable((StringTable.TableData)203),
		StringTable.GetStringTable((StringTable.TableData)204),
		StringTable.GetStringTable((StringTable.TableData)205),
		StringTable.GetStringTable((StringTable.TableData)206)
	};

	/// <summary>
	/// Per-item weapon and cloth details keyed by item unique number, filled in Init and read by
	/// CreateExec for kinds 2 and 3.
	/// </summary>
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;

	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

	private readonly string SELECT_METHOD_NAME = Defines.S2CRoot;

	private readonly string EVENT_METHOD_NAME = Defines.CategoryEventRoot;

	private EquipListResponsePacket m_EQListPacket;

	private Action<GameConstants.WindowResult> m_Result;

	private EvolutionRewardWindow m_EvolutionReward;

	/// <summary>
	/// Scroll panel position and clip range restored before every redraw, so a new page starts from
	/// the top rather than from the old scroll offset.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 400f);

	/// <summary>
	/// Bars per page.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	private HelpBookElement m_helpBookElement;

	public UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Focus handler for the category dropdown; it is enabled only while the dropdown is open.
	/// </summary>
	private UIFocusableComponent m_CatFocusCom;

	/// <summary>
	/// Stores the result callback on the new component, which Close, back key and DestroyObj later
	/// invoke.
	/// </summary>
	public static EvolutionBagWindow Create(Action<GameConstants.WindowResult> res)
	{
		EvolutionBagWindow component = CommonApiBase.CreateUi(Defines.PrefabRoot, Defines.PathRoot).GetComponent<EvolutionBagWindow>();
		component.m_Result = res;
		return component;
	}

	/// <summary>
	/// The per-category lists are created here because Init indexes them by number and AllListClear
	/// clears them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		UIManager.MainUIVisible = false;
		m_BarList = new List<ItemInfoBar>();
		m_BarPrefab = (Resources.Load(Defines.ListPartsRoot) as GameObject);
		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		for (int num = 0; num < m_CategoryNames.Length; num++)
		{
			m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
		}
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)808);
		m_WeightTextLabel.text = StringTable.GetStringTable((StringTable.TableData)197);
		m_FrameTextLabel.text = StringTable.GetStringTable((StringTable.TableData)198);
		m_CategoryTextLabel.text = StringTable.GetStringTable((StringTable.TableData)199);
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		// The collider covers the whole UI root and stays disabled until the category dropdown
		// opens.
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		m_FullCollider.enabled = false;
		Vector3 localPosition = base.transform.localPosition;
		// Shifts the window to the left edge: with a root width of 1280 the x becomes -640 + 265 =
		// -375.
		base.transform.localPosition = new Vector3(0f - GameSystemBase.UIRootWidth * 0.5f + 265f, localPosition.y, localPosition.z);
		// The reward window exists before SetFocus runs, because the focus list takes in its
		// objects.
		m_EvolutionReward = EvolutionRewardWindow.Create(this);
		SetHelpBookElement();
		// m_BarList is still empty here, so the first focus list has only the fixed buttons; Init
		// later adds the bars.
		SetFocus();
	}

	/// <summary>
	/// Hides the help button when there is no invite entry for this window, when the entry is
	/// disabled, or when no help book is found for its id.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.EvolutionBagWindow);
		if (contentInviteElement.HasValue)
		{
			if (!contentInviteElement.Value.isEnable)
			{
				m_helpBookButton.SetActive(false);
			}
			else
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Init has to finish before the category bars are built; the tween object is then hidden and
	/// reset so the dropdown starts closed.
	/// </summary>
	private IEnumerator Start()
	{
		m_FullCollider.enabled = false;
		yield return Init();
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);
		CategoryBarCreate();
		m_TweenScale.enabled = false;
		m_TweenScale.Reset(false);
	}

	/// <summary>
	/// Clearing the dictionaries lets a reload add the same unique numbers again without duplicate
	/// keys.
	/// </summary>
	private void AllListClear()
	{
		for (int num = 0; num < m_CategoryNames.Length; num++)
		{
			m_ItemInfoList[num].Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// Reloads everything: the equip list is awaited first, because the filtering loop below reads
	/// m_EQListPacket.
	/// </summary>
	public IEnumerator Init()
	{
		int weightNum = 0;
		AllListClear();
		DraggablePanelReset();
		// The connect dialog stays up across both exchanges and the sorting, and is removed after
		// the page is drawn.
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket(delegate(EquipListResponsePacket obj)
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket());
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			m_ItemInfoList[0].AddRange(obj.inBag);
			// The frame label shows the server's item count over frame count, not the number left
			// after filtering.
			m_FrameLabel.text = obj.inBagItemCount + Defines.FRACTION + obj.inBagFrameCount;
		});
		// Each item of list 0 is kept and copied to its category list, or removed from list 0 so
		// that no category shows it.
		for (int i = 0; i < m_ItemInfoList[0].Count; i++)
		{
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemInfoList[0][i].itemNo);
			// Weight counts every bag item, including ones removed below; for example, weight 3
			// with count 4 adds 12.
			weightNum += item.weight * m_ItemInfoList[0][i].itemCount;
			// For kinds 2 and 3 the item is looked for in inEquipItemList; for every other kind it
			// is looked for in avatarItemList.
			if (item.itemKind == 2 || item.itemKind == 3)
			{
				if (Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
				{
					m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
					// Stepping i back after a removal keeps the element that moved into slot i
					// from being skipped.
					i--;
					continue;
				}
			}
			else if (Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
			{
				m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
				i--;
				continue;
			}
			InventoryListResponsePacket.Bag b = m_ItemInfoList[0][i];
			if (b.locked)
			{
				m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
				i--;
				continue;
			}
			// Kinds map to list indexes as follows: 1 to 1, 2 to 2, 3 to 3, 4 to 6, 6 to 4 and 7
			// to 5. Any other kind stays in list 0 only.
			switch (item.itemKind)
			{
			case 1:
				m_ItemInfoList[1].Add(m_ItemInfoList[0][i]);
				break;
			case 2:
				m_ItemInfoList[2].Add(m_ItemInfoList[0][i]);
				CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i], delegate(CommonUtilBase.WeaponUniqueInfos weapon)
				{
					m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
				}, true);
				break;
			case 3:
				m_ItemInfoList[3].Add(m_ItemInfoList[0][i]);
				CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i], delegate(CommonUtilBase.ClothUniqueInfos cloth)
				{
					m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
				}, true);
				break;
			case 4:
				m_ItemInfoList[6].Add(m_ItemInfoList[0][i]);
				break;
			case 6:
				m_ItemInfoList[4].Add(m_ItemInfoList[0][i]);
				break;
			case 7:
				m_ItemInfoList[5].Add(m_ItemInfoList[0][i]);
				break;
			}
		}
		// Shows total weight over the player's maximum weight.
		m_WeightLabel.GetComponent<UILabel>().text = weightNum + Defines.FRACTION + PlayerController.inst.playerStatus.maxWeight;
		// Redraws the current category at the current page, which CreateExec clamps if the list
		// got shorter.
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
		CommonUtilBase.DeleteConnectDialog();
		// Rebuilds the focus list with the new bars and passes true to SetParts, where CreateExec
		// passes false.
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(m_EvolutionReward.GetFocusObjList());
		m_FocusCom.SetParts(list, true);
	}

	/// <summary>
	/// Page math, for example: 23 items gives 23 / 10 = 2 pages, and the remainder 3 makes 3. On
	/// page 3 the start index is 20 and 3 bars are drawn. An empty list still counts as one page.
	/// </summary>
	private void CreateExec(List<InventoryListResponsePacket.Bag> items)
	{
		DeleteBar();
		m_PageMax = items.Count / MAX_BAR_COUNT;
		if (items.Count % MAX_BAR_COUNT > 0f)
		{
			m_PageMax++;
		}
		if (m_PageMax == 0)
		{
			m_PageMax = 1;
		}
		if (m_NumPage > m_PageMax)
		{
			m_NumPage = m_PageMax;
		}
		PageLabelUpdate();
		if (items.Count > 0)
		{
			// Runs only for a non-empty list; barCount is capped at ten, so a full page reads ten
			// entries from startIndex.
			int startIndex = (m_NumPage - 1) * MAX_BAR_COUNT;
			int barCount = items.Count - startIndex;
			if (barCount > MAX_BAR_COUNT)
			{
				barCount = MAX_BAR_COUNT;
			}
			for (int i = startIndex; i < startIndex + barCount; i++)
			{
				GameObject barObject = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
				if (barObject == null)
				{
					continue;
				}
				// Lets dragging a bar scroll the shared panel.
				barObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DraggablePanel;
				ItemInfoBar bar = barObject.GetComponent<ItemInfoBar>();
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].itemNo);
				bar.WindowHalfSize = 200f;
				bar.SetBag(items[i]);
				bar.SetEventReceiver(base.gameObject, SELECT_METHOD_NAME);
				// Kinds 2 and 3 get an equip mark from inEquipItemList and their weapon or cloth
				// details from the dictionaries filled in Init.
				if (itemElement.itemKind == 2 || itemElement.itemKind == 3)
				{
					bar.SetLabel(itemElement.jpName, string.Empty);
					bar.SetEquipMark(Array.FindIndex(m_EQListPacket.inEquipItemList, (long id) => items[i].itemUniqueNo == id) >= 0, Defines.EquipmentIconName, (Color)new Color32(byte.MaxValue, 0, 0, byte.MaxValue), Color.black);
					if (itemElement.itemKind == 2)
					{
						bar.SetWeaponInfo(m_WeaponUniqueInfoList[items[i].itemUniqueNo]);
					}
					else
					{
						bar.SetArmorInfo(m_ClothUniqueInfoList[items[i].itemUniqueNo]);
					}
				}
				else if (itemElement.itemKind == 6 || itemElement.itemKind == 7)
				{
					// Kinds 6 and 7 are marked when their unique number is in avatarItemList.
					bar.SetLabel(itemElement.jpName, string.Empty);
					bar.SetEquipMark(Array.FindIndex(m_EQListPacket.avatarItemList, (long id) => items[i].itemUniqueNo == id) >= 0, Defines.AvatarIconName, (Color)new Color32(byte.MaxValue, 0, 0, byte.MaxValue), Color.black);
				}
				else if (itemElement.itemKind == 1 && itemElement.isShortCut > 0)
				{
					// Kind 1 items flagged with isShortCut get a mark when they are on the
					// character's shortcuts.
					bool flag = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(items[i].itemUniqueNo);
					bar.SetLabel(itemElement.jpName, string.Empty);
					bar.SetEquipMark(flag, Defines.RightHandShortcutIconName, (Color)new Color32(0, 200, byte.MaxValue, byte.MaxValue), (Color)new Color32(0, 0, byte.MaxValue, byte.MaxValue));
				}
				else
				{
					bar.SetLabel(itemElement.jpName, string.Empty);
					bar.SetEquipMark(false, string.Empty, Color.white, Color.white);
				}
				m_BarList.Add(bar);
			}
		}
		else
		{
			// An empty category still shows one bar, in off mode, so the list area is not blank.
			GameObject offBarObject = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
			ItemInfoBar offBar = offBarObject.GetComponent<ItemInfoBar>();
			offBar.SetOffMode();
			m_BarList.Add(offBar);
		}
		// The focus list is rebuilt after each redraw, because the destroyed bars would otherwise
		// remain in it.
		m_BarGrid.Reposition();
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(m_EvolutionReward.GetFocusObjList());
		m_FocusCom.SetParts(list, false);
		m_BarGrid.Reposition();
	}

	/// <summary>
	/// DestroyImmediate removes the old bars at once, so the grid repositions without them in the
	/// same frame.
	/// </summary>
	private void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_BarList[i].gameObject);
			}
			m_BarList.Clear();
		}
	}

	/// <summary>
	/// Both windows are hidden while the count window is open and shown again on any result; the
	/// lists reload only on YES, once this window is shown, as a coroutine starts only on a shown
	/// window.
	/// </summary>
	private void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, false);
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		EvolutionItemCountWindow.Create(delegate(GameConstants.WindowResult res)
		{
			CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, true);
			CommonUtilBase.SetActiveRecursively(base.gameObject, true);
			if (m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
			if (res == GameConstants.WindowResult.YES)
			{
				m_EvolutionReward.infoUpdate();
				StartCoroutine(Init());
			}
		}, bag, EvolutionItemCountWindow.Type.Destroy);
	}

	/// <summary>
	/// Wraps around: a page below 1 goes to the last page, a page above m_PageMax goes to 1, and
	/// with one page nothing happens.
	/// </summary>
	private void PageUpdate(int in_page)
	{
		// Returns early even for a typed page number, since a single page has nothing to change.
		if (m_PageMax <= 1)
		{
			return;
		}
		if (m_SpringPos == null)
		{
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if (m_SpringPos != null)
		{
			m_SpringPos.enabled = false;
		}
		// Stopping the spring first keeps it from moving the panel after DraggablePanelReset sets
		// its position.
		int num = in_page;
		if (num < 1)
		{
			num = m_PageMax;
		}
		else if (num > m_PageMax)
		{
			num = 1;
		}
		m_NumPage = num;
		DraggablePanelReset();
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
	}

	/// <summary>
	/// Shows page over page count, and writes the page number back into the input field.
	/// </summary>
	private void PageLabelUpdate()
	{
		m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.ZSTRING_SYS_PAGE) + m_NumPage + Defines.FRACTION + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}

	public void DraggablePanelReset()
	{
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// Builds one category bar per name, each reporting its index through the CategorySort
	/// callback.
	/// </summary>
	public void CategoryBarCreate()
	{
		GameObject original = (GameObject)Resources.Load(Defines.CategoryBarRoot);
		for (int i = 0; i < m_CategoryBarArray.Length; i++)
		{
			m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(original, m_CategoryGrid.transform).GetComponent<CategoryBar>();
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
			m_CategoryBarArray[i].eventReceiver = base.gameObject;
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;
		}
		m_CategoryGrid.Reposition();
		// m_CatFocusCom was created in Awake before any bars existed, so it gets its objects here.
		m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
	}

	/// <summary>
	/// Selecting a category closes the dropdown by toggling it again, then redraws that category
	/// from page 1.
	/// </summary>
	private void CategorySort(CategoryBar bar)
	{
		m_CategoryButtonLabel.text = bar.CategoryName;
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;
		CategoryOpen();
		if (m_SpringPos == null)
		{
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if (m_SpringPos != null)
		{
			m_SpringPos.enabled = false;
		}
		DraggablePanelReset();
		m_NumPage = 1;
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);
	}

	/// <summary>
	/// Each call flips the tween and the full-screen collider, and the category focus follows the
	/// collider: open means enabled.
	/// </summary>
	public void CategoryOpen()
	{
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
		m_TweenScale.Toggle();
		if (m_FullCollider.enabled)
		{
			m_FullCollider.enabled = false;
		}
		else
		{
			m_FullCollider.enabled = true;
		}
		m_CatFocusCom.enabled = m_FullCollider.enabled;
	}

	/// <summary>
	/// With the collider off, meaning the dropdown is closing, the category bars are hidden.
	/// </summary>
	public void CategotyTweenEnd()
	{
		if (!m_FullCollider.enabled)
		{
			CategoryBar[] categoryBarArray = m_CategoryBarArray;
			foreach (CategoryBar categoryBar in categoryBarArray)
			{
				CommonUtilBase.SetActiveRecursively(categoryBar.gameObject, false);
			}
		}
	}

	/// <summary>
	/// Dispatches on the clicked child's name; names with no match do nothing.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == Defines.NextButtonName)
		{
			PageUpdate(m_NumPage + 1);
		}
		else if (name == Defines.BackButtonName)
		{
			PageUpdate(m_NumPage - 1);
		}
		else if (name == Defines.CategoryTweenRootName)
		{
			CategoryOpen();
		}
		else if (name == Defines.CategoryButtonRootName)
		{
			CategoryOpen();
		}
		else if (name == Defines.CloseButtonRootName)
		{
			// The result is reported before both windows are destroyed; the back key does the
			// same.
			m_Result(GameConstants.WindowResult.Delete);
			UnityEngine.Object.Destroy(m_EvolutionReward.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (name == Defines.HelpButtonRootName)
		{
			OnClickHelpBook();
		}
	}

	/// <summary>
	/// The typed text is converted with the range 1 to m_PageMax, and then that page is drawn.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		if (component.name == Defines.PageInputRootName)
		{
			m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
			m_PageInput.text = m_NumPage.ToString();
			PageUpdate(m_NumPage);
		}
	}

	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.Delete);
		UnityEngine.Object.Destroy(m_EvolutionReward.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Same teardown as Close, but it reports OK instead of Delete.
	/// </summary>
	public void DestroyObj()
	{
		m_Result(GameConstants.WindowResult.OK);
		UnityEngine.Object.Destroy(m_EvolutionReward.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Both windows are hidden while the help content is open and shown again by its callback.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (m_helpBookElement == null)
		{
			return;
		}
		m_EvolutionReward.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
		HelpContentExec.Create(delegate
		{
			m_EvolutionReward.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	/// <summary>
	/// Two focus handlers share this window: submitting on the category button enables the category
	/// handler, and submitting on any category entry disables it again.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(m_EvolutionReward.GetFocusObjList());
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (!(obj == null) && obj.name == Defines.CategoryButtonRootName)
			{
				m_CatFocusCom.enabled = true;
			}
		};
		m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		m_CatFocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (!(obj == null))
			{
				m_CatFocusCom.enabled = false;
			}
		};
		m_CatFocusCom.enabled = false;
	}

	/// <summary>
	/// Order: category button, the current bars, paging buttons, page input, help button, then the
	/// close button's parent.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(base.transform.Find(Defines.CategoryButtonRootName).gameObject);
		using (List<ItemInfoBar>.Enumerator enumerator = m_BarList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemInfoBar current = enumerator.Current;
				list.Add(current.gameObject);
			}
		}
		list.Add(base.transform.Find(Defines.PagingButtonRootName).gameObject);
		list.Add(m_PageInput.gameObject);
		list.Add(base.transform.Find(Defines.HelpButtonRootName).gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	private List<GameObject> GetCatFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		CategoryBar[] categoryBarArray = m_CategoryBarArray;
		foreach (CategoryBar categoryBar in categoryBarArray)
		{
			// Entries stay null until CategoryBarCreate runs, so they are skipped when this is
			// called from Awake.
			if (categoryBar != null)
			{
				list.Add(categoryBar.gameObject);
			}
		}
		return list;
	}

	/// <summary>
	/// Names this window uses: its prefab, the bar prefabs, the methods the bars call back, the
	/// icons of the marks and the names of its buttons.
	/// </summary>
	private static class Defines
	{
		public const string PrefabRoot = "Evolution";
		public const string PathRoot = "EvolutionBagWindow";
		public const string ListPartsRoot = "Window/Items/ItemInfoBar";
		public const string CategoryBarRoot = "Window/Items/CategoryBar";
		/// <summary>The bars call SelectExec, the category bars CategorySort.</summary>
		public const string S2CRoot = "SelectExec";
		public const string CategoryEventRoot = "CategorySort";
		public const string FRACTION = "/";
		public const string EquipmentIconName = "WindowItems_01_15";
		public const string AvatarIconName = "WindowItems_01_15";
		public const string RightHandShortcutIconName = "WindowItems_01_44";
		public const string NextButtonName = "NextPageButton";
		public const string BackButtonName = "BackPageButton";
		public const string PagingButtonRootName = "PagingButton";
		public const string PageInputRootName = "PageInput";
		public const string CategoryTweenRootName = "CategoryTween";
		public const string CategoryButtonRootName = "CategoryButton";
		public const string CloseButtonRootName = "CloseButton";
		public const string HelpButtonRootName = "HelpButton";
	}
}
