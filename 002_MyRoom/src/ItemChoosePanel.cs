/*
 * Lets the user move item quantities between a left list of available items and a right list of
 * chosen items. Init stores the move mode, the inventory types and an optional item list, and
 * fills the filter and inventory pull-downs. If no list was given, Start loads from the server the
 * items with a positive amount in each inventory, drops equipped items, requests description data
 * and fills the left panel. Right-panel clicks are enabled only after that. ClickBarFunc moves
 * amounts between the lists, matching items by item_uid, and raises the change events. Update
 * watches the filter, inventory and page selection each frame and rebuilds the left page when any
 * of them changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アイテム選択パネル
/// </summary>
public class ItemChoosePanel : MonoBehaviour
{
	/// <summary>
	/// アイテムの移動モード
	/// </summary>
	public enum MoveModes
	{
		/// <summary>1</summary>
		One = 1,
		/// <summary>全部</summary>
		All = 2,
		/// <summary>ユーザーによって変更可能</summary>
		UserInput = 3,
	}

	/// <summary>
	/// フィルタ条件
	/// </summary>
	public struct FilterInfo
	{
		/// <summary>表記</summary>
		public string labelText;

		/// <summary>条件</summary>
		public Predicate<ItemConsumeInfo> condition;

		/// <summary>フィルタ条件</summary>
		public FilterInfo(string labelText, Predicate<ItemConsumeInfo> condition) { this.labelText = labelText; this.condition = condition; }
	}

	/// <summary>
	/// 利用可能アイテム使用
	/// </summary>
	[SerializeField]
	ScrollBarPanel_lambda m_LeftScrollPanel;

	/// <summary>
	/// 使用アイテムリスト
	/// </summary>
	[SerializeField]
	ScrollBarPanel_lambda m_RightScrollPanel;

	/// <summary>
	/// フィルターメニュー
	/// </summary>
	[SerializeField]
	PullDownListButton m_FilterMenuOption;

	/// <summary>
	/// インベントリメニュー
	/// </summary>
	[SerializeField]
	PullDownListButton m_InventoryMenuOption;

	/// <summary>
	/// ページコントロール
	/// </summary>
	[SerializeField]
	BarPageControl m_PageControlOption;

	/// <summary>
	/// ユーザー入力ウィンドウが開いた事
	/// </summary>
	/// <param name="">表示しているかどうか</param>
	public event Action<bool> UserInputWindowShowEvent;

	/// <summary>
	/// アイテム数が変動する処理があった時
	/// </summary>
	public event Action AnyListItemCountChangedEvent;

	/// <summary>
	/// 選択中のアイテム一覧が変更された、つまり 使用アイテムリスト に変更があった時
	/// </summary>
	public event Action ChosenInfoChangedEvent;

	/// <summary>
	/// 左下のメッセージラベル
	/// </summary>
	public string LeftMsgLabelText { set { UGUI.UIUtil.SetUiChildStringValue(this.gameObject, "MessageLabel", value); } }

	/// <summary>
	/// 一ページ毎の選択可能最大数表示
	/// </summary>
	[SerializeField]
	int m_PageSize = 10;

	/// <summary>
	/// 移動モード
	/// </summary>
	public MoveModes ParamMoveMode = MoveModes.One;
	/// <summary>
	/// Inventory types to load and offer in the inventory menu; while it is still empty, Start
	/// loads nothing from the server.
	/// </summary>
	InventoryType[] param_use_inveS = new InventoryType[0];

	/// <summary>
	/// 右側の選択中一覧を取得
	/// </summary>
	/// <returns>取得した値を返す</returns>
	public ItemConsumeInfo[] GetChosenInfoList() { return m_RightScrollPanel.GetAllBarDataArray<ItemConsumeInfo>(); }

	/// <summary>
	/// 引数付きの初期化処理
	/// </summary>
	/// <param name="moveMode">移動モード</param>
	/// <param name="use_inveS">利用可能インベントリ</param>
	/// <param name="filterS">フィルタ条件</param>
	/// <param name="dataS">選択元のアイテム一覧(null ならサーバーから取得)</param>
	public void Init(MoveModes moveMode, InventoryType[] use_inveS, FilterInfo[] filterS, List<ItemConsumeInfo> dataS = null)
	{
		if (m_InventoryMenuOption != null)
		{
			var list = new UiListlItemParam[use_inveS.Length];
			for (int i = 0; i < list.Length; ++i)
			{
				// The label is the enum value's text, and the bar data is the enum value itself,
				// which UpdateLeftPanel and Update read back with
				// GetSelectedBarData<InventoryType>.
				list[i] = new UiListlItemParam(string.Empty + use_inveS[i], use_inveS[i]);
			}
			m_InventoryMenuOption.Init(list, null);
		}
		if (m_FilterMenuOption != null)
		{
			var list = new UiListlItemParam[filterS.Length];
			for (int i = 0; i < list.Length; ++i)
			{
				// The whole FilterInfo is stored as bar data so Update can compare its condition
				// delegate with the previous frame's.
				list[i] = new UiListlItemParam(filterS[i].labelText, filterS[i]);
			}
			m_FilterMenuOption.Init(list, null);
		}

		// 引数の値を保持
		this.ParamMoveMode = moveMode;
		this.param_use_inveS = use_inveS;
		// A null dataS makes Start fetch the list from the server; a given list is used as it is,
		// with no amount or equipment filtering, so Init must run before Start begins.
		this.m_AllItemList = dataS;

	}

	IEnumerator Start()
	{
		// アイテム一覧が渡されていなければサーバーから取得する
		if (this.m_AllItemList == null)
		{
			CommonUtilBase.CreateConnectDialog();
			this.m_AllItemList = new List<ItemConsumeInfo>();

			// 利用可能インベントリ毎に走査
			foreach (var inve_type in param_use_inveS)
			{
				// インベントリのリストをサーバーから取る
				yield return CommonApi.ListupInventoryFullStart(res =>
				{
					// 所持アイテム一覧のうち、一つでも数があるアイテムを処理する
					foreach (var item in res.inBag)
					{
						// Stacks with zero or negative amounts are never offered.
						if (0 < item.item_amount)
						{
							this.m_AllItemList.Add(new ItemConsumeInfo(inve_type, item));
						}
					}
				}, inve_type);
			}

			// Itemを装備中かどうか分かるように、装備一覧の取得
			EquipListResponsePacket eqRes = null;
			// eqRes is filled here and used by CheckEquip below to drop stacks that are currently
			// equipped.
			yield return CommonApi.GetEquipInfoListStart(res =>
			{
				eqRes = res;
			});
			// The connect dialog stays open across every inventory request and the equipment
			// request, and closes only after all of them.
			CommonUtilBase.DeleteConnectDialog();

			// 装備中のアイテムを被りリストから、予め除いておく
			this.m_AllItemList.RemoveAll(obj => CommonUtil.CheckEquip(eqRes, obj.stack.item_uid));
		}

		// 左側リストボックスのアイテムクリック時の挙動を設定
		m_LeftScrollPanel.BarClickAction = bar => ClickBarFunc(m_LeftScrollPanel, bar);

		// 説明に使う値を前もってリクエスト
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
		{
			// Kept for ItemDescription.CreateDescription when the UserInput amount window opens.
			this.desc_of_chrStatPacket = obj;
		}, new ChrStatRequestPacket());

		// 説明に使う値を前もってリクエスト
		yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>(obj =>
		{
			this.desc_of_itemStatusList = obj;
		}, new GetItemStatusListRequest());

		// 装備済みの被りなど消去したアイテム一覧を左表示にセットする
		UpdateLeftPanel(1);

		// 右側リストボックスのアイテムクリック時の挙動を設定
		m_RightScrollPanel.BarClickAction = bar => ClickBarFunc(m_RightScrollPanel, bar);
	}

	/// <summary>
	/// ItemConsumeInfo型の値を保持する項目(bar)をクリックした時の処理
	/// </summary>
	/// <param name="sel_listbox">選択中の項目</param>
	/// <param name="sel_bar">選択中のアイテム</param>
	/// <param name="amount_option">移動数(指定が無ければ移動モードに従う)</param>
	void ClickBarFunc(ScrollBarPanel_lambda sel_listbox, BarBase sel_bar, int? amount_option = null)
	{
		// Set only when a bar is created or destroyed; ChosenInfoChangedEvent is raised on every
		// move regardless.
		bool changed = false;

		// 選択したbarの所持アイテム情報を一時領域に格納
		sel_bar.IsSelected = false;
		// Amount changes are made on this local value and only take effect when written back to
		// MetaData.
		var sel_item = (ItemConsumeInfo)sel_bar.MetaData;

		// Clicks on a bar whose amount is already zero do nothing.
		if (sel_item.work_amount <= 0) return;

		// In UserInput mode the first click only opens the amount window; its callback calls back
		// in with amount_option set, which skips this branch and performs the move.
		if (ParamMoveMode == MoveModes.UserInput && !amount_option.HasValue)
		{
			// 移動数を入力させるウィンドウを開く
			ItemDetailPreviewWindow menu = null;
			InventoryListResponsePacket.Bag bitem = sel_item.stack.ToBagItem();
			// The window's count is the amount in the clicked list, not the total held.
			bitem.itemCount = sel_item.work_amount;
			menu = ItemDetailPreviewWindow.Create((x, cnt)=>
			{
				if (this.UserInputWindowShowEvent != null)
				{
					this.UserInputWindowShowEvent(false);
				}

				// The move and the window's destruction happen only for this one result string;
				// with cnt 0 the window closes without moving anything.
				if (x == Module.gxn<string>(1034001859u))
				{
					if (cnt > 0)
					{
						this.ClickBarFunc(sel_listbox, sel_bar, cnt);
					}
					Destroy(menu.gameObject);
				}
			}, bitem, ItemDescription.CreateDescription(sel_item.stack, desc_of_chrStatPacket, desc_of_itemStatusList, false));

			if (this.UserInputWindowShowEvent != null)
			{
				this.UserInputWindowShowEvent(true);
			}
			return;
		}

		// now_listbox is the destination: a left click moves to the right list, and a right click
		// moves to the left list.
		ScrollBarPanel_lambda now_listbox = m_LeftScrollPanel;
		if (sel_listbox == m_LeftScrollPanel)
		{
			// 左Panel用の挙動
			now_listbox = m_RightScrollPanel;
		}

		// 現在、左右どちらのスクロールリストを選択しているかによって どちら側のリストを使うかを決めて
		// 同じアイテムを所持している所が無いか探す(アイテムスタックの部分を除いて合致するかどうか)
		var same_item_bar = now_listbox.FindBar(aaa =>
		{
			var item = (ItemConsumeInfo)(aaa.MetaData);
			return item.stack.item_uid == sel_item.stack.item_uid;
		});

		// A new bar is created only on the right; when moving back to the left with no matching
		// bar, the amount just leaves the right list and reappears when UpdateLeftPanel subtracts
		// the chosen amounts again.
		if (same_item_bar == null && now_listbox == m_RightScrollPanel)
		{
			// 見つからない場合は数量0で新規作成して右側に登録
			var temp = sel_item;
			temp.work_amount = 0;
			same_item_bar = now_listbox.AddDefBar(null, temp);
			changed = true;
		}

		// For example, with 5 held: One moves 1, All moves 5, and a window entry of 3 moves 3.
		int move_amount = 1;
		if (amount_option.HasValue) move_amount = amount_option.Value;
		else if (ParamMoveMode == MoveModes.All) move_amount = sel_item.work_amount;

		// 今のアイテム欄から値を減らす
		sel_item.work_amount -= move_amount;
		sel_bar.MetaData = sel_item;

		// Right bars at zero are removed, but left bars at zero stay visible with an empty amount.
		if (sel_item.work_amount == 0 && sel_listbox == m_RightScrollPanel)
		{
			// 右側のアイテム数が0になったら消す
			sel_listbox.DestroyBar(sel_bar.gameObject);
			sel_listbox.ScrollReset(true);
			changed = true;
		}

		if (same_item_bar != null)
		{
			// 見つかったら数量を更新
			var temp = (ItemConsumeInfo)(same_item_bar.MetaData);
			temp.work_amount += move_amount;
			same_item_bar.MetaData = temp;

			if (temp.work_amount == 0 && now_listbox == m_RightScrollPanel)
			{
				// アイテム数が0になったら消す
				now_listbox.DestroyBar(same_item_bar.gameObject);
				now_listbox.ScrollReset(true);
				changed = true;
			}
		}

		// 項目が増減した場合は変更系イベントを通知する
		if (changed && this.AnyListItemCountChangedEvent != null)
			this.AnyListItemCountChangedEvent ();

		// 使用アイテムリストの数量が変わったので通知する
		if (this.ChosenInfoChangedEvent != null)
			this.ChosenInfoChangedEvent();
	}

	/// <summary>
	/// 左側のページ番号更新ボタン押下時
	/// </summary>
	/// <param name="page_no">ページ番号</param>
	void UpdateLeftPanel(int page_no)
	{
		// Without a menu the previous frame's value is used; by default its condition is null,
		// which means no filtering.
		var filter_condition = m_FilterMenuOption == null ? last_filter : m_FilterMenuOption.GetSelectedBarData<FilterInfo> ();

		var sel_inve = m_InventoryMenuOption == null ? last_inve_type : m_InventoryMenuOption.GetSelectedBarData<InventoryType>();

		// Page 2 with size 10 gives startIndex 10 and endIndex 19, both inclusive; without page
		// control, endIndex covers the whole list.
		var startIndex = (page_no - 1) * m_PageSize;
		var endIndex = startIndex + (m_PageControlOption == null ? m_AllItemList.Count : m_PageSize - 1);

		var chosen_list = this.GetChosenInfoList();

		// レフトパネルの値は一旦削除してから refresh バー作代入しなおし
		m_LeftScrollPanel.AllBarDestroy ();
		var loop_idx = 0;

		// アイテムリストに含まれる所持アイテム一覧を走査
		var bag_items = m_AllItemList;
		foreach (var itm in bag_items)
		{
			var cur_itm = itm;

			// インベントリフィルタ
			if (sel_inve == InventoryType.None || cur_itm.inventory_type == sel_inve)
			{
				// 選択したアイテムとItemIDだけ同じアイテムは減らして表示する
				var chosen_item = Array.Find(chosen_list, obj => obj.stack.item_uid == cur_itm.stack.item_uid);
				// Items are matched to the right list by item_uid, so the left bar shows the held
				// amount minus what is already chosen.
				cur_itm.work_amount -= chosen_item.work_amount;

				// フィルタリングの条件付きだったら
				if (filter_condition.condition != null)
				{
					// アイテムの追加ごとにフィルタでアイテムリストの値を絞る
					if (!filter_condition.condition(cur_itm))
						continue;
				}

				// loop_idx counts only items passing both the inventory and filter checks, so
				// paging applies to the filtered list.
				if (startIndex <= loop_idx && loop_idx <= endIndex)
				{
					m_LeftScrollPanel.AddDefBar(null, cur_itm);
				}

				loop_idx++;
			}
		}

		m_LeftScrollPanel.ScrollReset(false);

		if (m_PageControlOption != null)
		{
			m_PageControlOption.NowPage = page_no;
			// For example, 25 matches with size 10 gives (24)/10 = 2, so 3 pages; 0 matches gives
			// 1 page.
			m_PageControlOption.MaxPage = 1 + Math.Max(0, (loop_idx - 1) / (m_PageSize));
		}

		if (this.AnyListItemCountChangedEvent != null)
			this.AnyListItemCountChangedEvent();
	}

	/// <summary>
	/// last_page_no, last_inve_type and last_filter hold the previous frame's selections;
	/// last_page_no starts at 0, so the first Update sees page 1 as a change and triggers a
	/// rebuild.
	/// </summary>
	int last_page_no;
	InventoryType last_inve_type;
	ItemChoosePanel.FilterInfo last_filter;
	private List<ItemConsumeInfo> m_AllItemList;
	private ChrStatResponsePacket desc_of_chrStatPacket = null;
	private GetItemStatusInfoListResponse desc_of_itemStatusList = null;

	/// <summary>
	/// フレーム毎の更新処理
	/// </summary>
	void Update()
	{
		var filter_condition = m_FilterMenuOption == null ? last_filter : m_FilterMenuOption.GetSelectedBarData<FilterInfo> ();

		var sel_inve = m_InventoryMenuOption == null ? last_inve_type : m_InventoryMenuOption.GetSelectedBarData<InventoryType>();

		var sel_page_no = m_PageControlOption == null ? 1 : m_PageControlOption.NowPage;

		// The filter is compared by delegate reference, so picking a different entry with the same
		// condition delegate does not rebuild.
		if ((
			(filter_condition.condition != last_filter.condition) // フィルタ条件更新
			|| (sel_inve != last_inve_type) // 以下、インベントリ種類またはページ番号に更新かかった場合の処置
			|| (sel_page_no != last_page_no)))
		{
			UpdateLeftPanel(sel_page_no);
		}
		// These are stored every frame after the check, so each selection change causes exactly
		// one rebuild.
		last_page_no = sel_page_no;
		last_inve_type = sel_inve;
		last_filter = filter_condition;
	}
}
