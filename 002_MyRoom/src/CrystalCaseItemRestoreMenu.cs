/*
 * A Unity panel that lists crystal case items page by page, shows the chosen item's details and
 * asks the server to restore it. InitInfo asks CrystalCaseManager for a list filtered by category
 * and sorted, stores it in m_infoItemMetaList, clamps the page and runs PageUpdateTask.
 * PageUpdateTask fetches missing weapon or cloth info for the visible entries, rebuilds the bars
 * and selects one through ClickBar, which records m_selectItemInfo for ClickOK to send.
 * m_backEventSkip blocks the back key while loading or requesting, and every screen change goes
 * through CrystalCaseManager.ChangeState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// State below is shared between the loading coroutines and the click handlers, so a redraw can
/// start while the user is still tapping.
/// </summary>
public class CrystalCaseItemRestoreMenu : UiPanelControl
{
	//title
	[SerializeField] private UILabel m_leftTitleLabel;			// 左上ラベル
	[SerializeField] private UILabel m_rightTitleLabel;			// 右上ラベル
	//button
	[SerializeField] private UILabel m_closeButtonLabel;		// 閉じるボタン
	[SerializeField] private UILabel m_okButtonLabel;			// 復元ボタン

	[SerializeField] private UILabel m_amountLabel;				// 所持数
	[SerializeField] private ItemDescPanel m_itemDescPanel;		// 説明文パネル
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;	// スクロールバーパネル
	[SerializeField] private BarPageControl m_BarPageCtrl;		// バーページ管理クラス
	[SerializeField] private GameObject m_itemBarBaseCreatePoint;			// ItemBarBase生成用座標
	[SerializeField] private PullDownListButton m_PullDownListButton;		// プルダウンボタン
	[SerializeField] private PullDownListButton m_PullDownSortListButton;		// プルダウンソートボタン
	//プルダウンソート
	private CrystalCaseManager.PullDownSort m_NowSort  = CrystalCaseManager.PullDownSort.OLDER;

	// bar生成用各クラス
	private List<ItemBarBase> m_BarList = new List<ItemBarBase>();			// ItemBar格納リスト
	/// <summary>
	/// Set in InitInfo, PageUpdateTask and ClickOK; OnBackKey returns at once while it is true.
	/// </summary>
	private bool m_backEventSkip = false;			//メニュー切り替え時、ロードの間BackKeyでメニューを閉じないようにする
	/// <summary>
	/// Set true by ReInitNpcRestoreWindow; InitInfo's parameter of the same name hides this field
	/// inside that method.
	/// </summary>
	private bool isReInit;
	/// <summary>
	/// Absolute index into m_infoItemMetaList, worked out in ClickBar as bar position plus
	/// NowPageAsIdx times DISP_MAX; with DISP_MAX 10, bar 2 at page index 1 gives 12.
	/// </summary>
	private int m_selectIndex = -1;		// 選択中のインデックス

	/// <summary>
	/// Single bar created once in Awake to show the item to be restored; ClickBar refills it and
	/// ClickNullBar switches it to no-item mode.
	/// </summary>
	private ItemBarBase m_itemBarBaseObject;
	private CrystalCaseManager.CrystalCaseItemInfo m_selectItemInfo;			// 選択アイテムの取得情報
	/// <summary>
	/// Typed as object so PageUpdateTask can test each entry for CrystalItemInfo or CostItemInfo;
	/// InitInfo only ever stores CrystalItemInfo.
	/// </summary>
	private object[] m_infoItemMetaList;				// 表示アイテムリスト
	private UIFocusableComponent m_focusCom;
	private CrystalCaseManager.PullDownCategory m_NowCategory  = CrystalCaseManager.PullDownCategory.All;

    // UiPanelControll Instance
    public static CrystalCaseItemRestoreMenu Create()
	{
		// Instantiates the menu prefab under the UI root and returns its component.
		CrystalCaseItemRestoreMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/CrystalCaseUI/CrystalCaseItemRestore/CrystalCaseItemRestoreMenu").GetComponent<CrystalCaseItemRestoreMenu>();
		return menu;
	}

	protected override void Awake()
	{
		base.Awake();
		// Hooks the close and OK button objects (the labels' parents) to this panel, whose
		// OnChildClick tells them apart by object name.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_leftTitleLabel.text = string.Format(CrystalCaseManager.inst.TitleFormat, StringTable.GetStringTable((StringTable.TableData)58) + StringTable.GetStringTable((StringTable.TableData)4439));
		m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
		m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4440);
		m_okButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4440);

		m_itemBarBaseObject = ItemBarBase.Create();
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);
		m_infoItemMetaList = new object[1];
		// BarPageCtrl reports page changes through PageUpdate; page 1 is set so the first InitInfo
		// draws the first page.
		m_BarPageCtrl.UpdateFunc = new System.Action<int>(PageUpdate);
		m_BarPageCtrl.NowPage = 1;

		m_NowSort = CrystalCaseManager.PullDownSort.OLDER;
		m_NowCategory = CrystalCaseManager.PullDownCategory.All;
	}

	private void Start()
    {
		// Pull-downs are set up only with the new filter and sort; otherwise category and sort
		// keep Awake's All and OLDER.
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			List<string> categoryNames = new List<string>();
			foreach (string name in CrystalCaseManager.inst.CatNameDic.Values)
			{
				categoryNames.Add(name);
			}
			// Options are the dictionary values in enumeration order; SelectCategory and
			// SelectSort map the chosen string back to its key by searching the same dictionaries.
			m_PullDownListButton.Init(categoryNames, SelectCategory);

			categoryNames.Clear();
			foreach (string name in CrystalCaseManager.inst.SortNameDic.Values)
			{
				categoryNames.Add(name);
			}
			m_PullDownSortListButton.Init(categoryNames, SelectSort);

			m_PullDownListButton.SelectBar(StringTable.GetStringTable((StringTable.TableData)200));
			m_PullDownListButton.PermitSameSelect = true;
		}
	}

	/// <summary>
	/// Coroutine that rebuilds the list for the current category and sort and redraws the current
	/// page. isReInit is passed on as scrollHold: true tries to keep the previous selection and
	/// scroll position, false selects the first bar.
	/// </summary>
	public IEnumerator InitInfo(bool isReInit)
	{
		m_amountLabel.text = StringTable.GetStringTable((StringTable.TableData)4435);
		UILabel amountLabel = m_amountLabel;
		// The count is the length of the whole CrystalItemList, not of the filtered list shown
		// below.
		amountLabel.text = amountLabel.text + string.Format(CrystalCaseManager.inst.AmountFormat, CrystalCaseManager.inst.CrystalItemList.Length, CrystalCaseManager.inst.CrystalItemListCapacity);
		m_infoItemMetaList = new object[0];
		m_leftTitleLabel.text = string.Format(CrystalCaseManager.inst.TitleFormat, StringTable.GetStringTable((StringTable.TableData)4432) + StringTable.GetStringTable((StringTable.TableData)4450));
		m_rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4441);
		m_okButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4441);

		// 対象者きめ
		List<CrystalCaseManager.CrystalItemInfo> list = new List<CrystalCaseManager.CrystalItemInfo>();

		// 結晶化アイテムリストの作成
		List<CrystalCaseManager.CrystalItemInfo> filterList = new List<CrystalCaseManager.CrystalItemInfo>();
		// The callback replaces filterList; if it is never called the list stays empty and the
		// page takes the empty-list path.
		yield return CrystalCaseManager.inst.CreateCrystalItemFilterList((List < CrystalCaseManager.CrystalItemInfo > tmpList) =>
		{
			filterList = tmpList;
		}, m_NowCategory, m_NowSort);

		list.AddRange(Array.ConvertAll(filterList.ToArray(), (CrystalCaseManager.CrystalItemInfo item) => { return item; }));
		m_infoItemMetaList = list.ConvertAll<object>((CrystalCaseManager.CrystalItemInfo item) => { return item; }).ToArray();
		m_backEventSkip = true;		// ロード中はBackKeyでメニューを閉じないようにする

		// Barの設置
		m_BarPageCtrl.CalcMaxPage(m_infoItemMetaList.Length, CrystalCaseManager.DISP_MAX);
		// A restore or a narrower filter can shrink the list below the current page, e.g. NowPage
		// 3 with MaxPage 2 becomes page 2.
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
		yield return PageUpdateTask(m_BarPageCtrl.NowPage, isReInit);

		m_backEventSkip = false;		//BackKeyでメニューを閉じるようにする
	}

	/// <summary>
	/// Redraw started by the page control; scrollHold is false, so the first bar of the new page
	/// gets selected.
	/// </summary>
	private void PageUpdate(int page)
	{
		StartCoroutine(PageUpdateTask(page));
	}
	/// <summary>
	/// Works in two passes over the page window: first fetch unique info, then build bars. loop_num
	/// is the page's first list index, e.g. page 3 with DISP_MAX 10 starts at 20.
	/// </summary>
	private IEnumerator PageUpdateTask(int page, bool scrollHold = false)
	{
		// 初期化
		int loop_num = (page - 1) * CrystalCaseManager.DISP_MAX;
		// Read before the bars are destroyed so scrollHold can put the scroll back afterwards.
		float scrollValue = this.m_ScrollBarPanel.ScrollBar.scrollValue;

		this.m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();						// BarListのクリア

		CommonUtilBase.CreateConnectDialog();

		//バー生成開始
		m_backEventSkip = true;		// ロード中はBackKeyでメニューを閉じないようにする

		// 武器・防具の固有情報を取得
		for (int i = 0; i < CrystalCaseManager.DISP_MAX; ++i)
		{
			int index = i + loop_num;
			// The last page may hold fewer than DISP_MAX entries.
			if (index >= m_infoItemMetaList.Length)
			{
				break;
			}

			object _metaItem = m_infoItemMetaList[index];
			if (_metaItem is CrystalCaseManager.CrystalItemInfo)
			{
				CrystalCaseManager.CrystalItemInfo crystalItemInfo = _metaItem as CrystalCaseManager.CrystalItemInfo;
				// Entries that already hold weapon or cloth info and item number 0 get no unique info
				// request; they still count toward the page slots above.
				if (crystalItemInfo == null || !crystalItemInfo.isEmptyItemInfo || crystalItemInfo.ItemNo == 0)
				{
					continue;
				}
				// One server request per visible item still without its info, awaited in turn, so
				// the connect dialog stays up for the whole page. The callback only writes on
				// success, leaving earlier weapon or cloth info untouched on failure.
				yield return CrystalCaseManager.inst.GetItemUniqueInfo((bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) =>
				{
					if (enable)
					{
						crystalItemInfo.WeaponInfo = wepPacket;
						crystalItemInfo.ClothInfo = clothPacket;
					}
				}, crystalItemInfo.Bag.Value, null);
			}
			else if (_metaItem is CrystalCaseManager.CostItemInfo)
			{
				// Cost items are fetched for any nonzero item number, without the isEmptyItemInfo
				// check used for crystal items.
				CrystalCaseManager.CostItemInfo costItemInfo = _metaItem as CrystalCaseManager.CostItemInfo;
				if (costItemInfo == null || costItemInfo.Bag.Value.itemNo == 0)
				{
					continue;
				}
				yield return CrystalCaseManager.inst.GetItemUniqueInfo((bool enable, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) =>
				{
					if (enable)
					{
						costItemInfo.WeaponInfo = wepPacket;
						costItemInfo.ClothInfo = clothPacket;
					}
				}, costItemInfo.Bag.Value, null);
			}
		}

		// 情報取得終了
		m_backEventSkip = false;
		CommonUtilBase.DeleteConnectDialog();

		// 何もアイテムが置いていない場合の処理
		if (m_infoItemMetaList.Length <= 0)
		{
			// An empty list shows one placeholder bar and hides the OK button instead of selecting
			// anything.
			ClickNullBar();
		}
		else
		{
			CrystalCaseManager.CrystalItemInfo _crystalItemInfo;
			// Bars are built only up to the first entry that is not a CrystalItemInfo, since the
			// loop breaks there.
			for (int bar_index = 0; bar_index < CrystalCaseManager.DISP_MAX; ++bar_index)
			{
				// カラムインデックスの取得
				int index = bar_index + loop_num;
				if (index >= m_infoItemMetaList.Length)
				{
					break;
				}

				object _metaItem = m_infoItemMetaList[index];
				_crystalItemInfo = _metaItem as CrystalCaseManager.CrystalItemInfo;
				if (_crystalItemInfo == null)
				{
					break;
				}

				CreateCrystalBar(_crystalItemInfo, bar_index);
			}

			if (m_BarList.Count > 0)
			{
				if (scrollHold)
				{
					// Repairs the old selection after the list changed. With DISP_MAX 10 and 20
					// entries, index 20 lands on page index 1 while page_pos is 2, so slot 9
					// (entry 19) is chosen; with 15 entries and index 15, (15 - 1) % 10 picks slot
					// 4, entry 14.
					int page_pos = m_selectIndex / CrystalCaseManager.DISP_MAX;
					if (page_pos != m_BarPageCtrl.NowPageAsIdx && m_selectIndex % CrystalCaseManager.DISP_MAX == 0)
					{
						m_selectIndex = CrystalCaseManager.DISP_MAX - 1;
					}
					else if (m_selectIndex >= m_infoItemMetaList.Length)
					{
						m_selectIndex = (m_selectIndex - 1) % CrystalCaseManager.DISP_MAX;
					}
					ClickBar(m_BarList[m_selectIndex % CrystalCaseManager.DISP_MAX]);

					// scrollを変更前と同じぐらいにしておく
					m_ScrollBarPanel.ScrollBar.scrollValue = m_ScrollBarPanel.ScrollBar.barSize == 1.0f ? 0 : scrollValue;
				}
				else
				{
					ClickBar(m_BarList[0]);
				}
			}
		}

		// 処理追加された場合にフォーカスを更新するように
		SetFocus();

		m_ScrollBarPanel.ScrollBar.ForceUpdate();
	}

	/// <summary>
	/// Asks the scroll panel for one bar; the first callback fills it, the second collects it into
	/// m_BarList.
	/// </summary>
	private void CreateCrystalBar(CrystalCaseManager.CrystalItemInfo crystalItemInfo, int bar_index)
	{
		// アイテム選択用スクロールバーの登録
		this.m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(ItemBarBase bar, int idx) => 
			{
				bar.SetItem(crystalItemInfo.Bag.Value);
				bar.gameObject.name = bar_index.ToString() + "_" + bar.gameObject.name.ToString();
				// This component is how ClickBar later finds the item behind a tapped bar.
				bar.gameObject.AddComponent<CrystalItemInfoBar>().CrystalItemInfo = crystalItemInfo;

				CrystalCaseUtil.ChangeCrystallizeBar(bar, crystalItemInfo.CrystalCaseItemInfo);

				// A bar whose unique number matches the current selection is highlighted while it
				// is built, before ClickBar runs.
				if (m_selectItemInfo != null)
				{
					InventoryListResponsePacket.Bag? bag = m_selectItemInfo.Bag;
					if (bag.HasValue && crystalItemInfo.itemUniqueNo == bag.Value.itemUniqueNo)
					{
						bar.ChangeSelectColor();
					}
				}

				// 武器ならユニークネームもセット
				if (crystalItemInfo.WeaponInfo != null)
					bar.SetWeaponUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.WeaponInfo);

				// アーマーならユニークネームもセット
				if (crystalItemInfo.ClothInfo != null)
					bar.SetClothUniqueInfo(crystalItemInfo.Bag.Value, crystalItemInfo.ClothInfo);
			}
			, (System.Collections.Generic.List<ItemBarBase> list) =>
			{
				// m_BarList order is what ClickBar uses to turn a bar's position back into a list
				// index.
				this.m_BarList.AddRange(list.ToArray());
			}
			, 1, ItemBarBase.ResPath, this);
	}

	// 各種制御
	// バーをセレクト(説明文変更・リスト操作の反映・OKボタン表示を行う)
	private void ClickBar(ItemBarBase selectBar)
	{
		if (selectBar == null)
		{
			return;
		}

		CrystalCaseManager.CrystalCaseItemInfo item = null;
		CrystalItemInfoBar itemInfoBar = selectBar.GetComponent<CrystalItemInfoBar>();
		if (itemInfoBar != null)
		{
			// The selection is the CrystalCaseItemInfo held inside the list entry, not the entry
			// itself.
			item = itemInfoBar.CrystalItemInfo?.CrystalCaseItemInfo;
		}
		// Bars without a crystal item (no CrystalItemInfoBar, or one holding none), such as the
		// empty-list placeholder, cannot be selected.
		if (item == null)
		{
			return;
		}

		// 色変更
		int instanceId = selectBar.GetInstanceID();
		// Every other bar goes back to normal color; m_selectIndex changes only if the tapped bar
		// is found in m_BarList.
		for (int i = 0; i < m_BarList.Count; ++i)
		{
			if (m_BarList[i].GetInstanceID() != instanceId)
			{
				m_BarList[i].ChangeNormalColor();
			}
			else
			{
				m_selectIndex = i + m_BarPageCtrl.NowPageAsIdx * CrystalCaseManager.DISP_MAX;
			}
		}
		selectBar.ChangeSelectColor();

		//復元予定アイテムを再設定
		m_itemBarBaseObject.NormalMode();
		InventoryListResponsePacket.Bag? bag = item.Bag;
		m_itemBarBaseObject.SetItem(bag.Value);
		// Cloth info is applied before weapon info when an item has both.
		if (item.ClothInfo != null)
		{
			ItemBarBase itembarbase = m_itemBarBaseObject;
			bag = item.Bag;
			itembarbase.SetClothUniqueInfo(bag.Value, item.ClothInfo);
		}
		if (item.WeaponInfo != null)
		{
			ItemBarBase itembarbase2 = m_itemBarBaseObject;
			bag = item.Bag;
			itembarbase2.SetWeaponUniqueInfo(bag.Value, item.WeaponInfo);
		}
		// 結晶化状態の表示
		CrystalCaseUtil.ChangeCrystallizeBar(m_itemBarBaseObject, item);

		// 説明文の変更
		ItemDescription.ItemDescInfo itemDescInfo = ItemDescription.CreateDescription(item.ToFullItem(), CrystalCaseManager.inst.ChrStatPacket, CrystalCaseManager.inst.ItemStatusListPacket, true);
		// A fixed string-table text is appended after the generated description.
		m_itemDescPanel.DescText = itemDescInfo.desc + StringTable.GetStringTable((StringTable.TableData)4259);

		// 選択情報の更新
		this.m_selectItemInfo = item;

		// 実行ボタンの表示をONにする
		this.m_okButtonLabel.transform.parent.gameObject.SetActive(true);
	}
	// 所持品がないときのセレクトの変化
	private void ClickNullBar()
	{
		// 復元予定アイテムは存在していない時
		m_itemBarBaseObject.NoItemMode();

		// 説明文の変更
		m_itemDescPanel.DescText = string.Empty;

		// 選択情報の更新
		m_selectItemInfo = null;

		// The placeholder bar has no CrystalItemInfoBar, so ClickBar ignores taps on it; its text
		// is set once creation completes, then the scroll resets.
		this.m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(ItemBarBase bar, int idx) =>
			{
			}
			, (System.Collections.Generic.List<ItemBarBase> list) =>
			{
				if (list.Count > 0)
				{
					list[0].NoItemModeAndSetText(StringTable.GetStringTable((StringTable.TableData)1699));
				}
				this.m_ScrollBarPanel.ScrollReset(false);
			}
			, 1, ItemBarBase.ResPath, this);

		// 実行ボタンの表示をOFFにする
		this.m_okButtonLabel.transform.parent.gameObject.SetActive(false);

		return;
	}

	// 復元の実行
	private IEnumerator ClickOK()
	{
		// With nothing selected, as on an empty list, no request is sent.
		if (m_selectItemInfo == null)
		{
			yield break;
		}

		// Back key and child objects stay disabled during the request; on success the menu is
		// hidden, on the two handled errors the OK window callback re-enables them. Other results
		// re-enable both at once.
		m_backEventSkip = true;
		// Hides every child object so nothing can be tapped while the request runs.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		CommonUtilBase.CreateConnectDialog();

		// Starts as a failure so a request whose callback never sets it takes the last branch.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		InventoryListResponsePacket.Bag bag = m_selectItemInfo.Bag.Value;
		// Restores the selected item by its unique number, count 1, into the bag.
		yield return CommonApi.CrystalCaseRestoreStart(delegate (ServerApiResult arg1)
		{
			result = arg1;
		}, bag.itemUniqueNo, 1, InventoryType.BAG, 0);

		CommonUtilBase.DeleteConnectDialog();

		string title = StringTable.GetStringTable((StringTable.TableData)4441);
		string descText = StringTable.GetStringTable((StringTable.TableData)4443);

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// On success the children are turned back on but the menu object itself is hidden, the
			// shortcuts refresh in their own coroutine, and the state switches to
			// ReInitNpcRestoreItemSelect.
			UGUI.InformTextWindow.ShowText(descText, true);
			CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			gameObject.SetActive(false);

			SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, m_selectItemInfo.Bag.Value.itemCount);
			ReInitNpcRestoreWindow();
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || result == ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK)
		{
			if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
			{
				descText = StringTable.GetStringTable((StringTable.TableData)2576);
			}
			else
			{
				descText = StringTable.SystemUI1;
			}
			// The back key and the children come back only when this error window is closed.
			OkWindowExec.Create(delegate (bool _ret)
			{
				m_backEventSkip = false;
				CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			}, title, descText);
		}
		else
		{
			m_backEventSkip = false;
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);
		}
	}

	/// <summary>
	/// The page goes back to 1 before leaving, so the menu opens on the first page next time.
	/// </summary>
	private void WindowClose()
	{
		// ページが変わっていたら最初に戻す(ウィンドウの生成表示と同時にはならないため変更直前)
		PageReset();

		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.NpcMain);
	}

	private void ChangeReInitReInitNpcMainWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcMain);
	}

	private void ReInitNpcRestoreWindow()
	{
		// Flag is set before the state change that leads back to this menu.
		isReInit = true;
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcRestoreItemSelect);
	}

	//ゲームへ画面切り替え
	private void ChangeCloseWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.Close);
	}

	//アイテム画面へ画面切り替え
	private void ChangeUseItemCloseWindow()
	{
		CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.UseItemClose);
	}

    public override void OnChildClick(GameObject component)
	{
		// Handled in a coroutine; the handlers inside do not wait on each other.
		StartCoroutine(OnClickTask(component));
    }

	private IEnumerator OnClickTask(GameObject component)
	{
		string pref_name = component.name;

		if (pref_name == "BackButton")
		{
			WindowClose();
		}
		else if (pref_name == "OkButton")
		{
			// Restore runs as its own coroutine so OnClickTask ends at once.
			StartCoroutine(ClickOK());
		}

		// タップしたバーを選択
		ItemBarBase bar = component.GetComponent<ItemBarBase>();
		// Any clicked object carrying ItemBarBase counts as a bar tap, whatever its name.
		if (bar != null)
		{
			ClickBar(bar);
		}
		yield break;
	}

	// わかりやす用アイテム情報から変更があったときに呼び出し
	public void PageReset()
	{
		// Only moves the page control back to page 1; no bars are rebuilt here.
		m_BarPageCtrl.NowPage = 1;
	}

    public override void OnBackKey()
    {
		if (m_backEventSkip) return;
		WindowClose();
    }

	// フォーカス対象のオブジェクトリストを返す(親は含めない)
	public GameObject[] GetFocusObjList()
	{
		// Order: category pull-down (only with the new filter), bars, page controls, description
		// panel, close button, OK button.
		List<GameObject> list = new List<GameObject>();
		if (CrystalCaseManager.inst.IsUseNewFilterSort)
		{
			list.AddRange(m_PullDownListButton.GetFocusObjList());
		}

		foreach (var obj in this.m_BarList)
		{
			list.Add(obj.gameObject);
		}

		list.AddRange(m_BarPageCtrl.GetFocusObjList());

		list.AddRange(m_itemDescPanel.GetFocusObjList());
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		list.Add(m_okButtonLabel.transform.parent.gameObject);

		return list.ToArray();
	}

	private void SetFocus()
	{
		if (m_focusCom != null)
		{
			// The old focus object is destroyed first so each redraw leaves one focus component.
			Destroy(m_focusCom.gameObject);
		}
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		// Submitting on a bar moves focus to the OK button.
		m_focusCom.onSubmitKeyAction = (GameObject obj) =>
		{
            if (obj != null)
            {
				if (obj.GetComponent<ItemBarBase>() != null)
				{
					this.m_focusCom.SelectObject(this.m_okButtonLabel.transform.parent.gameObject, false);
				}
			}
			
		};
	}

	private void SelectCategory(string str)
    {
		// A string not found in CatNameDic falls back to All.
		CrystalCaseManager.PullDownCategory category = CrystalCaseManager.PullDownCategory.All;
		foreach (var item in CrystalCaseManager.inst.CatNameDic)
        {
            if (item.Value == str)
            {
				category = item.Key;
				break;
            }
        }
		m_NowCategory = category;

		// The sort pull-down is shown only for the All category.
		if (m_NowCategory == CrystalCaseManager.PullDownCategory.All)
		{
			m_PullDownSortListButton.gameObject.SetActive(true);
		}
		else
		{
			m_PullDownSortListButton.gameObject.SetActive(false);
		}
		// Reloads with scrollHold off, so the first bar of the clamped page is selected.
		StartCoroutine(InitInfo(false));
	}
	
	private void SelectSort(string str)
    {
		// A string not found in SortNameDic gives NONE.
		CrystalCaseManager.PullDownSort sort = CrystalCaseManager.PullDownSort.NONE;
		foreach (var item in CrystalCaseManager.inst.SortNameDic)
		{
			if (item.Value == str)
			{
				sort = item.Key;
				break;
			}
		}
		m_NowSort  = sort;
		StartCoroutine(InitInfo(false));
	}
}
