/*
 * Shows a dialog that lists inventory bags as selectable bars, merges bags that share an item
 * number, and reports the chosen bag or a cancel to the caller through a callback. Awake sets the
 * labels and builds focus navigation before any bars exist. Init must then be called to store the
 * list and callback, build the bars and refresh the focus parts. Selecting a bar updates the icon,
 * both name labels and the description. Both exits clear the bars, invoke the callback and destroy
 * the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DefenseStaminaItemSelectWindow : UiPanelControl
{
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

	private List<InventoryListResponsePacket.Bag> itemList { get; set; }
	/// <summary>
	/// Called with false and null on back, or with true and the selected bag on confirm.
	/// </summary>
	private Action<bool, InventoryListResponsePacket.Bag?> resultAction { get; set; }
	

	/// <summary>
	/// Gates OnBackKey; Awake sets it true.
	/// </summary>
	private bool m_isBackKey;
	

	private List<EvolutionDungeonItemBar> m_ItemBarList;

	/// <summary>
	/// The one highlighted bar. CreateBar sets it to the first bar it builds, so an empty item list
	/// leaves it null.
	/// </summary>
	private EvolutionDungeonItemBar m_NowSelectBar;

	private UIFocusableComponent m_FocusCom;


	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		SetText();
		// SetFocus runs before Init, so at this point the focus list holds only the buttons and
		// the scroll view; Init adds the bars later.
		SetFocus();
	}

	protected virtual void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseStamina_BtLabel_Use);
		// set text
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ResultGain_StarItemMedal_Done);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ui_General_BackButton);
	}

	public void Init(Action<bool, InventoryListResponsePacket.Bag?> resultAction , List<InventoryListResponsePacket.Bag> itemList)
	{
		// Clearing the selection makes CreateBar preselect the first bar it builds.
		this.m_NowSelectBar = null;
		this.resultAction = resultAction;
		this.itemList = itemList;
		CreateBar();
		
		m_FocusCom.SetParts(GetFocusObjList(),true);	
	}

	private void CreateBar()
	{
		// Bags with the same itemNo merge into one entry whose count is the sum; for example, two
		// bags of item 5 with counts 3 and 2 become one bar with count 5.
		CompactDictionary<int, InventoryListResponsePacket.Bag> itemDic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		
		foreach (InventoryListResponsePacket.Bag item in itemList)
		{
			if (itemDic.ContainsKey(item.itemNo))
			{
				var bag = itemDic[item.itemNo];
				bag.itemCount += item.itemCount;
				// Bag is a value type (it is used as Bag?), so the changed copy must be stored
				// back or the summed count is lost.
				itemDic[item.itemNo] = bag;
			}
			else
			{
				// The first bag seen for a number keeps its other fields, such as locked.
				itemDic.Add(item.itemNo, item);
			}
		}

		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		
		
		var list = itemDic.Values;

		foreach (var item in list)
		{
			var bar =CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Bag/DefenseStamina/DefenceStaminaUseItemBar", true).GetComponent<EvolutionDungeonItemBar>();
			m_ScrollBarPannel.AddBar(bar.gameObject, this);
			bar.Item = item;
			m_ItemBarList.Add(bar);
			
			// Only the first bar in dictionary order is preselected and has its details shown.
			if (m_NowSelectBar == null)
			{
				bar.Select();
				m_NowSelectBar = bar;
				var itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
				var itemElement = itemData.find(m_NowSelectBar.Item.itemNo);
				
				AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
				
				var name = itemElement.jpName;
				m_ItemNameLabel.text = name;
				m_RightTitleLabel.text = name;
				
				// The description is filled in later, when the coroutine invokes the callback.
				StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1 =>
				{
					m_DescLabel.text = arg1.desc;
				}),false, false, false));
			}
		}
		m_ScrollBarPannel.ScrollReset(false);
	}

	
	public override void OnChildClick(GameObject component)
	{
		var objName= component.name;

	
		// Clicks are routed by GameObject name, so renaming these prefab objects breaks the
		// routing.
		if (objName == "_Item")
		{
			ClickRepairItemBar(component);
		}

		if (objName == "DefenceStaminaWindow_BackButton")
		{
			ClickBackButton();
		}
		
		if (objName == "DefenceStaminaWindow_OkButton")
		{
			StartCoroutine(ClickOKButton());
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}

	private void ClickRepairItemBar(GameObject obj)
	{
		ItemElement itemElement;
		// The previous bar is unhighlighted before the clicked bar becomes current.
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = obj.GetComponent<EvolutionDungeonItemBar>();
		var itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		itemElement = itemData.find(m_NowSelectBar.Item.itemNo);
		m_NowSelectBar.Select();
		

		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);

		var name = itemElement.jpName;
		m_ItemNameLabel.text = name;
		m_RightTitleLabel.text = name;
		
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1 =>
		{		
			m_DescLabel.text = arg1.desc;	
		}),false, false, false));
		
	}

	private void ClickBackButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// The callback runs before the window is destroyed.
		this.resultAction(false, null);
		UnityEngine.Object.Destroy(this.gameObject);		
	}

	private IEnumerator ClickOKButton()
	{
		var itemData = m_NowSelectBar.Item;

		// Using a locked bag needs confirmation. The answer defaults to true, so it is used unless
		// the player declines.
		if (itemData.locked)
		{
			bool isSelect = true;
			YesNoExec yesNoWindow = YesNoExec.Create(res => isSelect= res, StringTable.GetStringTable(StringTable.TableData.UseItemMessage), string.Format(StringTable.GetStringTable(StringTable.TableData.DefenceLimitItemUseMessage), itemData.itemElement.jpName));

			//制御用
			while (yesNoWindow) yield return null;

			// The loop above waits until the dialog object is destroyed. Declining then ends the
			// coroutine with no callback, and the window stays open.
			if (!isSelect)
			{
				yield break;
			}
		}

		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();

		// もともとの画面のコールバックを起こす。
		this.resultAction(true, itemData);
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.HORIZONTAL,gameObject);
		// Links the back and select buttons to each other for directional focus moves.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject,null,null,m_SelectButtonLabel.transform.parent.gameObject,null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SelectButtonLabel.transform.parent.gameObject,null,null,null,m_BackButtonLabel.transform.parent.gameObject));

	}

	private List<GameObject> GetFocusObjList()
	{
		
		List<GameObject> objlist = new List<GameObject>();

		foreach (var bar in m_ItemBarList)
		{
			objlist.Add(bar.gameObject);
		}
		objlist.Add(m_BackButtonLabel.transform.parent.gameObject);
		// The list order is bars, back button, scroll view, then select button. The scroll view is
		// looked up by its path under Dialog_Base.
		objlist.Add(transform.Find("Dialog_Base/Scroll View").gameObject);
		objlist.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return objlist;
		
	}
}
