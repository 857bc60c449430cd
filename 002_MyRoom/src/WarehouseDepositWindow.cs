/*
 * Shows the bag inventory as a paged list of item bars so the player can pick an item to deposit
 * into the warehouse. The Init coroutine fetches inventory, equipment and character status,
 * buckets bag items by kind into m_ItemDic, picks and sorts m_SelectList, computes the page count
 * and fills the bars. Category, sort and filter changes each rebuild or re-sort m_SelectList,
 * recompute MaxPage, return to page one and redraw through UpdateBar. Clicking an item bar passes
 * the item to the manager, which runs the deposit, count or detail flow. Manager must be set
 * before Start runs, and AddLinkEle must be called before Init, because Init's AddLinkBar uses the
 * focus component AddLinkEle stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所持品から倉庫に預けるアイテムを選ぶWindow
/// </summary>
public class WarehouseDepositWindow : UiPanelControl
{
	/// <summary>
	/// Both the number of bars created and the page size: page p shows m_SelectList entries
	/// (p-1)*10 through (p-1)*10+9.
	/// </summary>
	private const int BAR_MAX = 10;

	//テキスト
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_CatLabel;
	[SerializeField] UILabel m_BagWeightLabel;
	[SerializeField] UILabel m_BagFrameLabel;
	[SerializeField] UILabel m_CloseButtonLabel;
	[SerializeField] UILabel m_SortLabel;
	[SerializeField] UILabel m_BagWeightValLabel;
	[SerializeField] UILabel m_BagFrameValLabel;
	[SerializeField] BarPageControl m_BarPageCtrl;

	//スクロールパネル
	[SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;

	//マネージャー
	WarehouseWindowManager m_Mane;

	//キャラステータス情報
	ChrStatResponsePacket m_ChrStat;

	//バッグアイテムリスト
	CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;

	//表示用リスト
	List<InventoryListResponsePacket.Bag> m_SelectList;

	//表示アイテム種別
	WarehouseWindowManager.ItemKind m_NowDispKind;
	/// <summary>
	/// ChangeSort compares against this to skip a redundant sort, and Init re-applies it to each
	/// freshly built list.
	/// </summary>
	SortFilterUtil.SortKind m_NowSortKind;

	//バーリスト
	List<ItemBarBase> m_BarList;

	//初期化
	bool m_isInit;

	//戻る
	bool m_isBackKey;

	//装備情報
	EquipListResponsePacket m_EQListRes;

	//カテゴリーボタン
	[SerializeField] PullDownListButton m_CategoryPullDownButton;
	[SerializeField] PullDownListButton m_SortPullDownButton;

	//ヘルプ
	[SerializeField] GameObject m_helpBookButton;
	/// <summary>
	/// Stays null when no usable help book is found; OnClickHelpBook then does nothing.
	/// </summary>
	HelpBookElement m_helpBookElement;

	//リンクボタンリスト
	List<UIFocusableItemLinkElem> m_PageLinkEleList;
	/// <summary>
	/// The drawer window's pull-down button, given to every item bar's focus link in AddLinkBar.
	/// </summary>
	GameObject m_DrawFirstObj;
	/// <summary>
	/// Stored by AddLinkEle and read by AddLinkBar; if Init runs before AddLinkEle, this is still
	/// null when AddLinkBar uses it.
	/// </summary>
	UIFocusableComponent m_FocusCom;

	//フィルター設定データ
	ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	protected override void Awake()
	{
		base.Awake();

		//アイテム情報リスト初期化
		m_ItemDic = new CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>>();
		// Registers an empty list for each of the first eight ItemKind values, cast from integers,
		// so Init can clear and index buckets by kind without checking for missing keys.
		for(int i = 0; i < 8; ++i)
		{
            m_ItemDic.Add((WarehouseWindowManager.ItemKind)i,new List<InventoryListResponsePacket.Bag>());
		}

		m_NowDispKind = WarehouseWindowManager.ItemKind.ALL;
		m_NowSortKind = SortFilterUtil.SortKind.OLDER;

		//バー初期化
		m_BarList = new List<ItemBarBase>();

		//ページャー設定
		m_BarPageCtrl.MaxPage = 1;
		m_BarPageCtrl.NowPage = 1;
		// The pager calls this whenever its page changes; the argument is ignored because
		// UpdateBar reads NowPage itself.
		m_BarPageCtrl.UpdateFunc = (arg1) => UpdateBar();

		//テキスト設定
		SetText();

		// ヘルプ本情報
		SetHelpBookElement();

		// ページリンク保存
		m_PageLinkEleList = new List<UIFocusableItemLinkElem>();

		//選択リスト
		m_SelectList = new List<InventoryListResponsePacket.Bag>();
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WAREHOUSE_BAG_LIST);
		m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WAREHOUSE_BAG_CATEGORY);
		m_BagWeightLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WAREHOUSE_BAG_WEIGHT);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_BACK);
		m_BagFrameLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_WAREHOUSE_BAG_FRAME);
		m_SortLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_SORT);
	}

	/// <summary>
	/// ヘルプ情報設定
	/// </summary>
	void SetHelpBookElement()
	{
		var contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.WarehouseDepositWindow);
		// The help button is hidden in three cases: no entry for this window, a disabled entry, or
		// a book id that is not found.
		if (!contentInvite.HasValue)
		{
			m_helpBookButton.SetActive(false);
			return;
		}

		var invite = contentInvite.Value;

		// 設置されていないなら、非表示
		if (!invite.isEnable)
		{
			m_helpBookButton.SetActive(false);
			return;
		}

		m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(invite.help_book_id);

		// 本がないとき、非表示
		if (m_helpBookElement == null) m_helpBookButton.SetActive(false);
	}

	void Start()
	{
		// Reads m_Mane at once, so Manager has to be assigned between Create and the first frame.
		if (m_Mane.IsUseNewFilterSort)
		{
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		}

		if (m_CategoryPullDownButton != null)
		{
			m_CategoryPullDownButton.Init(m_Mane.GetCategoryNameList(), (str) =>
			{
				var kind = m_Mane.GetCategoryKind(str);
				// In new filter-sort mode, every pick stores the kind and opens the sort/filter
				// window; reselecting the same entry also fires, because PermitSameSelect is set
				// from the same flag below. In the old mode the SORT_FILTER entry is ignored.
				if (m_Mane.IsUseNewFilterSort)
				{
					m_NowDispKind = kind;
					SortFilterClick();
				}
				else if (kind != WarehouseWindowManager.ItemKind.SORT_FILTER)
				{
					ChangeCategory(kind);
				}
			});

			m_CategoryPullDownButton.PermitSameSelect = m_Mane.IsUseNewFilterSort;
		}

		if( m_SortPullDownButton != null )
		{
			m_SortPullDownButton.Init(m_Mane.GetSortNameList(), (name) =>
			{
				var kind = m_Mane.GetSortKind(name);

				ChangeSort(kind);
			});
		}
	}

	//初期化処理
	public IEnumerator Init()
	{
		m_isInit = false;
		m_isBackKey = false;

		//装備情報
		var eqListTask = CommonApi.GetEquipInfoListStart(obj => m_EQListRes = obj);
		var chrStatusTask = CommonApi.GetCharaStatusStart(obj => m_ChrStat = obj);
		int weight = 0;
		int frame = 0;
		int itemCnt = 0;

		//前回のリストをクリア
		foreach (var list in m_ItemDic.Values)
		{
			// The buckets are reused across Init calls; without clearing them, items from an
			// earlier open would be listed twice.
			list.Clear();
		}

		//アイテムリストを取得
		var task = CommonApi.GetInventoryItemListStart(
			obj =>
			{
				// Each bag entry gets a 1-based index in server order, so the third entry receives
				// index 3.
				int i = 1;
				frame = obj.inBagFrameCount;
				itemCnt = obj.inBagItemCount;

				//情報をセットしていく
				for (int j = 0; j < obj.inBag.Length; j++)
				{
					var tmp = obj.inBag[j];
					tmp.index = i++;
					tmp.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(obj.inBag[j].itemNo);

					obj.inBag[j] = tmp;

					//アイテムの種類ごとにリストを保存していく
					m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Add(obj.inBag[j]);
					switch (obj.inBag[j].itemElement.itemKind)
					{
						case (int)ItemElementBase.NewItemKind.USE:          m_ItemDic[WarehouseWindowManager.ItemKind.USE].Add(obj.inBag[j]);         break;
						case (int)ItemElementBase.NewItemKind.WEAPON:       m_ItemDic[WarehouseWindowManager.ItemKind.WEAPON].Add(obj.inBag[j]);      break;
						case (int)ItemElementBase.NewItemKind.ARMOR:        m_ItemDic[WarehouseWindowManager.ItemKind.CLOTH].Add(obj.inBag[j]);       break;
						case (int)ItemElementBase.NewItemKind.AVA_WEAPON:   m_ItemDic[WarehouseWindowManager.ItemKind.AVA_WEAPON].Add(obj.inBag[j]);   break;
						case (int)ItemElementBase.NewItemKind.COLLECT:      m_ItemDic[WarehouseWindowManager.ItemKind.COLLECT].Add(obj.inBag[j]);     break;
						case (int)ItemElementBase.NewItemKind.AVA_ARMOR:    m_ItemDic[WarehouseWindowManager.ItemKind.AVA_CLOTH].Add(obj.inBag[j]);   break;
					}

					//アイテムの重さ
					weight += obj.inBag[j].itemCount * obj.inBag[j].itemElement.weight;
				}
			});

		//終わるまで待つ
		yield return task;

		//選択リスト
		if (m_Mane.IsUseNewFilterSort && m_NowDispKind == WarehouseWindowManager.ItemKind.SORT_FILTER)
		{
			CreateFilterList();
			m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		else
		{
			// Outside filter mode, the displayed list is the bucket object itself, not a new list.
			m_SelectList = m_ItemDic[m_NowDispKind];
		}
		m_SortPullDownButton.SelectBar(m_Mane.GetSortName(m_NowSortKind));

		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);

		//表示ページ計算
		int maxPage = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) maxPage--;
		m_BarPageCtrl.MaxPage = maxPage;
		// Clamps the page after a reopen: if the player was on page 3 and deposits leave only 2
		// pages, page 2 is shown.
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage) m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;

		yield return eqListTask;
		yield return chrStatusTask;

		//アイテム数設定
		m_BagWeightValLabel.text = string.Format(StringTable.GetString(StringTable.TableData.BAG_FORMAT_SIZE), weight, m_ChrStat.inMaxWeight);
		m_BagFrameValLabel.text = string.Format(StringTable.GetString(StringTable.TableData.BAG_FORMAT_LOOSE), itemCnt, frame);

		// Bars are created once and reused by later Init calls; CreateBar's callback fills
		// m_BarList.
		if (m_BarList.Count == 0)
		{
			CreateBar();
		}

		//バー更新
		UpdateBar(true);

		// Runs after the bars exist so each one gets a focus link.
		AddLinkBar();

		m_Mane.UpdateFocusList();
		// Clicks and the back key stay ignored until this point, which blocks input during
		// loading.
		m_isInit = true;
		m_isBackKey = true;
	}

	//バー初期化
	void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();

		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(null,
			(arg1) =>
			{
				m_BarList = arg1;
			},
			BAR_MAX,GameConstants.UI_WAREHOUSE_ITEMBAR_PATH, this);
	}

	//バー更新
	void UpdateBar(bool isReposion = false)
	{
		// Index of the first item on the current page: page 2 starts at item 10.
		int matchCnt = (m_BarPageCtrl.NowPage - 1) * BAR_MAX;

		//選択リスト
		var list = m_SelectList;

		//最後に表示したバー
		GameObject lastBarObj = null;

		// With no items, only the first bar is shown, in no-item mode, so m_BarList needs at least
		// one bar here.
		if (list.Count == 0)
		{
			GameObject bar = null;
			foreach (var obj in m_BarList) obj.gameObject.SetActive(false);
			m_BarList[0].gameObject.SetActive(true);
			bar = m_BarList[0].gameObject;

			//ページリンク Bar側対応
			UpdateUpObjectOfBarPageLink(bar);

			//データがなかった場合の処理
			m_BarList[0].NoItemMode();
			m_ScrollBarPanel.ScrollReset(false);
			return;
		}

		//バー画面更新
		foreach (var bar in m_BarList)
		{
			//表示するアイテムがないバーは隠す
			if (matchCnt >= list.Count)
			{
				bar.gameObject.SetActive(false);
				continue;
			}

			// Bars take consecutive items from matchCnt; with 23 items, page 3 shows items 20 to
			// 22 and the other seven bars are hidden.
			bar.gameObject.SetActive(true);
			bar.NormalMode();
			bar.SetItem(list[matchCnt]);

			//鍵
			bar.KeySprite.enabled = (list[matchCnt].locked);

			//装備中
			if (isEquip(list[matchCnt].itemUniqueNo))
			{
				// Equipped items are marked and darkened; ClickBar reads Emark to refuse
				// depositing them.
				bar.Emark.enabled = true;
				bar.ChangeDark();
			}
			else
			{
				bar.Emark.enabled = false;
				bar.ChangeNormal();
			}

			ItemElement item = list[matchCnt].itemElement;
			// Reset on every pass because bars are reused across pages; only weapons and most
			// armor then receive extra unique info.
			bar.Rmark.enabled = false;
			if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				bar.SetWeaponUniqueInfo(list[matchCnt]);
			}
			else if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && item.itemsubKind != 42)
			{
				bar.SetClothUniqueInfo(list[matchCnt]);
			}

			// The last visible bar becomes the page buttons' up link after the loop.
			lastBarObj = bar.gameObject;

			matchCnt++;
		}

		//スクロールパネルリセット
		m_ScrollBarPanel.ScrollReset(isReposion);

		//ページリンク Bar側対応
		UpdateUpObjectOfBarPageLink(lastBarObj);
	}

	//装備していたらtrueを返す
	bool isEquip(long uid)
	{
		//覚醒武器
		long[] list = m_EQListRes.inEquipItemList;
		// Linear scan of both equipped id lists; an id found in either list counts as equipped.
		for (int i = 0; i < list.Length; ++i)
		{
			if (list[i] == uid) return true;
		}

		//服
		long[] list2 = m_EQListRes.avatarItemList;
		for (int i = 0; i < list2.Length; ++i)
		{
			if (list2[i] == uid) return true;
		}
		return false;
	}

	/// <summary>
	/// クリックイベント
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Dispatch goes by the child object's name, so renaming BackButton, Icon or HelpButton in
		// the prefab silently disables that action.
		if (!m_isInit) return;
		//名前
		string str = component.name;

		if (str == "BackButton")
		{
			m_Mane.CloseAll();
		}

		//アイテムを押したら預ける
		if (str == "Icon")
		{
			StartCoroutine(ClickBar(component));
		}

		if (str == "HelpButton")
		{
			OnClickHelpBook();
		}
	}

	public override void OnBackKey()
	{
		if (!m_isBackKey) return;
		m_Mane.CloseAll();
	}

	void OnClickHelpBook()
	{
		// ヘルプ情報が見つからないならスルー
		if (m_helpBookElement == null) return;

		// The flag makes ClickBar ignore bars while the help book is open; the callback clears it
		// and shows the main window again.
		m_Mane.isClickBarTask = true;
		m_Mane.SetMainActive(false);

		var helpBook = HelpContentExec.Create(res =>
		{
			m_Mane.isClickBarTask = false;
			m_Mane.SetMainActive(true);
		}
		, m_helpBookElement);
	}

	//カテゴリーを変更した時の処理
	void ChangeCategory(WarehouseWindowManager.ItemKind kind)
	{
		// Choosing the current kind again does nothing, so the current page is kept.
		if (m_NowDispKind == kind) return;

		m_NowDispKind = kind;

		//選択リスト
		m_SelectList = m_ItemDic[kind];
		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);

		//表示ページ計算
		int maxPage = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) maxPage--;

		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
	}

	//ソート方法を変更した時の処理
	void ChangeSort(SortFilterUtil.SortKind kind)
	{
		// Sorts the current list with the new kind and returns to page one; the kind is recorded
		// only after the redraw.
		if (m_NowSortKind == kind) return;

		//ソート実行
		SortFilterUtil.ExecSortItem(ref m_SelectList, kind);

		//表示ページ計算
		int maxPage = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) maxPage--;

		//表示ページ更新
		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;

		//バー更新
		UpdateBar();

		m_NowSortKind = kind;
	}

	IEnumerator ClickBar(GameObject component)
	{
		// Lets only one bar action run at a time; the flag is shared with the manager and the help
		// flow.
		if (m_Mane.isClickBarTask) yield break;

		//クリックしたバー情報取得
		ItemBarBase bar = component.GetComponent<ItemBarBase>();

		//装備中のアイテムは預けられない
		if (bar.Emark.enabled)
		{
			// An equipped item only shows the alert; AlartDeposit clears isClickBarTask once the
			// dialog closes.
			yield return AlartDeposit();
			yield break;
		}

		ItemElement iemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.ItemInfo.itemNo);

		// In detail mode the item goes to the manager even when it is locked; otherwise a locked
		// item ends the click before the main window is hidden.
		if (m_Mane.IsOpenDetail)
		{
			m_Mane.ChangeToDeposit(bar.ItemInfo);
		}
		else
		{
			//鍵付きのアイテムは預けられない
			if (bar.ItemInfo.locked) yield break;

			//個数選択可能モード
			if (m_Mane.IsSelectCount && iemInfo.maxStack > 1 && bar.ItemInfo.itemCount > 1)
			{
				// The count window opens only for a stackable item held more than once: maxStack
				// 99 and count 5 opens it, while count 1 deposits the whole stack directly.
				m_Mane.CountOnlyWindow.SetInfo(bar.ItemInfo, iemInfo, WarehouseCountOnlyWindow.TYPE.DEPOSIT, bar.ItemInfo.itemCount);
				m_Mane.CountOnlyWindow.gameObject.SetActive(true);
			}
			else
			{
				// Runs on GameSystem.inst rather than this component, so the deposit coroutine is
				// not tied to this window's object.
				GameSystem.inst.StartCoroutine(m_Mane.DepositTask(bar.ItemInfo, iemInfo, bar.ItemInfo.itemCount));
			}
		}

		m_Mane.SetMainActive(false);
	}

	IEnumerator AlartDeposit()
	{
		// Disables the back key while the modal shows; the loop polls each frame until the OK
		// window deactivates itself.
		m_isBackKey = false;

		//確認ウィンドウを呼び出す
		var windowPrefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_PREFAB_OK_WINDOW);
		var window = windowPrefab.AddComponent<OKWindow>();
		window.SetModal();
		window.SetText(m_Mane.m_TextDict[12], m_Mane.m_TextDict[13]);
		while (windowPrefab.activeSelf)
		{
			yield return null;
		}

		DestroyImmediate(windowPrefab);
		m_isBackKey = true;
		m_Mane.isClickBarTask = false;
	}

	public void SortFilterClick()
	{
		m_Mane.SetMainActive(false);

		// The callback shows the main window again and applies the returned settings.
		ItemSortFilterWindow.CreateNameSearch(ret =>
		{
			m_Mane.SetMainActive(true);

			ChangeSortFilter(ret);
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.Bag);
	}

	void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;

		CreateFilterList();

		m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);

		// After a filter change the list is sorted by OLDER, whatever m_NowSortKind holds.
		SortFilterUtil.ExecSortItem(ref m_SelectList, SortFilterUtil.SortKind.OLDER);

		//表示ページ計算
		int maxPage = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) maxPage--;

		//選択リストを決定
		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;

		//バー更新
		UpdateBar();
	}

	/// <summary>
	/// 表示リスト作成
	/// </summary>
	void CreateFilterList()
	{
        //選択リスト
        m_SelectList = m_Mane.CreateFilterList(m_ItemDic, m_sortFilterSettings);
    }

	//全フォーカスできるボタン取得
	public List<GameObject> GetFocusObjList()
	{
		// Focus order is category, sort, item bars, pager controls, then the back button.
		var objList = new List<GameObject>();
		//ページボタン
		objList.AddRange(m_CategoryPullDownButton.GetFocusObjList());
		objList.AddRange(m_SortPullDownButton.GetFocusObjList());

		//アイテムボタン
		foreach(var obj in m_BarList)
		{
			objList.Add(obj.gameObject);
		}

		//ページ操作
		objList.AddRange(m_BarPageCtrl.GetFocusObjList());

		//戻る
		objList.Add(m_CloseButtonLabel.transform.parent.parent.gameObject);

		return objList;
	}

	/// <summary>
	/// 左下通知ウィンドウとのリンク追加
	/// </summary>
	public void AddLinkEle(UIFocusableComponent com, WarehouseDrawerWindow drawMenu)
	{
		//通知ウィンドウからBoard側に移動できないからここで稼いでおく
		m_FocusCom = com;
		// Also called each Init through AddLinkBar, so this has to be set first.
		this.m_DrawFirstObj = (drawMenu.PullDownButtonObj.ButtonObj);

		com.AddItemLinkElem(new UIFocusableItemLinkElem(m_CategoryPullDownButton.ButtonObj, null, null, drawMenu.PullDownButtonObj.ButtonObj, null));

		//左へ
		var linkEle = new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, null, m_CloseButtonLabel.transform.parent.parent.gameObject, null, null);
		m_PageLinkEleList.Add(linkEle);

		//バーのページを弄る矢印のボタンの移動ボタンを調整するためにしばらく共有
		linkEle = new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, null, m_CloseButtonLabel.transform.parent.parent.gameObject, null, null);
		m_PageLinkEleList.Add(linkEle);

		//右へ
		linkEle = new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, null, m_CloseButtonLabel.transform.parent.parent.gameObject, drawMenu.LeftArrow, null);
		m_PageLinkEleList.Add(linkEle);

		//リンクを追加
		foreach (var elem in m_PageLinkEleList)
		{
			com.AddItemLinkElem(elem);
		}

		//戻るボタンリンク追加
		com.AddItemLinkElem(new UIFocusableItemLinkElem(CloseButtonObj, null, null, drawMenu.OpenDetailBoxObj, null));
	}

	//バーの追加
	void AddLinkBar()
	{
		// Runs on every Init, so bar links are added again each time the window is initialised.
		m_FocusCom.RemoveOwnerNullLinkElement();
		foreach (var bar in m_BarList)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null, m_DrawFirstObj, null));
		}
	}

	/// <summary>
	/// ページボタンリストのBar端対応
	/// </summary>
	/// <param name="obj"></param>
	void UpdateUpObjectOfBarPageLink(GameObject obj)
	{
		foreach(UIFocusableItemLinkElem elem in m_PageLinkEleList)
		{
			// Points the pager buttons' up link at the last visible bar, or at the lone no-item
			// bar when the list is empty.
			elem.up = obj;
		}
	}

	/// <summary>
	/// ページ移動ボタン
	/// </summary>
	public GameObject RightArrowObj { get { return m_BarPageCtrl.RightArrowObject; } }

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public GameObject CloseButtonObj { get { return m_CloseButtonLabel.transform.parent.parent.gameObject; } }

	/// <summary>
	/// カテゴリーボタン
	/// </summary>
	public PullDownListButton PullDownButtonObj { get { return m_CategoryPullDownButton; } }

	/// <summary>
	/// マネージャー
	/// </summary>
	public WarehouseWindowManager Manager
	{
		set { m_Mane = value; }
	}

	/// <summary>
	/// ウィンドウ作成
	/// </summary>
	/// <returns></returns>
	public static WarehouseDepositWindow Create()
	{
		// Only instantiates the prefab; the caller still has to set Manager before Start and call
		// AddLinkEle before Init.
		var managerPrefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_PREFAB_WAREHOUSE_DEPOSIT);

		return managerPrefab.GetComponent<WarehouseDepositWindow>();
	}

	/// <summary>
	/// 初期化チェック用
	/// </summary>
	public bool IsInit { get { return m_isInit; } }

	/// <summary>
	/// 表示中のソート方法を取得
	/// </summary>
	public SortFilterUtil.SortKind SelectSortKind { get { return m_NowSortKind; } set { m_NowSortKind = value; } }

	/// <summary>
	/// 所持アイテム情報一覧取得
	/// </summary>
	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_ItemDic[WarehouseWindowManager.ItemKind.ALL]; } }

	/// <summary>
	/// 装備情報取得
	/// </summary>
	public EquipListResponsePacket EquipInfo { get { return m_EQListRes; } }
}
