/*
 * Shows the bag contents beside a challenge-dungeon reward box window and lets the player pick an
 * item to destroy. Create instantiates the prefab, stores the result callback, builds the reward
 * box for the floor and wires keyboard focus over both windows. Start builds the category and item
 * bars, then the IEnumerator Init loads the equip list and the inventory, filters them and sorts
 * them into per-category lists. BarInit and UpdateBar then page that data through a fixed set of
 * ten reusable bars. Destroying an item reloads everything, and closing reports OK or Cancel
 * through the callback before destroying both windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardBagWindow : UiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel; //ウィンドウタイトル表示用ラベル
	[SerializeField]
	private UILabel m_CategoryButtonLabel; //カテゴリ設定用ボタンラベル
	[SerializeField]
	private UILabel m_CloseButtonLabel; //もどるボタンラベル
	[SerializeField]
	private UILabel m_WeightLabel;		//重さや金額用のラベル
	[SerializeField]
	private UILabel m_WeightTextLabel;	//重さの下記テキスト用のラベル
	[SerializeField]
	private UILabel m_FrameLabel;       //枠数用のラベル
	[SerializeField]
	private UILabel m_FrameTextLabel;   //枠性のテキスト用のラベル
	[SerializeField]
	private UILabel m_CategoryTextLabel;   //カテゴリテキスト用のラベル

	[SerializeField]
	private UIGrid m_BarGrid;			//バーグリッド
	[SerializeField]
	private UIDraggablePanel m_DraggablePanel; //ドラッグパネル
	/// <summary>
	/// The reusable item bars built once in CreateBar; UpdateBar only refills them and shows or
	/// hides them per page.
	/// </summary>
	private List<ItemInfoBar> m_BarList; //バー
	private GameObject m_BarPrefab; //バープレハブ
	/// <summary>
	/// These names are handed to the bars as message targets, so nameof keeps them in step if
	/// SelectExec or CategorySort is renamed.
	/// </summary>
	readonly string SELECT_METHOD_NAME = nameof(SelectExec);
	readonly string EVENT_METHOD_NAME = nameof(CategorySort);

	readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0, -1);        //ドラッグパネルのデフォルト座標
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 400); //ドラッグパネルのデフォルトクリップ範囲

	/// <summary>
	/// Index 0 holds every bag item that survives Init's filters, and indexes 1 to 6 hold the same
	/// items split by category in m_CategoryNames order; Awake creates one list per category name.
	/// </summary>
	private List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList; //アイテム情報
	/// <summary>
	/// This is both the number of bar objects CreateBar makes and the number of items shown per
	/// page.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;
	readonly string[] m_CategoryNames =    //アイテムカテゴリ名対応配列
			{StringTable.GetStringTable(StringTable.TableData.CATEGORY_ALL),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_ITEM),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_WEP),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_CLOTH),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_SYSTEM),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_MAGI),
			StringTable.GetStringTable(StringTable.TableData.CATEGORY_KEY)
			};
	[SerializeField]
	private UIGrid m_CategoryGrid; //カテゴリボタングリッド
	[SerializeField]
	private TweenScale m_TweenScale; //カテゴリパネルアニメーション
	[SerializeField]
	private BoxCollider m_FullCollider; //全画面コライダー

	/// <summary>
	/// Indexes m_ItemInfoList directly; its default of 0 selects the all-items list until
	/// CategorySort sets it from a bar's CategoryNo.
	/// </summary>
	ItemBagUIManager.ItemCategory m_CategoryIndex; //カテゴリインデックス
	private CategoryBar[] m_CategoryBarArray; //カテゴリバー配列
	[SerializeField]
	private BarPageControl m_BarPageCtrl; //バーページ

	/// <summary>
	/// Keyed by itemUniqueNo, these dictionaries are filled in Init and read by UpdateBar for
	/// weapon and cloth bars.
	/// </summary>
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList; //武器ユニークインフォリスト
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList; //衣装ユニークインフォリスト
	private EquipListResponsePacket m_EQListPacket;							    		   //装備リストレスポンスパケット

	/// <summary>
	/// Called exactly once per close path: OK from DestroyObj, Cancel from CloseButtonTask.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result;
	ChallengeDungeonRewardBoxWindow m_CDRewardBox;
	private UIFocusableComponent m_FocusCom;
	private UIFocusableComponent m_CatFocusCom;



	public ChallengeDungeonRewardBagWindow()
	{
	}

	protected System.Action<GameConstants.WindowResult> window_result
	{
		set { m_Result = value; }
	}

	protected ChallengeDungeonRewardBoxWindow cd_reward_box
	{
		set { m_CDRewardBox = value; }
	}

	//生成
	public static ChallengeDungeonRewardBagWindow Create(
		System.Action<GameConstants.WindowResult> res,
		int in_floor_no)
	{
		// The Init call must follow creation, because the reward box and focus setup need the
		// callback and floor number.
		var window = CommonApi.CreateUi("Window/ChallengeDungeon/CD_RewardBagWindow", "ChallengeDungeonRewardBagWindow").GetComponent<ChallengeDungeonRewardBagWindow>();
		window.Init(res, in_floor_no);
		return window;
	}
	//初期化
	private void Init(
		System.Action<GameConstants.WindowResult> res,
		int in_floor_no)
	{
		m_Result = res;
		// The reward box receives this window and is destroyed together with it in DestroyObj and
		// CloseButtonTask.
		m_CDRewardBox = ChallengeDungeonRewardBoxWindow.Create(this, in_floor_no);

		SetFocus();
	}

	protected override void Awake()
	{
		base.Awake();
		UIManager.MainUIVisible = false;
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_BAG);
		m_BarList = new List<ItemInfoBar>();
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		m_BarPrefab = Resources.Load("Window/Items/ItemInfoBar") as GameObject;
		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		// The lists are created once here; AllListClear empties them on each reload rather than
		// reallocating.
		for (int i = 0; i < m_CategoryNames.Length; ++i)
		{
			//切り分けはしているがほとんど全ての情報が
			//UI定義上の問題でここで取得される
			m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
		}
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BAG_06);
		m_FullCollider.enabled = false;
		// The full-screen collider covers the whole UI root and stays disabled until the category
		// panel opens, so a click outside the panel closes it.
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

		//座標補正
		Vector3 localpos = transform.localPosition;
		// This keeps y and anchors x from the left edge: for a UI root 1280 wide, x becomes -640 +
		// 265 = -375.
		transform.localPosition = new Vector3(
			-GameSystemBase.UIRootWidth * 0.5f + 265.0f,
			localpos.y, 0);

		m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BAG_04);
		m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_BAG_05);

		// Page control changes redraw only the bars, without reloading data.
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			UpdateBar(page);
		};
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		// The slots stay null until CategoryBarCreate fills them in Start.
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
	}

	IEnumerator Start()
	{
		m_BarPageCtrl.NowPage = 1;
		m_FullCollider.enabled = false;
		// CategoryBarCreate and CreateBar depend on the array, list and prefab set up in Awake,
		// and must run before Init so that BarInit has bars to fill.
		CategoryBarCreate();
		CreateBar();
		m_TweenScale.Reset(false);
		m_TweenScale.enabled = false;

		yield return Init();
		// The category panel is hidden only after the first load, which leaves it closed to match
		// the disabled collider.
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);
	}

	public void DestroyObj() 
	{
		// Returns OK, unlike the back and close paths, which return Cancel.
		m_Result(GameConstants.WindowResult.OK);
		Destroy(m_CDRewardBox.gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// This clears the data only; the bar objects are kept.
	/// </summary>
	void AllListClear()
	{
		for (int i = 0; i < m_CategoryNames.Length; ++i)
		{
			m_ItemInfoList[i].Clear();
		}
		GenericDictionaryExtention.Clear(m_ClothUniqueInfoList);
		GenericDictionaryExtention.Clear(m_WeaponUniqueInfoList);
	}

	//アイテム情報を一から取得
	public IEnumerator Init()
	{
		int totalWeight = 0;
		// Each call rebuilds everything from the server, so it is also used after a destroy in
		// SelectExec.
		AllListClear();
		DraggablePanelReset();
		// The equip list is requested first because the filter loop below reads m_EQListPacket.
		CommonUtilBase.CreateConnectDialog();

		//装備リストの取得
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
		(obj) =>
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket());

		//インベントリリストの取得(1回)
		yield return CommonApi.GetInventoryItemListStart(
		(obj) =>
		{
			//以下に受け取る正常終了時の処理を記す
			m_ItemInfoList[0].AddRange(obj.inBag);
			// Server counts, shown as used slots over total slots, for example "12/40".
			m_FrameLabel.text = obj.inBagItemCount + "/" + obj.inBagFrameCount;
		});

		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		// Walks the all-items list, dropping some entries in place and copying the rest into their
		// category lists.
		for (int i = 0; i < m_ItemInfoList[0].Count; i++)
		{
			var elem = itemData.find(m_ItemInfoList[0][i].itemNo);

			// Weight is summed before the equipped and locked checks, so removed entries still add
			// to the total: weight 3 with count 4 adds 12.
			totalWeight += elem.weight * m_ItemInfoList[0][i].itemCount;

			// 使用中装備は消す
			if (elem.itemKind == 2)
			{
				// After a removal, i is stepped back so the element that slid into slot i is not
				// skipped; equipped kind-2 items match inEquipItemList and kind-3 items match
				// avatarItemList.
				if (System.Array.FindIndex(m_EQListPacket.inEquipItemList, id => id == m_ItemInfoList[0][i].itemUniqueNo) >= 0)
				{
					m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
					i--;
					continue;
				}
			}
			else if (elem.itemKind == 3)
			{
				if (System.Array.FindIndex(m_EQListPacket.avatarItemList, id => id == m_ItemInfoList[0][i].itemUniqueNo) >= 0)
				{
					m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
					i--;
					continue;
				}
			}

			var bag = m_ItemInfoList[0][i];
			// Locked items are dropped from the list as well, so they never appear under any
			// category.
			if (bag.locked)
			{
				m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
				i--;
				continue;
			}

			// The kinds map to list indexes as 1→1, 2→2, 3→3, 4→6, 6→4 and 7→5; kind 5 stays only
			// in the all-items list.
			switch (elem.itemKind)
			{
				case 1:
					m_ItemInfoList[1].Add(m_ItemInfoList[0][i]);
					break;
				case 2:
					m_ItemInfoList[2].Add(m_ItemInfoList[0][i]);
					// Stores the unique info under its unique number so that UpdateBar can index
					// m_WeaponUniqueInfoList with bag.itemUniqueNo.
					CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i],
						(weapon) =>
						{
							GenericDictionaryExtention.Add(m_WeaponUniqueInfoList,
								weapon.wepPacket.inUniqueNo, weapon);
						}, true);
					break;
				case 3:
					m_ItemInfoList[3].Add(m_ItemInfoList[0][i]);
					CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i],
						(cloth) =>
						{
							GenericDictionaryExtention.Add(m_ClothUniqueInfoList,
								cloth.clothPacket.inUniqueNo, cloth);
						}, true);
					break;
				case 4:
					m_ItemInfoList[6].Add(m_ItemInfoList[0][i]);
					break;
				case 5:
					break;
				case 6:
					m_ItemInfoList[4].Add(m_ItemInfoList[0][i]);
					break;
				case 7:
					m_ItemInfoList[5].Add(m_ItemInfoList[0][i]);
					break;
			}
		}
		// Shows the summed weight against the player's maximum, for example "12g/500".
		m_WeightLabel.GetComponent<UILabel>().text = totalWeight + "g/" + PlayerController.inst.playerStatus.maxWeight;

		// Redraws the current category, keeping the current page unless BarInit has to clamp it.
		BarInit();
		CommonUtilBase.DeleteConnectDialog();
	}

	//バー初期化
	private void BarInit()
	{
		// Page count is the ceiling of count / MAX_BAR_COUNT: 25 items give 25/10+1 = 3 pages, 20
		// items give 3-1 = 2. An empty category keeps its one page.
		int barPageMax = m_ItemInfoList[(int)m_CategoryIndex].Count / MAX_BAR_COUNT + 1;
		if (m_ItemInfoList[(int)m_CategoryIndex].Count != 0 && m_ItemInfoList[(int)m_CategoryIndex].Count % MAX_BAR_COUNT == 0)
		{
			barPageMax--;
		}
		if (barPageMax == 1)
		{
			m_BarPageCtrl.MaxPage = barPageMax;
		}
		else
		{
			m_BarPageCtrl.MaxPage = barPageMax;
		}
		// After a destroy shrinks the list, the page is pulled back to the last page that still
		// exists.
		if (m_BarPageCtrl.NowPage > barPageMax)
		{
			m_BarPageCtrl.NowPage = barPageMax;
		}

		UpdateBar(m_BarPageCtrl.NowPage);
	}

	//バー情報更新
	private void UpdateBar(int nowPage)
	{
		var itemInfoList = m_ItemInfoList[(int)m_CategoryIndex];
		// First list index for the page: page 3 starts at 20, so with 25 items bars 0 to 4 show
		// items 20 to 24 and bars 5 to 9 are hidden.
		int barIndexCount = (nowPage - 1) * MAX_BAR_COUNT;

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (barIndexCount + i < itemInfoList.Count)
			{
				var bag = itemInfoList[barIndexCount + i];
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetBag(bag);

				ItemElement element = m_BarList[i].Element;

				// バー情報設定
				// 武器・防具
				if (element.itemKind == 2 || element.itemKind == 3)
				{
					m_BarList[i].SetLabel(element.jpName, string.Empty);
					// Weapons and cloth are checked against the equip list; Init has already
					// removed equipped items, so this mark reflects that filter.
					bool isEquiped = System.Array.FindIndex(m_EQListPacket.inEquipItemList, (id) => id == bag.itemUniqueNo) >= 0;
					m_BarList[i].SetEquipMark(isEquiped, "WindowItems_01_15", Color.red, Color.black);
					if (element.itemKind == 2)
					{
						// Reads the unique info that Init stored under the same itemUniqueNo.
						m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[bag.itemUniqueNo]);
					}
					else
					{
						m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[bag.itemUniqueNo]);
					}
				}
				// オブジェクト・貴重品
				else if (element.itemKind == 6 || element.itemKind == 7)
				{
					m_BarList[i].SetLabel(element.jpName, string.Empty);
					bool isEquiped = System.Array.FindIndex(m_EQListPacket.avatarItemList, (id) => id == bag.itemUniqueNo) >= 0;
					m_BarList[i].SetEquipMark(isEquiped, "WindowItems_01_15", Color.red, Color.black);
				}
				// ショートカット
				else if (element.itemKind == 1 && element.isShortCut > 0)
				{
					// For a kind-1 item that can be set as a shortcut, the mark shows whether it
					// currently is one.
					bool isShortCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(bag.itemUniqueNo);
					m_BarList[i].SetLabel(element.jpName, string.Empty);
					m_BarList[i].SetEquipMark(isShortCut, "WindowItems_01_44", new Color32(0, 200, 255, 255), Color.blue);
				}
				else
				{
					m_BarList[i].SetLabel(element.jpName, string.Empty);
					m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
				}
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		// An empty category still shows bar 0 in off mode, so that the focus list keeps a target.
		if (itemInfoList.Count <= 0)
		{
			//現状フォーカスを動かせないのでこれで代用
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetOffMode();
		}
		m_BarGrid.Reposition();

		//ドラッグパネルリセット
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		// The panel is reset after every redraw, so a page change always starts scrolled to the
		// top.
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		m_DraggablePanel.DisableSpring();
		// Rebuilds the focus parts, because bar visibility changed.
		UpdateFocus();
	}

	//バー作成
	private void CreateBar()
	{
		// Each bar is made draggable inside m_DraggablePanel and reports clicks to SelectExec on
		// this object.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			GameObject bar = CommonApi.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
			UIDragPanelContents dragContent = bar.AddComponent<UIDragPanelContents>();
			dragContent.draggablePanel = m_DraggablePanel;
			ItemInfoBar itembar = bar.GetComponent<ItemInfoBar>();

			itembar.WindowHalfSize = 200.0f;
			m_BarGrid.Reposition();
			itembar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			itembar.SetEquipMark(false, string.Empty, Color.white, Color.white);
			// Bars start hidden; UpdateBar activates only as many as the page needs.
			bar.SetActive(false);
			m_BarList.Add(itembar);
		}
	}

	//バー押したときの処理
	private void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		// Both windows are hidden while the count window is open and shown again in its callback.
		// The lists and the reward box are refreshed only on YES.
		m_CDRewardBox.gameObject.SetActive(false);
		gameObject.SetActive(false);
		EvolutionItemCountWindow d = EvolutionItemCountWindow.Create(
						(res) =>
						{
							m_CDRewardBox.gameObject.SetActive(true);
							gameObject.SetActive(true);
							if (res == GameConstants.WindowResult.YES)
							{
								StartCoroutine(Init());
								m_CDRewardBox.infoUpdate();
							}
						}, bag, EvolutionItemCountWindow.Type.Destroy);
		// Only z is changed, so the count window keeps its own x and y.
		d.transform.localPosition =
			 new Vector3(
							 d.transform.localPosition.x,
							 d.transform.localPosition.y,
						 0.0f);
	}

	/// <summary>
	/// ドラッグパネルを初期位置に戻す。
	/// </summary>
	public void DraggablePanelReset()
	{
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	//カテゴリバー作成
	public void CategoryBarCreate()
	{
		GameObject categorybar = Resources.Load("Window/Items/CategoryBar") as GameObject;
		// The loop relies on the array that Awake allocated, with one bar per category name, so
		// CategoryNo matches the m_ItemInfoList index.
		for (int i = 0; i < m_CategoryBarArray.Length; i++)
		{
			m_CategoryBarArray[i] = CommonApi.CreatePreUI(categorybar, m_CategoryGrid.transform).GetComponent<CategoryBar>();
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].eventReceiver = gameObject;
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
		}
		m_CategoryGrid.Reposition();

		// If SetFocus ran before this method, the category focus still points at the null slots,
		// so it is given the filled list here.
		if (m_CatFocusCom != null)
		{
			m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
		}
	}

	/// <summary>
	/// カテゴリ別のソートを行う。
	/// </summary>
	/// <param name="bar">カテゴリバー</param>
	private void CategorySort(CategoryBar bar)
	{
		//選択したカテゴリを設定し、
		//パネルの位置を元に戻し、
		//ソートしなおす
		m_CategoryButtonLabel.text = bar.CategoryName;
		m_DraggablePanel.DisableSpring();
		DraggablePanelReset();
		// Page 1 is set before BarInit, so every category switch starts from the first page.
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;
		m_BarPageCtrl.NowPage = 1;
		BarInit();
		// CategorySort is reached from an open panel, so this toggle closes it.
		CategoryOpen();
	}

	//カテゴリ開閉
	public void CategoryOpen()
	{
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
		m_TweenScale.Toggle();
		// The collider state doubles as the open flag: enabled means the panel is open, and the
		// category focus follows it.
		m_FullCollider.enabled = m_FullCollider.enabled ? false : true;
		if (m_CatFocusCom != null)
		{
			m_CatFocusCom.enabled = m_FullCollider.enabled;
		}
	}

	public void CategotyTweenEnd()
	{
		// Once the close animation ends, the category bars are hidden; nothing happens when it
		// ends on opening.
		if (!m_FullCollider.enabled)
		{
			var barList = m_CategoryBarArray;
			for (int i = 0; i < barList.Length; ++i)
			{
				var bar = barList[i];
				CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
			}
		}
	}

	//ウィンドウのチャイルドクリック時の処理
	public override void OnChildClick(GameObject component)
	{
		string objName = component.name;
		// Dispatch is by GameObject name, so renaming these objects in the prefab breaks the
		// matching.
		if (objName == null)
		{
			;                                                //前提として何かしらが設定されている事が条件
		}
		else if (objName == "CategoryBar")        //カテゴリ設定カテゴリバーの場合
		{
			CategoryOpen();                         //カテゴリ開閉
		}
		else if (objName == "OtherClose")                //フルコライダーのクリック(フルコライダーは全体)
		{
			CategoryOpen();                         //カテゴリ開閉
		}
		else if (objName == "ReturnBtn")              //もどるボタン
		{
			CloseButtonTask();
		}
	}

	protected virtual void CloseButtonTask()
	{
		// Cancel is reported before both windows are destroyed.
		m_Result(GameConstants.WindowResult.Cancel);

		Destroy(m_CDRewardBox.gameObject);
		Destroy(gameObject);
	}

	//バックキー設定
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open, so that the overlay handles it
		// instead.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		CloseButtonTask();

	}

	public void SetFocus()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.AddRange(GetFocusObjList());
		// A single horizontal focus list spans this window and the reward box.
		focusObjList.AddRange(m_CDRewardBox.GetFocusObjList());

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		m_FocusCom.onSubmitKeyAction = (obj) =>
		{
			// Submitting on the category button hands focus to the category bars; CategoryOpen
			// then sets that focus from the collider state.
			if (obj != null && obj.name == "CategoryBar")
			{
				if (m_CatFocusCom != null)
				{
					m_CatFocusCom.enabled = true;
				}
			}
		};

		// GetCatFocusObjList skips null slots, so this works even before CategoryBarCreate has
		// filled the array.
		m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		m_CatFocusCom.onSubmitKeyAction = (obj) =>
		{
			if (obj != null)
			{
				if (m_CatFocusCom != null)
				{
					m_CatFocusCom.enabled = false;
				}
			}
		};
		// The category focus starts off and is enabled only while the panel is open.
		m_CatFocusCom.enabled = false;
	}

	public void UpdateFocus()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.AddRange(GetFocusObjList());
		focusObjList.AddRange(m_CDRewardBox.GetFocusObjList());

		// m_FocusCom exists only after SetFocus, which Create's Init calls.
		if (m_FocusCom != null)
		{
			m_FocusCom.SetParts(focusObjList, false);
		}
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> result = new List<GameObject>();
		// The focusable targets are the parents of the category and close labels, not the labels
		// themselves.
		result.Add(m_CategoryButtonLabel.transform.parent.gameObject);
		foreach (ItemInfoBar bar in m_BarList)
		{
			result.Add(bar.gameObject);
		}
		result.AddRange(m_BarPageCtrl.GetFocusObjList());
		result.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return result;
	}

	private List<GameObject> GetCatFocusObjList()
	{
		List<GameObject> result = new List<GameObject>();

		CategoryBar[] catBarList = m_CategoryBarArray;
		for (int i = 0; i < catBarList.Length; i++)
		{
			CategoryBar bar = catBarList[i];

			// Null slots are skipped because the array is allocated in Awake but filled only later
			// in Start.
			if (bar != null)
			{
				result.Add(bar.gameObject);
			}
		}

		return result;
	}
}
