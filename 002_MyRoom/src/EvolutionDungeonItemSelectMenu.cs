/*
 * A selection panel that lists the repair items the player holds and passes the chosen one back to
 * whichever owning menu opened it. Awake fills fixed labels and builds focus navigation. Init then
 * builds the item bars and refreshes the focus targets. The item ids come from the constant table
 * and are matched against the owner's bag contents. Clicking a bar moves the selection and
 * refreshes the name, icon and description. Back and decide both tear down the bars and call the
 * same owner, with no item or with the selected bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EvolutionDungeonItemSelectMenu : UiPanelControl
{
	/// <summary>
	/// Gates OnBackKey; Awake sets it to true.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// Stored by Init and passed unchanged to the owner when the panel closes.
	/// </summary>
	private bool m_isMsg;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPannel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SelectButtonLabel;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_IconWaku;

	private UIFocusableComponent m_FocusCom;
	private List<EvolutionDungeonItemBar> m_ItemBarList;
	/// <summary>
	/// The currently highlighted bar. It is null until CreateBar finds a matching item, and null
	/// makes the decide button do nothing.
	/// </summary>
	private EvolutionDungeonItemBar m_NowSelectBar;

	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		// The list must exist before SetFocus, because GetFocusObjList walks it.
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		this.SetText();
		this.SetFocus();
	}

	private void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SELECT);
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DPREPAIR_MENU);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GOBACK_BUTTON);
	}

	/// <summary>
	/// Clears the selection before CreateBar, so the first bar built becomes selected. Focus parts
	/// are reset afterwards so the new bars can be reached.
	/// </summary>
	public void Init(bool isMsg)
	{
		m_isMsg = isMsg;
		m_NowSelectBar = null;
		this.CreateBar();
		m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		// Each entry's first value is read as an item id; entries whose first value is null are
		// skipped.
		List<ConstElement> entry = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		List<int> list = new List<int>();
		if (entry != null)
		{
			for (int i = 0; i < entry.Count; i++)
			{
				if (entry[i].value[0] == null)
				{
					continue;
				}
				list.Add(int.Parse(entry[i].value[0]));
			}
		}
		// The bag is taken from the first owner instance found, in this order, and ClickBackButton
		// and ClickOKButton use the same order.
		List<InventoryListResponsePacket.Bag> bagItems = null;
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			bagItems = EvolutionDungeonMenuManager.Instance.BagItemList;
		}
		else if (QuestDetailMenu.instance != null)
		{
			bagItems = QuestDetailMenu.instance.BagItemList;
		}
		else if (ChallengeDungeonMenuManager.inst != null)
		{
			bagItems = ChallengeDungeonMenuManager.inst.BagItemList;
		}
		else if (TechBattleManager.Inst != null)
		{
			bagItems = TechBattleManager.Inst.BagItem;
		}
		// Bag entries with a listed id are merged per item number. For example, stacks of 3 and 2
		// of the same item become one entry with count 5.
		CompactDictionary<int, InventoryListResponsePacket.Bag> compactDictionary = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag item in bagItems)
		{
			foreach (int item2 in list)
			{
				if (item2 != item.itemNo)
				{
					continue;
				}
				if (compactDictionary.ContainsKey(item.itemNo))
				{
					// The entry is read, changed and stored back so the summed count is kept even
					// if Bag is a value type.
					InventoryListResponsePacket.Bag bag = compactDictionary[item.itemNo];
					bag.itemCount += item.itemCount;
					compactDictionary[item.itemNo] = bag;
				}
				else
				{
					compactDictionary.Add(item.itemNo, item);
				}
			}
		}
		// Old bars are removed before new ones are added, so calling Init again does not duplicate
		// them.
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		GenericDictionaryExtention.MyCollection<InventoryListResponsePacket.Bag> values = compactDictionary.Values;
		using (IEnumerator<InventoryListResponsePacket.Bag> enumerator = values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				InventoryListResponsePacket.Bag current = enumerator.Current;
				foreach (int item3 in list)
				{
					if (item3 == current.itemNo)
					{
						EvolutionDungeonItemBar evolutionDungeonItemBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeonItemBar", isOrderNeed: true).GetComponent<EvolutionDungeonItemBar>();
						m_ItemBarList.Add(evolutionDungeonItemBar);
						evolutionDungeonItemBar.Item = current;
						// Only the first bar created fills the right-hand name, icon and
						// description.
						if (m_NowSelectBar == null)
						{
							m_NowSelectBar = evolutionDungeonItemBar;
							evolutionDungeonItemBar.Select();
							ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(evolutionDungeonItemBar.Item.itemNo);
							m_RightTitleLabel.text = (m_ItemNameLabel.text = itemElement.jpName);
							AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
							StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
							{
								m_DescLabel.text = arg1.desc;
							}));
						}
						m_ScrollBarPannel.AddBar(evolutionDungeonItemBar.gameObject, this);
					}
				}
			}
		}
		// Runs after all bars are added so the scroll position starts from the top of the new
		// list.
		m_ScrollBarPannel.ScrollReset(false);
	}

	/// <summary>
	/// Dispatches on the clicked object's name; names not listed here are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ItemBar":
			ClickRepairItemBar(component);
			break;
		case "BackButton":
			ClickBackButton();
			break;
		case "DecideButton":
			StartCoroutine(ClickOKButton());
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}

	/// <summary>
	/// Unhighlights the old bar and then shows the clicked bar's details. This relies on a bar
	/// already being selected, which holds whenever CreateBar built any bar.
	/// </summary>
	private void ClickRepairItemBar(GameObject obj)
	{
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = obj.GetComponent<EvolutionDungeonItemBar>();
		InventoryListResponsePacket.Bag item = m_NowSelectBar.Item;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		m_RightTitleLabel.text = (m_ItemNameLabel.text = itemElement.jpName);
		m_NowSelectBar.Select();
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_DescLabel.text = arg1.desc;
		}));
	}

	private void ClickBackButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// Passing null or a default Bag tells the owner that no item was chosen.
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, base.gameObject, m_isMsg);
		}
		else if (QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ChangeDpRecoverWindow(null, m_isMsg);
		}
		else if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
		}
		else if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPReparMenu(default(InventoryListResponsePacket.Bag), m_isMsg);
		}
	}

	/// <summary>
	/// A coroutine, so it can wait for the confirmation dialog before closing.
	/// </summary>
	private IEnumerator ClickOKButton()
	{
		if (m_NowSelectBar == null) yield break;
		InventoryListResponsePacket.Bag item = m_NowSelectBar.Item;
		// Only locked items ask for confirmation. isSelect starts true so that unlocked items skip
		// straight to closing.
		if (item.locked)
		{
			bool isSelect = true;
			YesNoExec yesNoExec = YesNoExec.Create(delegate(bool res)
			{
				isSelect = res;
			}, StringTable.GetStringTable(StringTable.TableData.MESSAGE_DECIDE), string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_REPAIR_CONFIRM_MESSAGE), item.itemElement.jpName));
			// Unity treats a destroyed object as false, so this loop waits one frame at a time
			// until the dialog is gone.
			while (yesNoExec)
			{
				yield return null;
			}
			if (!isSelect) yield break;
		}

		// Bars are destroyed before the owner switches windows, as in ClickBackButton, but here
		// the selected bar or its item is handed over.
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(m_NowSelectBar, base.gameObject, m_isMsg);
		}
		else if (QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ChangeDpRecoverWindow(m_NowSelectBar, m_isMsg);
		}
		else if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
		}
		else if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPReparMenu(m_NowSelectBar.Item, m_isMsg);
		}
	}

	/// <summary>
	/// Called from Awake, before any bars exist, so at first only the buttons and Option are focus
	/// targets until Init calls SetParts.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// Links the back and select buttons to each other so focus can move directly between them.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject, null, null, m_SelectButtonLabel.transform.parent.gameObject, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SelectButtonLabel.transform.parent.gameObject, null, null, null, m_BackButtonLabel.transform.parent.gameObject));
	}

	/// <summary>
	/// Bars come first, followed by the back button, the Option child and the select button; Option
	/// is looked up by name under this panel.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (EvolutionDungeonItemBar item in m_ItemBarList)
		{
			list.Add(item.gameObject);
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.Add(base.transform.Find("Option").gameObject);
		list.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return list;
	}
}
