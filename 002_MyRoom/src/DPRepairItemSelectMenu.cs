/*
 * Shows a picker of the bag items whose item numbers appear in a constant-data list, and hands the
 * chosen item to a callback. Init filters the bag, merges counts per item number, creates one bar
 * per item and selects the first bar, filling the icon, name and description. Clicking a bar moves
 * the selection. The back and OK buttons clear the bars, call the matching action and destroy the
 * panel. The callers must set both actions before either button is used. Gamepad focus is built in
 * Awake and re-registered in Init once the bars exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 修理アイテム選択メニュー
/// </summary>
public class DPRepairItemSelectMenu : UiPanelControl
{
	/// <summary>ScrollBarPanel_lambda</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPannel;
	/// <summary>アイテム説明</summary>
	[SerializeField]
	private UILabel m_DescLabel;
	/// <summary>ラベル(選択リスト)</summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	/// <summary>ラベル(アイテム説明)</summary>
	[SerializeField]
	private UILabel m_RightTitleLabel;
	/// <summary>ラベル(戻る)</summary>
	[SerializeField]
	private UILabel m_BackButtonLabel;
	/// <summary>ラベル(OK)</summary>
	[SerializeField]
	private UILabel m_SelectButtonLabel;
	/// <summary>アイテム名ラベル</summary>
	[SerializeField]
	private UILabel m_ItemNameLabel;
	/// <summary>アイテムアイコン</summary>
	[SerializeField]
	private UISprite m_IconSprite;
	/// <summary>アイテムアイコン枠</summary>
	[SerializeField]
	private UISprite m_IconWaku;
	/// <summary>バープレハブ</summary>
	[SerializeField]
	private GameObject m_BarPrefab;
	/// <summary>UiFocusComponentに追加する通常ボタンのリスト</summary>
	private List<EvolutionDungeonItemBar> m_ItemBarList;
	/// <summary>現在選択中の修理アイテムバー</summary>
	private EvolutionDungeonItemBar m_NowSelectBar;
	/// <summary>修理アイテム選択時のアクション</summary>
	private Action<InventoryListResponsePacket.Bag> m_SelectAction;
	/// <summary>戻るボタン選択時のアクション</summary>
	private Action m_BackAction;
	/// <summary>BackKey許可フラグ</summary>
	private bool m_IsBackKey;
	/// <summary>UI操作コンポーネント</summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetText();
		// The list must exist before SetFocus, because GetFocusObjList iterates it; at this point
		// it is empty, so the first focus set holds only the buttons.
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		//バックキー許可
		m_IsBackKey = true;
		SetFocus();
	}

	/// <summary>
	/// 各UIの文字を設定する
	/// </summary>
	private void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._1616);
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData._2262);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._2953);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="bagItemList">バッグアイテムリスト</param>
	public void Init(List<InventoryListResponsePacket.Bag> bagItemList)
	{
		// Clearing the selection lets CreateBar select the first bar it creates.
		m_NowSelectBar = null;
		CreateBar(bagItemList);

		// Re-registers the focus parts now that the bars exist, in the order bars, back button,
		// named child, OK button.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// 戻るボタン選択時のアクション設定
	/// </summary>
	/// <param name="backAction">戻るボタン選択時のアクション</param>
	public void SetBackAction(Action backAction)
	{
		m_BackAction = backAction;
	}

	/// <summary>
	/// 修理アイテム選択時のアクション設定
	/// </summary>
	/// <param name="selectAction">修理アイテム選択時のアクション</param>
	public void SetSelectAction(Action<InventoryListResponsePacket.Bag> selectAction)
	{
		m_SelectAction = selectAction;
	}

	/// <summary>
	/// バーを生成する
	/// </summary>
	/// <param name="bagItemList">バッグアイテムリスト</param>
	private void CreateBar(List<InventoryListResponsePacket.Bag> bagItemList)
	{
		// Each ID is the first value of a constant entry; entries with a null first value are
		// skipped, and int.Parse throws on non-numeric text.
		List<int> repairIdList = new List<int>();
		//アイテムIDを取得する
		List<ConstElement> repairIdData = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (repairIdData != null)
		{
			for (int i = 0; i < repairIdData.Count; i++)
			{
				if (repairIdData[i].value[0] != null)
				{
					repairIdList.Add(int.Parse(repairIdData[i].value[0]));
				}
			}
		}

		// Keeps only the bag entries whose item number is in the ID list, and sums their counts
		// per number: bag entries for item 5 with counts 3 and 2 become one entry with count 5.
		CompactDictionary<int, InventoryListResponsePacket.Bag> bagDic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag item in bagItemList)
		{
			foreach (int repairItemId in repairIdList)
			{
				if (item.itemNo == repairItemId)
				{
					if (bagDic.ContainsKey(item.itemNo))
					{
						// The entry is read, summed and written back, so the dictionary holds the
						// total.
						InventoryListResponsePacket.Bag bag = bagDic[item.itemNo];
						bag.itemCount += item.itemCount;
						bagDic[item.itemNo] = bag;
					}
					else
					{
						bagDic.Add(item.itemNo, item);
					}
				}
			}
		}

		foreach (InventoryListResponsePacket.Bag item in bagDic.Values)
		{
			foreach (int repairItemId in repairIdList)
			{
				if (repairItemId == item.itemNo)
				{
					EvolutionDungeonItemBar itemBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3116226080u), true).GetComponent<EvolutionDungeonItemBar>();
					m_ScrollBarPannel.AddBar(itemBar.gameObject, this);
					itemBar.Item = item;
					m_ItemBarList.Add(itemBar);
					// Only the first bar created is selected and shown in the detail area; with no
					// matching items, no bar exists and m_NowSelectBar stays null.
					if (m_NowSelectBar == null)
					{
						m_NowSelectBar = itemBar;
						itemBar.Select();
						ItemElement stItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
						AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, stItem.iconPath);
						string name = stItem.jpName;
						m_ItemNameLabel.text = name;
						m_RightTitleLabel.text = name;
						// The description is fetched by a coroutine, so the label changes only
						// when the callback runs.
						StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1) =>
						{
							m_DescLabel.text = arg1.desc;
						}, false, false, false));
					}
				}
			}
		}

		// Resets the scroll position after every bar has been added.
		m_ScrollBarPannel.ScrollReset(false);
	}

	/// <summary>
	/// 子オブジェクトのクリック時の処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Dispatches on the clicked object's name; any other name is ignored.
		string name = component.name;
		if (name == Module.gxl<string>(2516064169u))
			//アイテムバーがクリックされた時の処理
			ClickRepairItemBar(component);
		else if (name == Module.gxm<string>(3281986360u))
			//戻るボタンをクリック
			ClickBackButton();
		else if (name == Module.gxl<string>(3066065892u))
			//決定ボタンをクリック
			ClickOKButton();
	}

	/// <summary>
	/// バックキー
	/// </summary>
	public override void OnBackKey()
	{
		// The shown code sets this flag only to true in Awake, so the back key acts like the back
		// button.
		if (m_IsBackKey)
		{
			ClickBackButton();
		}
	}

	/// <summary>
	/// 修理アイテム選択時の処理
	/// </summary>
	/// <param name="obj">選択した修理アイテムバー</param>
	private void ClickRepairItemBar(GameObject obj)
	{
		// Removes the highlight from the old bar before selecting the new one; the detail update
		// repeats the one in CreateBar.
		m_NowSelectBar.NonSelect();
		EvolutionDungeonItemBar selectedItemBar = obj.GetComponent<EvolutionDungeonItemBar>();
		m_NowSelectBar = selectedItemBar;
		m_NowSelectBar.Select();
		ItemElement stItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.Item.itemNo);
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, stItem.iconPath);
		string name = stItem.jpName;
		m_ItemNameLabel.text = name;
		m_RightTitleLabel.text = name;
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, (arg1) =>
		{
			m_DescLabel.text = arg1.desc;
		}, false, false, false));
	}

	/// <summary>
	/// 戻るボタンクリック時の処理
	/// </summary>
	private void ClickBackButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// m_BackAction must have been set through SetBackAction; it runs before the panel is
		// destroyed.
		m_BackAction();
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// 決定ボタンクリック時の処理
	/// </summary>
	private void ClickOKButton()
	{
		// Ignores OK when nothing is selected, such as when the bag held no listed item.
		if (m_NowSelectBar == null)
		{
			return;
		}
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		// The chosen bag entry goes to the select action before the panel and its bars are
		// destroyed.
		m_SelectAction(m_NowSelectBar.Item);
		DestroyImmediate(gameObject);
	}

	//パッドによる操作の設定
	private void SetFocus()
	{
		// Horizontal pad navigation over the focus list, which is still empty of bars when Awake
		// calls this.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Pad cancel only moves focus to the back button; closing is left to the button itself
			// or to OnBackKey.
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// UiFocusableComponentに使用する通常ボタンリストを返す
	/// </summary>
	/// <returns>通常ボタンリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (EvolutionDungeonItemBar component in m_ItemBarList)
		{
			list.Add(component.gameObject);
		}
		// Each button is the parent object of its label, so focus lands on the button rather than
		// on the text.
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.Add(transform.Find(Module.gxp<string>(343324372u)).gameObject);
		list.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return list;
	}
}
