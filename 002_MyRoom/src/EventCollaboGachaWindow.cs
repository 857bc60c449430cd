/*
 * Runs a two-panel gacha screen: the left list holds the gachas for the manager's shop number, and
 * the right list shows the selected gacha's lineup one page at a time. Selecting a gacha starts
 * two coroutines. One reloads the lineup and the other recounts the cost item and the free
 * inventory space, and flags block clicks while either is running. Button clicks arrive through
 * OnChildClick, which sets a single busy flag that each handler or callback must clear. A pull
 * checks the cost count, pet box space and bag/garage capacity, asks for confirmation, calls the
 * server and hands a successful result to the manager. SetManager must be assigned before Start,
 * because CreateGachaBar reads the manager's shop number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button clicks reach this panel through OnChildClick, from the UiComponentControl components that
/// Awake attaches, and the back key reaches it through OnBackKey.
/// </summary>
public class EventCollaboGachaWindow : UiPanelControl {
	// オブジェクト
	[SerializeField]
	private UILabel m_Title_Label_left;
	[SerializeField]
	private UILabel m_Title_Label_right;
	[SerializeField]
	private UILabel m_CostItem_Lable;
	[SerializeField]
	private UILabel m_CostItem_Num_Label;
	[SerializeField]
	private UILabel m_Shop_Button_Label;
	[SerializeField]
	private UILabel m_Close_Button_Label;
	[SerializeField]
	private UILabel m_Lineup_Lable;
	[SerializeField]
	private UILabel m_Run_Button_Label;
	[SerializeField]
	private UILabel m_SetRun_Button_Label;

	[SerializeField]
	private ScrollBarPanel_lambda m_Scroll_bar_Panel_Left;		//ガチャ選択
	[SerializeField]
	private ScrollBarPanel_lambda m_Scroll_bar_Panel_Right;     //ラインナップ
	[SerializeField]
	private UIScrollBar m_Scroll_bar_Left;      //スクロールバー
	[SerializeField]
	private BarPageControl m_BarPage_control;      //ページ制御
	/// <summary>
	/// Number of lineup bars per page; CreateLineupBar also divides by it to get the page count, so
	/// it must be above zero.
	/// </summary>
	[SerializeField]
	private int m_PageBar_Max;      //１ページ表示数

	[SerializeField]
	private GameObject m_LeftArrow;		// 左矢印
	[SerializeField]
	private GameObject m_RightArrow;	// 右矢印

	/// <summary>
	/// Heaviest non-pet item weight in the whole current lineup; SetMaxWeight recomputes it and
	/// CheckBagGarage multiplies it by the pull count. Awake resets it to 0.
	/// </summary>
	[SerializeField]
	private int m_SelectGachaMaxWeight;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Supplies the shop number, closes the screen and builds the result window.
	/// </summary>
	EventCollaboGachaManager	m_Manager;

	List<CopperCoinGashaGashaBar>	m_GachaBar_List;			// ガシャ候補バーリスト
	List<CopperCoinGashaLineupBar>	m_GachaLineup_List;			// ラインナップバーリスト
	CopperCoinGashaGashaBar			m_SelectGachaBar;			// 選択中ガシャバー
	CopperCoinGashaLineupBar		m_SelectLineupBar;          // 選択中ラインナップバー

	/// <summary>
	/// Busy flag; set by OnChildClick and ClickLineupBar, and cleared by each handler or its
	/// callback, and any click arriving while it is set is ignored.
	/// </summary>
	bool	m_isDoing_Button;	// 処理中フラグ

	UIFocusableComponent	m_Forcus;	// フォーカス

	// ラインナップ情報
	GameGachaListLineupResponse.LineupData[]	m_LineupData;
	// ガシャ情報
	GameGachasData								m_GachaData;

	// ラインナップ初期化リスト
	CopperCoinGashaLineupBarInitializer[]		m_LineupBarInit;

	bool		m_isLoading_Lineup;			// ラインナップリスト読み込み中
	bool		m_isCheckCostItem;			// アイテムチェック中
	/// <summary>
	/// Sum of unlocked cost-item stacks in the bag and the garage, rebuilt by every UpdateCostItem
	/// run.
	/// </summary>
	int			m_PosessionCostItemNum;		// 所持アイテム数
	/// <summary>
	/// Cleared while a pull is in progress so that neither the back key nor the Close button can
	/// close the window mid-flow.
	/// </summary>
	bool		m_isBackKeyEnable;			// バックキーを有効にするか
	/// <summary>
	/// Box maximum minus current count, taken from the pet box amount API.
	/// </summary>
	int			m_PetBoxEmptyNum;			// ペットボックス空き数
	/// <summary>
	/// Bag frame count minus the number of items in the bag.
	/// </summary>
	int			m_BagEmptyNum;				// かばん空き数
	/// <summary>
	/// Garage capacity minus the number of entries the garage listing returns.
	/// </summary>
	int			m_GarageEmptyNum;			// 車庫空き数
	/// <summary>
	/// Player's max weight minus the summed weight of every bag stack; it can go negative.
	/// </summary>
	int			m_BagEmptyWeight;			// かばん残り重量
	HelpBookElement		m_helpBookElement;	// ヘルプブック情報

	/// <summary>
	/// Write-only; Start indirectly reads the value through CreateGachaBar.
	/// </summary>
	public EventCollaboGachaManager SetManager { set { m_Manager = value; } }

	/// <summary>
	/// Wires the page and bar-click callbacks, sets the fixed labels, routes button clicks and
	/// builds the initializer table before Start creates any bars.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// リストの初期化
		m_GachaBar_List = new List<CopperCoinGashaGashaBar>();
		m_GachaLineup_List = new List<CopperCoinGashaLineupBar>();

		// （ページ変更にてラインナップリストを書き換える）
		// ページ番号リスナ登録
		m_BarPage_control.UpdateFunc = (int page) => {
			UpdateLineupBar();
		};

		// ガチャバー選択時処理
		m_Scroll_bar_Panel_Left.BarClickFunc = (bar) => {
			CopperCoinGashaGashaBar gachaBar = bar.GetComponent<CopperCoinGashaGashaBar>();
			ClickGachaBar(gachaBar);
		};
		// ラインナップバー選択時処理
		m_Scroll_bar_Panel_Right.BarClickFunc = (bar) => {
			CopperCoinGashaLineupBar lineupBar = bar.GetComponent<CopperCoinGashaLineupBar>();
			ClickLineupBar(lineupBar);
		};

		// 文字列の設定
		m_Title_Label_left.text = string.Empty;
		m_Title_Label_right.text = string.Empty;
		m_CostItem_Lable.text = string.Empty;
		m_CostItem_Num_Label.text = "－";
		m_Shop_Button_Label.text = StringTable.GetStringTable(StringTable.TableData.GACHA_WINDOW_TEXT9);
		m_Close_Button_Label.text = StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT14);
		m_Lineup_Lable.text = StringTable.GetStringTable(StringTable.TableData.GACHA_WINDOW_TEXT8);
		// Placeholder text until UpdateCostItem replaces it with the real cost item name and
		// amount.
		m_Run_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT24), 1, "アイテム", 1);
		m_SetRun_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT24), 1, "アイテム", 1);

		// メニューコンポーネント取得作成
		m_Close_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_Shop_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_Run_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SetRun_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// ヘルプボタンも追加
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

		// ラインナップ初期化
		m_LineupBarInit = new CopperCoinGashaLineupBarInitializer[(int)LineupBarKind.MaxKind];
		m_LineupBarInit[(int)LineupBarKind.Use] = new CopperCoinGashaUseItemBarInitializer();
		m_LineupBarInit[(int)LineupBarKind.Equip] = new CopperCoinGashaWeaponArmorBarInitializer();
		m_LineupBarInit[(int)LineupBarKind.Avater] = new CopperCoinGashaAvatarBarInitializer();
		m_LineupBarInit[(int)LineupBarKind.Pet] = new CopperCoinGashaPetBarInitializer();

		// ーーーーーーーーー
		// その他フラグ
		// ーーーーーーーーー
		m_isDoing_Button = false;
		m_isLoading_Lineup = false;
		m_PosessionCostItemNum = 0;
		m_isBackKeyEnable = true;
		m_PetBoxEmptyNum = 0;
		m_BagEmptyNum = 0;
		m_GarageEmptyNum = 0;
		m_BagEmptyWeight = 0;
		// Stays 0 until SetMaxWeight runs after the first lineup load.
		m_SelectGachaMaxWeight = 0;

		// 広告からの流入の場合、ショップボタンを非表示にする
		if(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == true
			|| AcShopManager.ignore_ac_shop == true)
		{
			m_Shop_Button_Label.transform.parent.gameObject.SetActive(false);
		}

		//ヘルプブックの各要素設定
		SetHelpBookElement();
	}

	/// <summary>
	///  ヘルプブックの各要素設定
	/// </summary>
	private void SetHelpBookElement()
	{
		// ヘルプコンテンツ情報取得
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.EventCollaboGachaWindow);			
		// The button ends up hidden in three cases: no entry exists, the entry is disabled
		// (m_helpBookElement stays null), or the help book lookup returns null.
		if(element.HasValue == true)
		{
			if(element.Value.isEnable == true)
			{
				// 有効なら情報を決める
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
			}
		}
		else
		{
			// なしの場合はボタン自体消す
			m_helpBookButton.SetActive(false);
		}

		// ないなら無効
		if(m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Order matters: CreateGachaBar must pick a selected bar first, because all three coroutines
	/// and SetFocus read m_SelectGachaBar. The coroutines then run side by side, and each opens its
	/// own connect dialog.
	/// </summary>
	private void Start() {
		// ガシャデータ
		m_GachaData = GlobalResources.GLOBAL_RESOURCES.gameGachasData;

		// ガチャバー：生成
		CreateGachaBar();

		// ガシャ候補がない場合は以降の処理を行わない
		if(m_SelectGachaBar == null) {
			return;
		}

		// ラインナップバー：生成
		CommonUtilBase.StartCoroutine(CreateLineupBar());

		// コストアイテム：取得
		CommonUtilBase.StartCoroutine(UpdateCostItem());

		// ペットボックス数：取得
		CommonUtilBase.StartCoroutine(GetPetBoxEmpty());

		// フォーカス
		SetFocus();
	}

	/// <summary>
	/// ガチャバーの生成
	/// </summary>
	private void CreateGachaBar() {
		// ガシャ候補情報の取得
		List<GameGachasElement>		gashaElements = m_GachaData.FindShopNoElements(m_Manager.ShoptNo);

		// 候補がない場合は終了
		if(gashaElements.Count <= 0) {
			// With no candidates m_SelectGachaBar stays null, and Start returns early without
			// lineup, counts or focus.
			return;
		}

		// バーを生成
		m_Scroll_bar_Panel_Left.CreateAndSetBar<CopperCoinGashaGashaBar>(
			// バーのオブジェクト指定
			(bar, idx) => {
			},
			// バーの設定
			(list) => { 
				// The loop below indexes this list by element position, so it must hold one bar
				// per gasha element.
				m_GachaBar_List = list;
			},
			// 生成数
			gashaElements.Count,
			// リソースパス
			CopperCoinGashaGashaBar.BAR_RES_PATH);

		// バー情報の初期化
		for(int elementIdx = 0; elementIdx < gashaElements.Count; elementIdx++) {
			// データ更新
			m_GachaBar_List[elementIdx].element = gashaElements[elementIdx];
		}

		// 最初のバーを選択状態にする
		for(int barIdx = 0; barIdx < m_GachaBar_List.Count; barIdx++) {
			// カレントのバー取得
			CopperCoinGashaGashaBar bar = m_GachaBar_List[barIdx];

			// The first non-null bar becomes the initial selection, and its label is copied into
			// the right-hand title.
			if(bar != null) {
				// 選択時の明るい色
				bar.ChangeColor(true);
				// カレントを選択済みに
				m_SelectGachaBar = bar;
				// 名称表示
				m_Title_Label_right.text = m_SelectGachaBar.label.text;
				break;
			}
		}

		// バーが少ない場合はスクロールバーを隠す
		if(m_GachaBar_List.Count <= 3) {
			// Three bars fit without scrolling: with 2 gachas the scroll bar is hidden, and with 4
			// it stays visible.
			m_Scroll_bar_Left.gameObject.SetActive(false);
		}

		// タイトル表示
		m_Title_Label_left.text = m_SelectGachaBar.element.title;
	}

	/// <summary>
	/// ガシャバーを選択したときの機能
	/// </summary>
	private void ClickGachaBar(CopperCoinGashaGashaBar bar) {
		// すでに選択済み
		if(m_SelectGachaBar == bar) {
			// Reselecting the current bar does nothing, so no needless reload happens.
			return;
		}

		// コストアイテム確認中は不可能
		if(m_isCheckCostItem == true) {
			// Blocking a change while a coroutine runs keeps its callbacks, which read
			// m_SelectGachaBar, working against the gacha they started with.
			return;
		}

		// ラインナップ読み込み中は不可能
		if(m_isLoading_Lineup == true) {
			return;
		}

		// ーーーーーーーーー
		// 色の変更
		// ーーーーーーーーー
		// 前回のを元に戻す
		if(m_SelectGachaBar != null) {
			// The old bar is dimmed before the reference is replaced, so only one bar stays
			// bright.
			m_SelectGachaBar.ChangeColor(false);
		}

		// 選択変更
		m_SelectGachaBar = bar;

		// 選択時の明るい色
		m_SelectGachaBar.ChangeColor(true);

		// 選択したもの
		m_Title_Label_right.text = m_SelectGachaBar.label.text;

		// ーーーーーーーーー
		// ラインナップ再取得
		// ーーーーーーーーー
		// ページ番号を最初に戻す
		m_BarPage_control.NowPage = 1;
		// renew
		CommonUtilBase.StartCoroutine(CreateLineupBar());

		// コストアイテム
		CommonUtilBase.StartCoroutine(UpdateCostItem());

		// タイトル表示
		m_Title_Label_left.text = m_SelectGachaBar.element.title;
	}

	/// <summary>
	/// コストアイテム所持数の更新
	/// </summary>
	private IEnumerator UpdateCostItem() {
		// Refreshes the cost labels, then awaits the bag listing and then the garage listing.
		// Together these yield the owned cost count, the bag free slots, the bag free weight and
		// the garage free slots.
		ItemElement			costItemEle;		// コストアイテム
		// While this flag is set, gacha and lineup clicks, pulls and help are refused, and
		// CreateLineupBar delays its refocus.
		m_isCheckCostItem = true;				// チェック開始

		CommonUtilBase.CreateConnectDialog();		// 通信開始

		// コストアイテムの取得
		costItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectGachaBar.element.cost_item);
		// If the cost item is not found, the labels keep their previous text, but the owned count
		// is still recomputed below.
		if(costItemEle != null) {
			// 項目名を設定
			m_CostItem_Lable.text = costItemEle.jpName;

			// 実行ボタンの文言
			m_Run_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT24), 1,
				costItemEle.jpName, m_SelectGachaBar.element.cost_amount);

			// セット情報
			if(m_SelectGachaBar.element.set_count > 0) {
				// The set button appears only for gachas with a positive set_count.
				m_SetRun_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT24), m_SelectGachaBar.element.set_count,
					costItemEle.jpName, m_SelectGachaBar.element.set_cost_amount);

				m_SetRun_Button_Label.transform.parent.gameObject.SetActive(true);
			}
			else {
				m_SetRun_Button_Label.transform.parent.gameObject.SetActive(false);
			}
		}

		// コストアイテム数のリセット
		m_PosessionCostItemNum = 0;

		// かばんデータの取得
		int					bagWeight = 0;

		// The weight is summed over every bag stack, not just the cost item: e.g. 3 potions of
		// weight 5 plus 1 sword of weight 20 gives 35.
		yield return CommonApi.GetInventoryItemListStart((obj) => {
			foreach(InventoryListResponsePacket.Bag bag in obj.inBag) {
				ItemElement		element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

				// 所持アイテム数を記録
				if(bag.itemNo == m_SelectGachaBar.element.cost_item) {
					// ロックフラグが立っている場合はカウントしない
					if(bag.locked == false) {
						// Locked stacks are left out, so they can never be spent on a pull.
						m_PosessionCostItemNum += bag.itemCount;
					}
				}

				// 重量の合計
				bagWeight += element.weight * bag.itemCount;
			}

			// かばんの残り重量
			m_BagEmptyWeight = PlayerController.inst.playerStatus.maxWeight - bagWeight;
			// かばんの空き数
			m_BagEmptyNum = obj.inBagFrameCount - obj.inBagItemCount;
		});

		// 車庫データの取得
		yield return CommonApi.ListupGarageStart((bags, num) => {
			// The garage contributes to the owned count as well, but not to the weight.
			foreach(InventoryListResponsePacket.Bag bag in bags) {
				// 所持アイテム数を記録
				if(bag.itemNo == m_SelectGachaBar.element.cost_item) {
					// ロックフラグが立っている場合はカウントしない
					if(bag.locked == false) {
						m_PosessionCostItemNum += bag.itemCount;
					}
				}
			}

			// 車庫空き数 
			m_GarageEmptyNum = num - bags.Length;
		});

		// 項目数を設定
		m_CostItem_Num_Label.text = m_PosessionCostItemNum.ToString();

		// The flag is cleared only after both listings have returned and the label is updated.
		m_isCheckCostItem = false;		// チェック終了
		CommonUtilBase.DeleteConnectDialog();	// 通信終了
	}

	/// <summary>
	/// ラインナップの生成
	/// </summary>
	private IEnumerator CreateLineupBar() {
		// Blocks gacha, lineup, pull and help clicks until the new lineup is built.
		m_isLoading_Lineup = true;

		// ーーーーーーーーーー
		// ラインナップデータ取得
		// ーーーーーーーーーー
		CommonUtilBase.CreateConnectDialog();		// 通信開始
		// After the fetch, min(count, m_PageBar_Max) bars are created and MaxPage is the
		// rounded-up quotient: e.g. 23 items at 10 per page gives 10 bars and 3 pages, and 0 items
		// gives no bars and 0 pages.
		yield return CommonApi.GameGachaListLineupStart_New((items) => { 
			m_LineupData = items; 
		}, m_SelectGachaBar.element.id);

		// ーーーーーーーーーー
		// ラインナップ　制御
		// ーーーーーーーーーー
		// 最大数
		int		maxNum = m_LineupData.Length;
		// ページ制御結果取得
		int		lineupRemain = maxNum;
		// 表示上限
		lineupRemain = (lineupRemain <= m_PageBar_Max) ? lineupRemain : m_PageBar_Max;

		// ページ番号をラインナップ最大数に対する適正値にする。
		m_BarPage_control.MaxPage = maxNum / m_PageBar_Max + ((maxNum % m_PageBar_Max == 0) ? 0 : 1);

		// スクロールバーに設定されているバーを削除する
		m_Scroll_bar_Panel_Right.AllBarDestroy();

		// ーーーーーーーーー
		// 生成ラインナップ
		// ーーーーーーーーー
		// バー作成
		m_Scroll_bar_Panel_Right.CreateAndSetBar<CopperCoinGashaLineupBar>(
			(bar, idx) => {
			},
			(list) => {
				// Only one page's worth of bars exists; later pages reuse them through
				// UpdateLineupBar.
				m_GachaLineup_List = list;
			},
			lineupRemain,
			CopperCoinGashaLineupBar.BAR_RES_PATH);

		// ラインナップ更新
		UpdateLineupBar();

		// The dialog closes and the flag clears before focus is rebuilt, so clicks work again
		// right away.
		CommonUtilBase.DeleteConnectDialog();		// 通信終了
		m_isLoading_Lineup = false;

		// ーーーーーーーーーーーーーーー
		// フォーカス再更新
		// コストアイテムチェック中は（決定ボタンが押せないため）終了を待ってから登録を行う
		// ーーーーーーーーーーーーーーー
		while(m_isCheckCostItem == true) {
			// Polls once per frame until UpdateCostItem finishes.
			yield return null;
		}

		// Rebuilds focus so that it includes the freshly created lineup bars.
		SetFocus();
	}

	/// <summary>
	/// ラインナップの更新
	/// </summary>
	private void UpdateLineupBar() {

		// 表示するデータの先頭インデックス
		int		dataIdx = m_BarPage_control.NowPageAsIdx * m_PageBar_Max;

		// Bar i shows data index NowPageAsIdx * m_PageBar_Max + i: e.g. page index 2, 10 per page
		// and 23 items puts items 20 to 22 on bars 0 to 2 and hides bars 3 to 9.
		for(int lineupIdx = 0; lineupIdx < m_GachaLineup_List.Count; lineupIdx++) {
			// ページ分の初期化
			if(dataIdx < m_LineupData.Length) {
				// Only bars that have data get item details and the new flag.
				ItemElement			ItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_LineupData[dataIdx].item_no);

				// カレントのバー取得
				CopperCoinGashaLineupBar bar = m_GachaLineup_List[lineupIdx];

				// 「new」フラグ
				bar.is_new = m_LineupData[dataIdx].new_flg;

				// 初期化処理
				InitLineupBar(bar, ItemEle);

				// 表示
				bar.gameObject.SetActive(true);
			}
			else {
				// データがないバーは非表示
				m_GachaLineup_List[lineupIdx].gameObject.SetActive(false);
			}

			// 色を戻す
			m_GachaLineup_List[lineupIdx].ChangeColor(false);

			// Advances in step with lineupIdx so that each bar maps to the next data entry.
			dataIdx++;
		}

		// リセット
		m_SelectLineupBar = null;

		// 選択中ラインナップの設定
		for(int lineupIdx = 0; lineupIdx < m_GachaLineup_List.Count; lineupIdx++) {

			// カレントのバー取得
			CopperCoinGashaLineupBar bar = m_GachaLineup_List[lineupIdx];
			
			// The first non-null bar in the list is highlighted and held as the current lineup
			// selection.
			if(bar != null) {
				bar.ChangeColor(true);
				m_SelectLineupBar = bar;
				break;
			}
		}

		// バー再設定（予測外の挙動対応）
		m_Scroll_bar_Panel_Right.ScrollReset();

		// ーーーーーーーー
		// アイテム最大重量取得
		// ーーーーーーーー
		SetMaxWeight();
	}

	/// <summary>
	/// バーの初期化
	/// </summary>
	private void InitLineupBar(CopperCoinGashaLineupBar bar, ItemElement ItemEle) {
		// 初期化方法を取得して初期化
		LineupBarKind		kind = LineupBarKind.Use;
		// Precedence is equip, then avatar, then pet, then use: an item flagged both equip and pet
		// gets the equip initializer.
		if(ItemEle.isEquipItem == true) {
			kind = LineupBarKind.Equip;
		}
		else if(ItemEle.isAvatar == true) {
			kind = LineupBarKind.Avater;
		}
		else if(ItemEle.isPet == true) {
			kind = LineupBarKind.Pet;
		}
		// ーーーーーー
		// 各クラス初期化
		// ーーーーーー
		m_LineupBarInit[(int)kind].InitializeBar(bar, ItemEle);
	}

	/// <summary>
	/// ラインナップバーを選択したときの機能
	/// </summary>
	private void ClickLineupBar(CopperCoinGashaLineupBar bar) {
		// アイテム数チェック中は処理を抜ける
		if(m_isCheckCostItem == true) {
			// Refused while either load is running, because the bars are being rebuilt.
			return;
		}

		// ラインナップ読み込み中は処理を抜ける
		if(m_isLoading_Lineup == true) {
			return;
		}

		// 処理中は処理を抜ける
		if(m_isDoing_Button == true) {
			return;
		}

		// ーーーーーー
		// 色の変更
		// ーーーーーー
		m_SelectLineupBar.ChangeColor(false);

		// 選択変更
		m_SelectLineupBar = bar;

		// The bar stays selected while its status window is open; m_isDoing_Button stays set until
		// ShowItemStatusWindow finishes.
		m_SelectLineupBar.ChangeColor(true);

		// 押下状態
		m_isDoing_Button = true;

		// 自ウインドウを隠す
		gameObject.SetActive(false);

		// アイテム確認画面
		CommonUtilBase.StartCoroutine(ShowItemStatusWindow());
	}

	/// <summary>
	/// アイテム確認画面を起動する
	/// </summary>
	private IEnumerator ShowItemStatusWindow() {
		// ーーーーーーーーー
		// アイテムステータス
		// ーーーーーーーーー
		CopperCoinGashaStatusWindow		statWnd = CommonApiBase.CreateUi("DropMenuPanel", "CopperCoinGachaStatus").GetComponent<CopperCoinGashaStatusWindow>();
		// The status window is keyed by the item number stored on the chosen bar's element.
		statWnd.Initialize(m_SelectLineupBar.element.itemNo);

		// 終了待ち
		while(statWnd.gameObject.activeSelf == true) {
			// The status window closes itself by deactivating; this loop polls for that once per
			// frame.
			yield return null;
		}

		// This coroutine, not the status window, destroys the status window object before the
		// gacha window reappears.
		Destroy(statWnd.gameObject);

		// 自ウインドウを表示
		gameObject.SetActive(true);

		// 押下状態解除
		m_isDoing_Button = false;

		// Clearing the busy flag only here keeps lineup and button clicks blocked for the whole
		// time the status window is open.
		yield break;
	}

	/// <summary>
	/// アイテムの中で最高重量を取る
	/// </summary>
	private void SetMaxWeight() {
		// Scans the full lineup, not just the current page, skipping pets: weights 3 and 8 plus a
		// pet of 20 give 8.
		int			maxWeight = 0;
		for(int iLineupCnt = 0; iLineupCnt < m_LineupData.Length; iLineupCnt++) {
			ItemElement		eleItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_LineupData[iLineupCnt].item_no);

			// 記憶中の数より大きい場合は記憶
			if(eleItem.isPet == false && maxWeight < eleItem.weight) {
				maxWeight = eleItem.weight;
			}
		}

		// 最大値をセット
		m_SelectGachaMaxWeight = maxWeight;
	}

	/// <summary>
	/// 子コンポーネントとの共通メソッド
	/// </summary>
	public override void OnChildClick(GameObject component) {
		// 処理中は不可能
		if(m_isDoing_Button == true) {
			// A second click while one is being handled is dropped.
			return;
		}

		// 押下状態
		m_isDoing_Button = true;

		// ボタンの名前
		string			name = component.name;

		// ーーーー
		// 閉じる
		// ーーーー
		if(name == "Close_Button") {
			// バックキーが無効な間は閉じない
			if(m_isBackKeyEnable == true) {
				// While a pull runs, the back-key flag is cleared, so Close does not start here.
				CommonUtilBase.StartCoroutine(ClickCloseButton());
			}
		}
		// ーーーー
		// ショップ
		// ーーーー
		if(name == "Shop_Button") {
			// The shop callback re-shows this window and hides the main UI when the shop returns.
			CommonUtilBase.StartCoroutine(ClickShopButton());
		}
		// ーーーー
		// ガシャを回す
		// ーーーー
		if(name == "Run_Button") {
			CommonUtilBase.StartCoroutine(ClickRunButton());
		}
		// ーーーー
		// ガシャセットを回す
		// ーーーー
		if(name == "SetRun_Button") {
			CommonUtilBase.StartCoroutine(ClickSetRunButton());
		}
		// ーーーー
		// ヘルプボタン
		// ーーーー
		if(name == "Help_Button") {
			ClickHelpBookButton();
		}
	}
	
	/// <summary>
	/// ×ボタンを押したときの処理
	/// </summary>
	private IEnumerator ClickCloseButton() {
		// 閉じる
		m_Manager.Close();

		// 押下状態解除
		m_isDoing_Button = false;

		// 自身の終了
		Destroy(gameObject);

		yield break;
	}

	/// <summary>
	/// ショップボタンを押したときの処理
	/// </summary>
	private IEnumerator ClickShopButton() {
		// ショップ画面起動
		AcShopManager.Create((res) =>
		{
			// 自ウインドウを表示
			gameObject.SetActive(true);
			// メインUI非表示
			UIManager.MainUIVisible = false;
			// ゲームプレイ無効フラグを立てる
			SceneManager.invalidGamePlay = true;
		}, AcShopTopWindow.AcShopCategory.SALE_ID);

		// 押下状態解除
		m_isDoing_Button = false;
		// 自ウインドウを隠す
		gameObject.SetActive(false);

		yield break;
	}

	/// <summary>
	/// ガシャを回すボタンを押したときの処理
	/// </summary>
	private IEnumerator ClickRunButton() {
		// バックキー無効
		m_isBackKeyEnable = false;

		// メインタスク起動
		yield return CommonUtilBase.StartCoroutine(GachaTask(false));

		// ーーーーーーーーーーー
		// ボタン押下解除
		// ーーーーーーーーーーー
		m_isDoing_Button = false;

		// Single pull: GachaTask uses cost_amount and a count of 1.
		yield break;
	}

	/// <summary>
	/// ガシャをセットで回すボタンを押したときの処理
	/// </summary>
	private IEnumerator ClickSetRunButton() {
		// バックキー無効
		m_isBackKeyEnable = false;

		// メインタスク起動
		yield return CommonUtilBase.StartCoroutine(GachaTask(true));

		// ーーーーーーーーーーー
		// ボタン押下解除
		// ーーーーーーーーーーー
		m_isDoing_Button = false;

		// Set pull: GachaTask uses set_count and set_cost_amount.
		yield break;
	}

	/// <summary>
	/// ヘルプボタンを押したときの処理
	/// </summary>
	private void ClickHelpBookButton()
	{
		// 処理中、またはヘルプ情報がないなら不可能
		if(m_isCheckCostItem == true || m_isLoading_Lineup == true || m_helpBookElement == null)
		{
			// OnChildClick already set the busy flag, so this early exit must clear it.
			m_isDoing_Button = false;
			return;
		}

		// 呼び出しものを非表示化
		gameObject.SetActive(false);

		// ヘルプの実行
		var exec = HelpContentExec.Create
		(
			// ヘルプが閉じられたら
			(res) =>
			{
				// 呼び出しものを表示化
				gameObject.SetActive(true);
				// 押下状態解除
				m_isDoing_Button = false;
			}, 
			// ヘルプ内容
			m_helpBookElement
		);
	}

	/// <summary>
	/// バックキー↑のメソッド
	/// </summary>
	public override void OnBackKey() {
		// バックキーが無効なら閉じない
		if(m_isBackKeyEnable == false) {
			return;
		}

		// Shares the Close path, but does not check m_isDoing_Button first.
		StartCoroutine(ClickCloseButton());
	}

	/// <summary>
	/// メインタスク
	/// </summary>
	IEnumerator GachaTask(bool set) {
		// 選択ガシャがない、または確認中なら中断
		if(m_SelectGachaBar == null || m_isCheckCostItem == true || m_isLoading_Lineup == true) {
			// Both flags are restored here because the caller cleared the back key before starting
			// this task.
			m_isBackKeyEnable = true;
			m_isDoing_Button = false;
			yield break;
		}

		GameGachasElement	element = m_SelectGachaBar.element;		// 選択中のガシャ情報

		// ーーーーー
		// 数チェック
		// ーーーーー
		// 必須個数
		int		nessaryCostNum = element.cost_amount;
		// For a set pull both values come from the set fields: e.g. set_count 10 and
		// set_cost_amount 9 need 9 owned cost items for 10 results.
		int		GachaNum = 1;
		if(set == true) {
			GachaNum = element.set_count;
			nessaryCostNum = element.set_cost_amount;
		}

		// 所持数が不十分
		if(m_PosessionCostItemNum < nessaryCostNum) {
			// コストアイテム情報取得
			ItemElement		costItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.cost_item);

			// 所持数不足ならOK画面をだす
			yield return CommonUtilBase.StartCoroutine(
				CreateOKWindow(
					StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TITLE),
					string.Format(StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT27), costItemEle.jpName)
				)
			);
			// Flags are cleared by the second callback that CreateOKWindow passes to the manager.
			yield break;
		}

		// ペットを獲る場合のBOXチェック
		if(m_PetBoxEmptyNum < GachaNum && element.petGachaFlg == true)
		{
			// ペットボックス容量不足OK画面を出す
			yield return CommonUtilBase.StartCoroutine(CreateOKWindow(
				StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TITLE),
				StringTable.GetStringTable(StringTable.TableData.PET_END_CATEGORY_STORE)
			));
			// The pet check applies only to gachas with petGachaFlg, and compares the free pet box
			// slots with the pull count.
			yield break;
		}

		// ーーーーーーーーーーーーーーー
		// かばん ＋ 車庫の容量チェック
		// ーーーーーーーーーーーーーーー
		if(element.isSendLocationBagGarage == true) {
			// Receives the CheckBagGarage verdict; false means an OK window has already been
			// shown.
			bool	end = false;
			yield return CommonUtilBase.StartCoroutine(CheckBagGarage((flag) => {
				end = flag;
			}
			, GachaNum));

			// 容量不足なら中断
			if(end == false) {
				// On failure the flags have already been reset through CreateOKWindow's callback.
				yield break;
			}
		}

		// ーーーーーーーーーーーー
		// 確認画面を呼ぶ
		// ーーーーーーーーーーーー
		bool yesNoResult = false;   // 確認画面入力結果

		// 自ウインドウを隠す
		gameObject.SetActive(false);

		// The callback stores the answer and re-shows this window; the loop below then sees the
		// confirmation window go inactive.
		GameObject yesnoWindow = CopperCoinGashaYesNoWindow.Create(
			// タイトル
			string.Format(
				StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT29),
				element.name
			),
			// メッセージ
			string.Format(
				StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT30),
				GlobalResources.GLOBAL_RESOURCES.itemData.find(element.cost_item).jpName,
				nessaryCostNum,
				GachaNum
			),
			// コールバック
			(res) => {
				yesNoResult = res;
				gameObject.SetActive(true);
			}
		).gameObject;

		// 応答待機
		while( yesnoWindow.activeSelf == true ) {
			// Polls once per frame until the confirmation window deactivates itself.
			yield return null;
		}

		// The confirmation window is destroyed here once it has closed.
		Destroy(yesnoWindow);

		// ーーーーー
		// 結果の確認
		// ーーーーー
		if(yesNoResult == true) {
			// ガシャを引く
			yield return CommonUtilBase.StartCoroutine(GameGachaDo(set));
		}

		// 押下状態解除、バックキー有効化
		m_isDoing_Button = false;
		// Reached after a "no" answer or once GameGachaDo has run; a "yes" answer runs the pull
		// first.
		m_isBackKeyEnable = true;
	}

	/// <summary>
	/// ガシャ実行の固有処理
	/// </summary>
	IEnumerator GameGachaDo(bool set_do) {
		// 自ウインドウを隠す
		gameObject.SetActive(false);

		// The connect dialog is closed inside the callback, before any result or notice UI is
		// shown.
		CommonUtilBase.CreateConnectDialog();	// 通信開始
		// The callback branches three ways: an OK result shows the manager's result window, a
		// non-OK result with overflow items shows a notice, and anything else just re-shows the
		// window.
		yield return CommonApi.GameGachaDoStart((res) => { 
			CommonUtilBase.DeleteConnectDialog();	// 通信終了

			// ーーーーーーーーー
			// 成功時は結果表示
			// ーーーーーーーーー
			if( res.result == ServerApiResult.GAMEAPIRESULT_OK ) {
				// When the result window closes, counts are refreshed because the pull consumed
				// cost items and may have filled inventory space.
				CommonUtilBase.StartCoroutine(m_Manager.CreateResultWindow( res, () => {
					// 自ウインドウを表示
					gameObject.SetActive( true );

					// コストアイテムの再更新
					CommonUtilBase.StartCoroutine(UpdateCostItem());

					// メール送付の場合は未読メールを確認
					if(m_SelectGachaBar.element.isSendLocationGmMail == true) { 
						// Gachas that deliver by mail trigger an unread-mail check after the
						// result window closes.
						CommonUtilBase.StartCoroutine( MailMenuWindow.GetNotYetReadMail() );
					}
				}
				// 送付先
				, GetSendInventryMsg(CheckSendInventry(res))));
				// Returning here skips the overflow handling, which applies only to non-OK
				// results.
				return;
			}

			// ーーーーーーーーー
			// かばんに入らなかったアイテムがある場合
			// ーーーーーーーーー
			if( res.overflowItemNoS.Length > 0 ) {
				// かばんに入らなかったアイテム名を取得
				string		names = Torrelix.DataUtil.ItemElementToNameString(res.overflowItemNoS);

				// The overflow item names are formatted into the notice text.
				string		text = StringTable.GetStringTable(StringTable.TableData.ANDROID361_PARAMTER99);
				text = string.Format(text, names);

				// ダイアログ表示
				OkWindowExec.CreateLabelScrollMenu( ( okWindowRes ) => {
						// 自ウインドウを表示
						gameObject.SetActive( true );

						// コストアイテムの再更新
						CommonUtilBase.StartCoroutine(UpdateCostItem());
					}, 
					StringTable.GetStringTable(StringTable.TableData.NOTICE_TITLE),
					text
				);
				// Returning here keeps the final SetActive from running before the notice is
				// closed.
				return;
			}

			// 自ウインドウを表示
			gameObject.SetActive( true );
		}, m_SelectGachaBar.element.id, set_do);
	}

	/// <summary>
	/// かばんと車庫の容量確認
	/// </summary>
	private IEnumerator CheckBagGarage(System.Action<bool> action, int GachaNum) {
		// Worked cases: bag 5 free, garage 3 free, 10 pulls fails (8 < 10); bag 2, garage 3, 4
		// pulls passes if the bag weight covers (4 - 3) × max weight; bag 5, 2 pulls, too little
		// weight falls through to the garage checks.
		if(m_BagEmptyNum >= GachaNum) {
			// かばんに全て入る場合は重量を確認
			if(m_BagEmptyWeight >= GachaNum * m_SelectGachaMaxWeight) {
				// Every pull fits in the bag, using the worst-case item weight for each pull.
				action(true);
				yield break;
			}
		}
		else if(m_BagEmptyNum + m_GarageEmptyNum < GachaNum) {
			// かばんと車庫を合わせても入らない
			yield return CommonUtilBase.StartCoroutine(CreateOKWindow(
				StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TITLE),
				StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT28)
			));

			// Reports failure after the OK window, whose callback has already reset the busy
			// flags.
			action(false);
			yield break;
		}

		// 車庫に全て入る場合
		if(m_GarageEmptyNum >= GachaNum) {
			// If the garage can take every pull, weight does not matter.
			action(true);
			yield break;
		}

		// 車庫に入らない分をかばんの重量で確認
		if(m_BagEmptyWeight >= (GachaNum - m_GarageEmptyNum) * m_SelectGachaMaxWeight) {
			// Only the pulls that overflow the garage count against the bag weight.
			action(true);
			yield break;
		}

		yield return CommonUtilBase.StartCoroutine(CreateOKWindow(
			StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TITLE),
			StringTable.GetStringTable(StringTable.TableData.NORMAL_GACHA_WINDOW_TEXT28)
		));

		// Fails when the bag cannot carry the overflow; the OK window has already reset the flags.
		action(false);
	}

	/// <summary>
	/// Mail delivery wins; otherwise mixed is_garage flags give BagGarage, and uniform flags give
	/// Garage or Bag from the first entry.
	/// </summary>
	private SendInventry CheckSendInventry(GameGachaDoResponse res) {
		// メール送付なら
		if(m_SelectGachaBar.element.isSendLocationGmMail == true) {
			return SendInventry.GMMail;
		}

		// 初期化
		bool	flag = res.gain_item_infoS[0].is_garage;

		// 同じフラグがあるか
		for(int checkIdx = 1; checkIdx < res.gain_item_infoS.Length; checkIdx++) {
			if(flag != res.gain_item_infoS[checkIdx].is_garage) {
				// One differing flag is enough, so the scan stops at the first mismatch.
				return SendInventry.BagGarage;
			}
		}

		if(res.gain_item_infoS[0].is_garage == true) {
			return SendInventry.Garage;
		}

		return SendInventry.Bag;
	}

	private string GetSendInventryMsg(SendInventry Send) {
		switch(Send) {
		case SendInventry.GMMail:
			return StringTable.GetStringTable(StringTable.TableData.GACHA_RESULT_TEXT29);
		case SendInventry.Bag:
			return StringTable.GetStringTable(StringTable.TableData.GACHA_RESULT_TEXT31);
		case SendInventry.Garage:
			return StringTable.GetStringTable(StringTable.TableData.GACHA_RESULT_TEXT32);
		case SendInventry.BagGarage:
			return StringTable.GetStringTable(StringTable.TableData.GACHA_RESULT_TEXT30);
		}
		
		// Fallback text for any value the switch does not cover.
		return "－";
	}

	/// <summary>
	/// OKウインドウ作成
	/// </summary>
	/// <param name="wndTitle">タイトル文字列</param>
	/// <param name="wndMsg">メッセージ文字列</param>
	IEnumerator CreateOKWindow(string wndTitle, string wndMsg)
	{
		// 表示を隠す
		gameObject.SetActive( false );

		// The first callback re-shows the window; the second clears the busy and back-key flags,
		// which is how GachaTask's early exits release the buttons.
		yield return CommonUtilBase.StartCoroutine(EventCollaboGachaManager.CreateOKWindow(
			(flg) => {
				gameObject.SetActive( true );
			}, wndTitle, wndMsg,
			() => {
				// 押下状態解除、バックキー有効化
				m_isDoing_Button = false;
				m_isBackKeyEnable = true;
			}
		));
	}

	/// <summary>
	/// Destroys the old focus component before creating a new one, then focuses the selected gacha
	/// bar, so m_SelectGachaBar must be non-null.
	/// </summary>
	private void SetFocus() {
		// フォーカスの削除
		if( m_Forcus != null ) {
			Destroy(m_Forcus);
			m_Forcus = null;
		}

		// ガシャのフォーカスを取る
		m_Forcus = UIFocusableComponent.CreateAndSetFocus( GetForcusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );

		// 選択中のガシャバーを選ぶ
		m_Forcus.SelectObject( m_SelectGachaBar.gameObject, false );
	}

	/// <summary>
	/// フォーカスリスト作成
	/// </summary>
	private List<GameObject> GetForcusObjList() {
		// Focus order: gacha bars, shop, close, lineup bars, arrows, then the two run buttons.
		List<GameObject>	list = new List<GameObject>();

		// ガシャリスト
		for(int barIdx = 0; barIdx < m_GachaBar_List.Count; barIdx++) {
			list.Add(m_GachaBar_List[barIdx].gameObject);
		}

		// ショップボタン
		list.Add(m_Shop_Button_Label.transform.parent.gameObject);

		// 閉じるボタン
		list.Add(m_Close_Button_Label.transform.parent.gameObject);

		// ラインナップリスト
		for(int barIdx = 0; barIdx < m_GachaLineup_List.Count; barIdx++) {
			list.Add(m_GachaLineup_List[barIdx].gameObject);
		}

		// 左右の矢印
		list.Add(m_LeftArrow);
		list.Add(m_RightArrow);

		// 回すボタン
		list.Add(m_Run_Button_Label.transform.parent.gameObject);
		list.Add(m_SetRun_Button_Label.transform.parent.gameObject);

		return list;
	}

	/// <summary>
	/// ペットボックスの容量を獲得する
	/// </summary>
	private IEnumerator GetPetBoxEmpty() {
		CommonUtilBase.CreateConnectDialog();	// 通信開始

		// ペットボックス数取得
		yield return CommonApi.PetGetBoxAmountStart((num, max) => {
			// Free slots are max minus the current count: e.g. max 50 and count 47 gives 3, which
			// GachaTask compares with the pull count.
			m_PetBoxEmptyNum = max - num;
		});

		CommonUtilBase.DeleteConnectDialog();	// 通信終了

		yield break;
	}

	// 配置方法の種類
	private enum LineupBarKind {
		Use = 0,
		Equip,
		Avater,
		Pet,
		/// <summary>
		/// Marks the count of kinds and sizes m_LineupBarInit; it is not a real kind.
		/// </summary>
		MaxKind
	}

	//　送付場所の種類
	public	enum	SendInventry
	{
		/// <summary>
		/// Returned by CheckSendInventry and turned into result text by GetSendInventryMsg.
		/// </summary>
		GMMail = 0,			// メール
		Bag,				// かばん
		Garage,				// 車庫
		BagGarage			// かばんおよび車庫
	}
}
