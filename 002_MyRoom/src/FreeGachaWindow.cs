/*
 * Shows one free gacha in a window that has two modes. Start fetches the gacha's detail and the
 * coin and ticket counts, then sets up the buy buttons and enters the top mode. The top mode shows
 * one bar with the gacha's own text. The lineup mode shows one bar per prize, and each bar fetches
 * its own item detail. Every click runs through OnClickTask, guarded by m_IsClick, and purchases
 * end in PurchaseResultExec. A successful result window re-runs InfoUpdate when it closes.
 * m_NowWindowMode, m_BarList, m_SelectElement and m_SelectGachaBar are shared by the mode, bar and
 * selection methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 無料ガシャウィンドウクラス.
/// </summary>
public class FreeGachaWindow : UiPanelControl
{
	// ---------- インスペクタ参照 ----------
	[SerializeField]
	private UILabel TitleLabel = null;
	[SerializeField]
	private UILabel CoinBuyButtonLabel = null;
	[SerializeField]
	private UILabel CoinLabel = null;
	[SerializeField]
	private UILabel CoinTextLabel = null;
	[SerializeField]
	private	UILabel	TicketLabel = null;
	[SerializeField]
	private	UILabel	TicketTextLabel = null;
	[SerializeField]
	private UISlicedSprite	DetailFrameSprite = null;
	/// <summary>
	/// These labels line up index by index with GachaTarnButtonObjs and GachaTarnButtonBacks.
	/// InfoUpdate loops over this array's length and indexes the other two arrays with the same i,
	/// so they need at least as many entries. Index 0 is the free or smallest-stack button, and
	/// index 1 is paired with the ticket button.
	/// </summary>
	[SerializeField]
	private	UILabel[]	GachaTarnButtonLabels = null;
	[SerializeField]
	private	GameObject[]	GachaTarnButtonObjs = null;
	[SerializeField]
	private	UISlicedSprite[]	GachaTarnButtonBacks = null;
	/// <summary>
	/// Hidden in Awake when the ban level is below NON_BUY_BANLV, but GetFocusObjList still adds it
	/// to the focus list.
	/// </summary>
	[SerializeField]
	private	GameObject	CoinBuyButtonObj = null;
	[SerializeField]
	private	UISlicedSprite	CoinBuyButtonBack = null;
	/// <summary>
	/// Awake sizes this collider to the whole UI root and disables it. It is enabled while a
	/// purchase result window is open, which blocks child clicks and makes OnBackKey return early.
	/// </summary>
	[SerializeField]
	private	BoxCollider	NoButtonCollision = null;
	[SerializeField]
	private	UIDraggablePanel	DetailDraggablePanel = null;
	[SerializeField]
	private	UILabel	GachaNameLabel = null;
	[SerializeField]
	private	UISprite	GachaIconTexture = null;
	[SerializeField]
	private	UISprite	GachaFrameTexture = null;
	[SerializeField]
	private	UILabel	GachaDetailLabel = null;
	[SerializeField]
	private	GameObject	DetailScrollBarObj = null;
	/// <summary>
	/// Holds the bars for both modes. The BarClickFunc set in Awake turns bar clicks into
	/// SelectExec calls.
	/// </summary>
	[SerializeField]
	private	ScrollBarPanel_lambda	m_ScrollBarPanel = null;
	/// <summary>
	/// Hidden while in lineup mode and shown again when SetMode returns to the top mode.
	/// </summary>
	[SerializeField]
	private	GameObject	m_LineUpButtonObj = null;
	[SerializeField]
	private	UILabel	m_LineUpButtonLabel = null;
	[SerializeField]
	private	UILabel	m_UseTicketButtonLabel = null;
	/// <summary>
	/// Mirrors the second gacha button: it takes the same set, collider state and colours, so both
	/// are usable together or both greyed.
	/// </summary>
	[SerializeField]
	private GameObject m_UseTicketButtonObj = null;
	[SerializeField]
	private UISprite m_UseTicketButtonBack = null;

	// ---------- ParamField ----------
	/// <summary>バーリスト.</summary>
	private List<GachaItemBar>	m_BarList = null;

	/// <summary>バープレハブ.</summary>
	private GameObject	m_BarPrefab = null;

	/// <summary>ガチャ詳細情報.</summary>
	private GachaDetailInfo	m_GachaDetailInfo = null;

	/// <summary>選択中のアイテム.</summary>
	private ItemElement m_SelectElement = null;

	/// <summary>フリーガチャ情報.</summary>
	private GachaInfo	m_FreeGachaInfo = null;

	/// <summary>今のコイン数.</summary>
	private int m_NowCoinNum = 0;

	/// <summary>今のガチャ利用券数.</summary>
	private int m_NowGachaPointNum = 0;

	/// <summary>スクロールパネルの元座標.</summary>
	private Vector3 m_TempScrollPanelPos;

	/// <summary>スクロールパネルの元クリッピングレンジ.</summary>
	private Vector4 m_TempScrollPanelRange;

	/// <summary>選択しているバー.</summary>
	private GachaItemBar	m_SelectGachaBar;

	/// <summary>ウィンドウモード.</summary>
	private WindowMode m_NowWindowMode = WindowMode.Default;

	/// <summary>クリックしてるか.</summary>
	private bool m_IsClick = false;

	/// <summary>処理結果.</summary>
	private System.Action<GameConstants.WindowResult>	m_Result = null;

	/// <summary>フォーカスコンポーネント.</summary>
	private UIFocusableComponent	m_FocusCom;

	// ---------- コンスト ----------
	/// <summary>ガチャを購入出来るバンレベル.</summary>
	private readonly int	NON_BUY_BANLV	= 2; 

	/// <summary>パネルデフォルト座標.</summary>
	private readonly Vector3	DEFAULT_PANEL_POS	= new Vector3(197, -5, -1);
	
	/// <summary>クリッピングレンジデフォルト値.</summary>
	private readonly Vector4	DEFAULT_DETAIL_PANEL_CLIPRANGE	= new Vector4(0, 35f, 660f, 280f);
	
	/// <summary>クリッピングレンジデフォルト値.</summary>
	private readonly Vector4	DEFAULT_LINEUP_PANEL_CLIPRANGE	= new Vector4(0, 0, 660f, 350f);

	/// <summary>非アクティブボタン色.</summary>
	private readonly Color32	OFF_BUTTON_COLOR	= new Color32(121, 121, 121, 255);

	/// <summary>グラデーションカラー.</summary>
	private readonly Color32	GRADATION_COLOR		= new Color32(255, 255, 0, 255);


	/// <summary>ガチャウィンドウのバー最大数.</summary>
	private readonly int WINDOW_BAR_MAX = 6;

	/// <summary>詳細文の行の横幅.</summary>
	private readonly int DETAIL_LINE_WIDTH = 620;

	/// <summary>スクロールバーのサイズ.</summary>
	private	readonly int SCROLL_BAR_SIZE = 20;

	/// <summary>パックアイテムコード.</summary>
	private readonly string	PACK_ITEM_TYPE_CODE	= "dw5R8lUf";

	#region ウィンドウ動作モード
	/// <summary>
	/// ウィンドウ動作モード.
	/// </summary>
	private enum WindowMode
	{
		/// <summary>
		/// The top mode shows a single bar for the free gacha itself.
		/// </summary>
		GachaTop = 0,
		/// <summary>
		/// The lineup mode shows one bar per entry in gacha_prize.
		/// </summary>
		LineUp,

		/// <summary>
		/// This is only the starting value, so the first SetMode(GachaTop) is not skipped by
		/// SetMode's same-mode check.
		/// </summary>
		Default,
	}
	#endregion

	#region ウィンドウ生成・初期化
	/// <summary>
	/// ウィンドウ生成.
	/// </summary>
	public static FreeGachaWindow Create(System.Action<GameConstants.WindowResult> res, GachaInfo info)
	{
		// プレハブからインスタンスを生成
		FreeGachaWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.FREE_GACHA_WINDOW_PATH).GetComponent<FreeGachaWindow>();

		// コンポーネントの初期化
		component.Init(res, info);

		// Init has already stored the callback and info here, and Unity runs Start later, so
		// InfoUpdate sees m_FreeGachaInfo set.
		return component;
	}

	/// <summary>初期化.</summary>
	private void Init(System.Action<GameConstants.WindowResult> res, GachaInfo info)
	{
		// m_Result is invoked without a null check on close, back key and every failure path, so
		// callers must pass a callback.
		m_Result		= res;
		// A null info makes InfoUpdate report None and destroy the window before any request is
		// made.
		m_FreeGachaInfo	= info;
	}

	/// <summary>
	/// 起動時処理.
	/// </summary>
	protected override void Awake()
	{
		// 基底呼び出し
		base.Awake();

		// ラベル編集
		CoinLabel.text	= string.Empty;
		m_LineUpButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_PRIZE );
		CoinBuyButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_COIN_BUY );
		CoinTextLabel.text		= StringTable.GetStringTable( StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_GACHAKOIN );
		// The coin and ticket count labels start empty and are filled only by the callback in
		// GetCoinTask.
		TicketLabel.text	= string.Empty;
		TicketTextLabel.text	= StringTable.GetStringTable( StringTable.TableData.UDONYORISAN_GACCA_NEW_TOP_USE_TICKET_CNT );

		// バー閉じ込め
		m_BarList = new List<GachaItemBar>() ;

		// バープレハブ更新
		m_BarPrefab	= Resources.Load( GameConstants.LIST_ITEM_BAR_PATH ) as GameObject;
		TitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_TITLE);

		// スクロールパネルのコールバック設定
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => 
		{
			// バーを受け渡し
			GachaItemBar item	= bar.GetComponent<GachaItemBar>();
			// A clicked object without a GachaItemBar is ignored.
			if (item != null)
			{
				// 選択実行
				SelectExec(item);
			}
		};

		// コリジョンサイズ編集
		this.NoButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);
		// The collider starts disabled so it does not block input until a purchase succeeds.
		this.NoButtonCollision.enabled = false;

		// ジェム購入出来ない場合
		if (NON_BUY_BANLV > NetManager.inst.banLv)
		{
			// ボタン非表示
			this.CoinBuyButtonObj.SetActive(false);
		}

		// フォーカス設定
		SetFocus();
	}

	/// <summary>初期処理.</summary>
	private IEnumerator Start()
	{
		// 位置を初期化
		this.transform.localPosition = Vector3.zero;

		// 表示開始
		yield return this.InfoUpdate(WindowMode.GachaTop);
	}
	#endregion

	#region 情報更新
	/// <summary>情報更新.</summary>
	private IEnumerator InfoUpdate(WindowMode mode)
	{
		// 返信判定
		bool resFlag	= false;

		// 通信ウィンドウ呼び出し
		CommonUtilBase.CreateConnectDialog();

		// フリーガチャ情報が無い場合
		if (m_FreeGachaInfo == null)
		{
			// 通信ウィンドウ削除
			CommonUtilBase.DeleteConnectDialog();

			// レスポンスを返す
			m_Result(GameConstants.WindowResult.None);

			// 削除
			UnityEngine.Object.Destroy(gameObject);
			// The window is gone at this point, so no buttons or bars are ever built.
			yield break;
		}

		// ガチャ詳細情報を取得
		yield return GachaWindowManager.GetGachaDetailInfo((GachaDetailInfo info, bool res) =>
		{
			// 詳細情報を保持
			this.m_GachaDetailInfo	= info;

			// 返信判定
			resFlag	= res;
		}, m_FreeGachaInfo.gacha_id, this);

		// 取得出来なかった場合
		if (m_GachaDetailInfo == null || !resFlag)
		{
			// 通信ウィンドウ削除
			CommonUtilBase.DeleteConnectDialog();

			// レスポンスを返す
			m_Result(GameConstants.WindowResult.None);

			// 削除
			UnityEngine.Object.Destroy(gameObject);
			// A false flag counts as failure even when the callback assigned an info object.
			yield break;
		}

		// コイン数を取得
		yield return GetCoinTask();

		// 無料で引ける場合
		if (m_GachaDetailInfo.free_remaining > 0)
		{
			// 無料ボタンを表示
			if (!this.GachaTarnButtonObjs[0].activeInHierarchy)
			{
				// When free draws remain, only button 0 is used: it is labelled free, enabled and
				// white. Button 1 and the ticket button are hidden, and buttons past index 1 are
				// left as they were.
				this.GachaTarnButtonObjs[0].SetActive(true);
			}
			this.GachaTarnButtonLabels[0].text	= StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_FREE_BUTTON);
			this.GachaTarnButtonObjs[0].GetComponent<Collider>().enabled	= true;
			this.GachaTarnButtonBacks[0].color	= Color.white;

			// その他のボタンを非表示
			this.GachaTarnButtonObjs[1].SetActive(false);
			this.m_UseTicketButtonObj.SetActive(false);
		}
		else
		{
			// ボタン数分回す
			for (int i = 0; i < this.GachaTarnButtonLabels.Length; i++)
			{
				// セットが無い場合
				if (m_GachaDetailInfo.gacha_set.Length <= i)
				{
					// ボタン非表示
					this.GachaTarnButtonObjs[i].SetActive(false);
					// Any button index with no matching set hides the ticket button as well as its
					// own button.
					this.m_UseTicketButtonObj.SetActive(false);
					continue;
				}

				// ボタン表示
				if (!this.GachaTarnButtonObjs[i].activeInHierarchy)
				{
					this.GachaTarnButtonObjs[i].SetActive(true);
				}

				// ラベル編集
				GachaSet gachaSet	= m_GachaDetailInfo.gacha_set[i];
				// The label shows the set's stack and price. For i == 1 it is overwritten below
				// with the coin format.
				this.GachaTarnButtonLabels[i].text	= string.Format(StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_GACHA_BUTTON_FORMAT), gachaSet.stack, gachaSet.price);

				// 購入出来る場合
				if (gachaSet.is_purchase_available)
				{
					this.GachaTarnButtonObjs[i].GetComponent<Collider>().enabled	= true;
					this.GachaTarnButtonBacks[i].color	= Color.white;
					if (i == 0)
					{
						// Only the first button's label gets GRADATION_COLOR when available. Other
						// available labels are white.
						this.GachaTarnButtonLabels[i].color	= GRADATION_COLOR;
					}
					else
					{
						this.GachaTarnButtonLabels[i].color	= Color.white;
					}
				}
				else
				{
					// Disabling the collider means no click reaches OnClickTask for a set the
					// server marks unavailable. The background and label are greyed with
					// OFF_BUTTON_COLOR.
					this.GachaTarnButtonObjs[i].GetComponent<Collider>().enabled	= false;
					this.GachaTarnButtonBacks[i].color	= OFF_BUTTON_COLOR;
					this.GachaTarnButtonLabels[i].color	= OFF_BUTTON_COLOR;
				}

				// 2つ目のボタンの場合は利用券ボタンも設定
				if (i == 1)
				{
					// The ticket button is shown here and copies button 1's collider state and
					// colours, which were set just above for the same set.
					this.m_UseTicketButtonObj.SetActive(true);
					this.GachaTarnButtonLabels[i].text	= string.Format(StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_COIN_BUTTON_FORMAT), gachaSet.stack, gachaSet.price);
					this.m_UseTicketButtonLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_TICKET_BUTTON_FORMAT), gachaSet.stack, gachaSet.price);
					this.m_UseTicketButtonObj.GetComponent<Collider>().enabled	= this.GachaTarnButtonObjs[i].GetComponent<Collider>().enabled;
					this.m_UseTicketButtonLabel.color	= this.GachaTarnButtonLabels[i].color;
					this.m_UseTicketButtonBack.color	= this.GachaTarnButtonBacks[i].color;
				}
			}
		}

		// モードセット
		yield return SetMode(mode);

		// 通信ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>ガチャトップ情報更新.</summary>
	private void GachaTopInfoUpdate()
	{
		// 閉じ込め
		string	iconName;

		// バー削除
		DeleteBar();

		// 複製
		GameObject gachaSetBar	= CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);

		// If the bar cannot be created, nothing is selected and only the scroll position is reset.
		if (gachaSetBar != null)
		{
			// ガチャバークラス取得
			GachaItemBar script	= gachaSetBar.GetComponent<GachaItemBar>();

			// 詳細情報設定
			script._GachaInfo	= m_FreeGachaInfo;

			// コンポーネント追加
			UIDragPanelContents	com	= gachaSetBar.AddComponent<UIDragPanelContents>();

			// コンポーネント設定
			com.draggablePanel	= this.m_ScrollBarPanel.draggablePanel;

			// アイコン設定
			iconName	= GameConstants.GACHA_FREE_BAR_ICON;
			// The top mode always uses the free-gacha bar icon, the same one DetailUpdate shows.
			script.IconName	= iconName;

			// Z方向設定
			gachaSetBar.transform.SetLocalPosZ(0);

			// バー追加
			this.m_BarList.Add(script);

			// ScrollBar追加
			m_ScrollBarPanel.AddBar(gachaSetBar);

			// ScrollBarの初期位置をセット
			SetScrollBar(m_BarList.Count);

			// 選択実行
			SelectExec(script);
		}

		// スクロール位置リセット
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>工程表情報更新.</summary>
	private IEnumerator LineUpInfoUpdate()
	{
		// 処理済み数
		int endCount = 0;

		// バー削除
		DeleteBar();

		// スクロール位置リセット
		m_ScrollBarPanel.ScrollReset();

		// プライズ数分回す
		foreach (GachaPrize data in this.m_GachaDetailInfo.gacha_prize)
		{
			// 複製
			GameObject gachaSetBar	= CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);

			// A bar that fails to create is counted as done at once so the wait loop below can
			// still finish.
			if (gachaSetBar == null)
			{
				// 処理済みとする
				endCount++;
				continue;
			}

			// コンポーネント追加
			UIDragPanelContents	com	= gachaSetBar.AddComponent<UIDragPanelContents>();

			// コンポーネント設定
			com.draggablePanel	= this.m_ScrollBarPanel.draggablePanel;

			// Z方向設定
			gachaSetBar.transform.SetLocalPosZ(0);

			// ガチャバークラス取得
			GachaItemBar script	= gachaSetBar.GetComponent<GachaItemBar>();

			// アイテム情報を検索
			ItemElement itemElm = GlobalResources.GLOBAL_RESOURCES.itemData.find(data.game_id);

			// 初期値設定
			if (itemElm != null)
			{
				// Element and Name are set only when the item exists in local data. Otherwise
				// getShopItemDetailInfo fills Element from the detail response's game_id.
				script.Element		= itemElm;
				script.Name			= data.product_name;
			}
			// ProductID is always set. SelectExec uses it to tell apart two bars that show the
			// same item.
			script.ProductID	= data.product_id;

			// バー追加
			this.m_BarList.Add(script);

			// ScrollBar追加
			m_ScrollBarPanel.AddBar(gachaSetBar);

			// プライズ情報設定
			script.PrizeData	= data;
			// A created bar is counted when its detail request finishes. A bar that
			// failed to create is counted only once, at the null check above.

			// フォーカスを当てているか調べる
			if (this.m_SelectElement == null && this.m_BarList[0] == script && script.Element != null)
			{
				// 選択実行
				SelectExec(script);
			}

			// 詳細を得る
			GetShopItemDetailInfo((ShopItemDetail obj) =>
			{
				// 終了時処理
				endCount++;
			}, script, data.product_id);
		}

		// Reposition runs once after every bar is added, before the scroll bar decision.
		m_ScrollBarPanel.BarRoot.Reposition();

		// ScrollBarの初期位置をセット
		SetScrollBar(m_GachaDetailInfo.gacha_prize.Count);

		// 詳細の取得を待つ
		while (endCount < m_GachaDetailInfo.gacha_prize.Count)
		{
			// Checks once per frame. Example: with 5 prizes where one bar fails to create, 1 is
			// counted immediately and the other 4 as each detail request's callback runs, which
			// happens on failure too.
			yield return null;
		}

		// 通信ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();
	}
	#endregion

	#region ウィンドウ操作 関連処理
	/// <summary>バー消去.</summary>
	private void DeleteBar()
	{
		// m_BarList is created in Awake, so it is only null before Awake has run.
		if (m_BarList != null)
		{
			// ウィンドウ表示分のバーを削除
			for (int i = 0; i < m_BarList.Count; i++)
			{
				// DestroyImmediate removes the bars at once, so the old ones are gone before new
				// bars are created under the same BarRoot.
				UnityEngine.Object.DestroyImmediate(m_BarList[i].gameObject);
			}

			// リストクリア
			m_BarList.Clear();
		}
	}

	/// <summary>説明パネル初期化.</summary>
	private void DescPanelInit()
	{
		// 位置設定
		DetailDraggablePanel.transform.localPosition	= DEFAULT_PANEL_POS;

		// クリッピングレンジ設定
		if (DetailDraggablePanel.panel != null)
		{
			// 工程表モードかどうか
			if (m_NowWindowMode == WindowMode.LineUp)
			{
				// クリッピングレンジ設定
				DetailDraggablePanel.panel.clipRange	= DEFAULT_LINEUP_PANEL_CLIPRANGE;
			}
			else
			{
				// クリッピングレンジ設定
				DetailDraggablePanel.panel.clipRange	= DEFAULT_DETAIL_PANEL_CLIPRANGE;
			}
		}
	}

	/// <summary>スクロールバーセット.</summary>
	private void SetScrollBar(int count)
	{
		// バーが表示できる数以上か調べる
		if (count > WINDOW_BAR_MAX)
		{
			// スクロールバーを設置
			m_ScrollBarPanel.ScrollBar.gameObject.SetActive(true);

			// 実行
			for (int i = 0; i < m_BarList.Count; i++)
			{
				// The scroll bar appears only above WINDOW_BAR_MAX (6). For example, 7 prizes show
				// it and switch every bar to ScrollBarMode, while 6 or fewer hide it. The top mode
				// passes a count of 1, so it is always hidden there.
				m_BarList[i].ScrollBarMode();
			}
		}
		else
		{
			// スクロールバーを破棄
			m_ScrollBarPanel.ScrollBar.gameObject.SetActive(false);
		}
	}
	#endregion

	#region 実行処理
	/// <summary>選択実行.</summary>
	private void SelectExec(GachaItemBar bar)
	{
		// 元ガチャ情報取得
		ItemElement	tempElem	= bar.Element;

		// ウィンドウモードがガチャトップの場合
		if (this.m_NowWindowMode == WindowMode.GachaTop)
		{
			// 詳細を更新
			this.DetailUpdate();
		}
		else
		{
			// A prize whose item is not known yet has no detail to show, so it is not selected.
			if (tempElem == null)
			{
				return;
			}

			// 同じアイテム・同じ商品の場合は何もしない
			if (m_SelectElement != null
			&& m_SelectElement.itemNo == tempElem.itemNo
			&& (m_SelectGachaBar == null || bar.ProductID == m_SelectGachaBar.ProductID))
			{
				// A repeat selection is ignored only when the itemNo matches and, if a bar was
				// selected before, the ProductID matches too. Two prizes sharing an item but with
				// different product ids still switch. In the top mode m_SelectElement is never
				// set, so a bar with no element is still highlighted.
				return;
			}

			// アイテム変更
			m_SelectElement	= tempElem;

			// 工程表の詳細を更新
			this.LineUpDetailUpdate(m_SelectElement, bar.PrizeData);
		}

		// 違う場合
		if (m_SelectGachaBar != null)
		{
			// 選択を解除
			m_SelectGachaBar.ChangeColor(false);
		}
		
		// 選択を更新
		m_SelectGachaBar	= bar;

		// 選択を変更
		bar.ChangeColor(true);
	}

	/// <summary>コインを取得.</summary>
	private void getCoinTask()
	{
		// Starts GetCoinTask as a separate coroutine, so the caller does not wait for the counts.
		this.StartCoroutine(this.GetCoinTask());
	}

	/// <summary>コインを取得するタスク.</summary>
	private IEnumerator GetCoinTask()
	{
		// 返答判定
		bool res	= false;

		// 通信ウィンドウ呼び出し
		CommonUtilBase.CreateConnectDialog();

		// コイン情報取得
		yield return GachaWindowManager.GetCoinInfo((int coin, int point, bool res0) =>
		{
			// 最新のコインの数を取得
			this.m_NowCoinNum	= coin;

			// 最新のガチャ利用券の数を取得
			this.m_NowGachaPointNum	= point;

			// ラベルの編集
			this.CoinLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_COIN_COUNT_FORMAT), this.m_NowCoinNum);
			// The counts stored here are what OnClickTask compares against set prices before
			// buying.
			this.TicketLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_TOP_TICKET_COUNT_FORMAT), this.m_NowGachaPointNum);

			// 返信判定
			res	= res0;
		}, this);

		// 通信ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();

		// データが無かった場合
		if (!res)
		{
			// エラーウィンドウを生成
			OkWindowExec.Create((bool res0) =>
			{
				// レスポンスを返す
				m_Result(GameConstants.WindowResult.None);

				// 削除
				UnityEngine.Object.Destroy(gameObject);
			}, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
		}
	}

	/// <summary>詳細更新.</summary>
	private void DetailUpdate()
	{
		// 通信ウィンドウ起動
		CommonUtilBase.CreateConnectDialog();

		// アイコン画像
		string imgName;
		// Top-mode detail always uses the free-gacha bar icon and the default frame, whatever bar
		// was clicked.
		imgName		= GameConstants.GACHA_FREE_BAR_ICON;
		AtlasResources.inst.SetItemSpriteAtlas(this.GachaIconTexture, imgName);

		// 画像
		this.GachaFrameTexture.atlas		= this.GachaIconTexture.atlas;
		// The frame takes whichever atlas SetItemSpriteAtlas chose for the icon, so both sprites
		// resolve from the same atlas.
		this.GachaFrameTexture.spriteName	= GameConstants.GACHA_DETAIL_FRAME_BACKGROUND;

		// 詳細を更新
		this.GachaNameLabel.text			= m_GachaDetailInfo.name;

		// 左右の移動用前処理
		this.DescPanelInit();

		// 改行を考慮しない長さ
		this.GachaDetailLabel.lineWidth = this.DETAIL_LINE_WIDTH;

		// 詳細文を割り当て
		this.GachaDetailLabel.text			= m_GachaDetailInfo.explain1;

		// スケールを取得
		var relativeSz = this.GachaDetailLabel.relativeSize;

		// 文が表示範囲より大きい場合
		if (relativeSz.y * this.GachaDetailLabel.transform.localScale.y > this.DEFAULT_DETAIL_PANEL_CLIPRANGE.w - 10f)
		{
			// スクロールを有効にする
			this.DetailFrameSprite.GetComponent<Collider>().enabled = true;
			// The text height is relativeSize.y * localScale.y compared with the clip range w
			// (280) minus 10, which is 270. Example: 12 × 24 = 288, which is above 270, so
			// scrolling is enabled and the width stays 620. Note that lineWidth is set before the
			// text, so the measurement uses 620.
			this.DetailScrollBarObj.SetActive(true);
		}
		else
		{
			// スクロールを無効にする
			this.DetailFrameSprite.GetComponent<Collider>().enabled = false;
			// Without a scroll bar the text may use its width as well, 620 + 20 = 640.
			this.DetailScrollBarObj.SetActive(false);

			// 行ごとにパネルを合わせ
			this.GachaDetailLabel.lineWidth = this.DETAIL_LINE_WIDTH + this.SCROLL_BAR_SIZE;
		}

		// 通信ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>工程表モード詳細描画処理.</summary>
	private void LineUpDetailUpdate(ItemElement ele, GachaPrize prize)
	{
		// 左右の移動用前処理
		this.DescPanelInit();

		// 商品の詳細文がある場合
		if (prize != null && prize.explain1 != null)
		{
			// 取得情報を編集
			this.GachaNameLabel.text	= prize.product_name;
			// The prize's own name and text are preferred when the prize has explain1.
			this.GachaDetailLabel.text	= prize.explain1;
		}
		// 情報なしで割り当てられていた場合
		else
		{
			// 取得情報を編集
			this.GachaNameLabel.text	= ele.jpName;
			// The fallback reads ele directly. SelectExec only reaches this method with a non-null
			// element.
			this.GachaDetailLabel.text	= ele.jpDescription;
		}

		// アイコン設定
		AtlasResources.inst.SetItemSpriteAtlas(this.GachaIconTexture, ele.iconPath);
		this.GachaFrameTexture.atlas	= this.GachaIconTexture.atlas;

		// アイテム種別で枠を変える
		if (ele.itemKind == 6 || ele.itemKind == 7)
		{
			// For item kinds 6 and 7 the frame sprite is cleared. All other kinds get the default
			// frame.
			this.GachaFrameTexture.spriteName	= "";
		}
		else
		{
			this.GachaFrameTexture.spriteName	= GameConstants.GACHA_DETAIL_FRAME_BACKGROUND;
		}

		// パックであるか
		bool isPack = prize != null && prize.product_type != null && prize.product_type == this.PACK_ITEM_TYPE_CODE;

		// スケールを取得
		var relativeSz = this.GachaDetailLabel.relativeSize;

		// 文が枠より大きい場合
		if (!isPack && relativeSz.y * this.GachaDetailLabel.transform.localScale.y > this.DetailFrameSprite.transform.localScale.y - 10f)
		{
			// 詳細ボタンを開く
			this.DetailFrameSprite.GetComponent<Collider>().enabled = true;
			// Here the limit is the frame sprite's localScale.y minus 10, not the clip range.
			// Packs, identified by product_type equal to PACK_ITEM_TYPE_CODE, never scroll.
			this.DetailScrollBarObj.SetActive(true);

			// 改行を考慮しない長さ
			this.GachaDetailLabel.lineWidth = this.DETAIL_LINE_WIDTH;
		}
		else
		{
			// 詳細ボタンを閉じる
			this.DetailFrameSprite.GetComponent<Collider>().enabled = false;
			// The wider 640 width is used when there is no scroll bar, and always for packs.
			this.DetailScrollBarObj.SetActive(false);

			// 行ごとにパネルを合わせ
			this.GachaDetailLabel.lineWidth = this.DETAIL_LINE_WIDTH + this.SCROLL_BAR_SIZE;
		}
	}
	#endregion

	#region 更新処理と実行処理
	/// <summary>モードセット.</summary>
	private IEnumerator SetMode(WindowMode mode)
	{
		// 同じモードの場合は何もしない
		if (mode == this.m_NowWindowMode)
		{
			// Because of this early return, the InfoUpdate run after a purchase, which passes the
			// current mode, refreshes buttons and counts but leaves the bars as they are.
			yield break;
		}

		// 前のモード
		WindowMode temp	= m_NowWindowMode;

		// モードセット
		this.m_NowWindowMode = mode;

		// 選択をnullにする
		this.m_SelectElement = null;

		// 工程表モード
		if (mode == WindowMode.LineUp)
		{
			// 工程表ボタンを非表示
			this.m_LineUpButtonObj.SetActive(false);

			// 前の状態を取得
			this.m_TempScrollPanelPos = this.m_ScrollBarPanel.draggablePanel.transform.localPosition;
			// The draggable panel's position and clip range are saved here so that returning to
			// the top mode can restore them. Clearing m_SelectElement above lets the first lineup
			// bar be auto-selected.
			this.m_TempScrollPanelRange = this.m_ScrollBarPanel.draggablePanel.panel.clipRange;

			// 情報更新
			yield return LineUpInfoUpdate();
		}
		else
		{
			// 工程表ボタンを再度表示
			this.m_LineUpButtonObj.SetActive(true);

			// ガチャ詳細の更新
			this.GachaTopInfoUpdate();

			// 前が工程表モードだった場合
			if (temp == WindowMode.LineUp)
			{
				// スクロールバーを先頭に移動
				this.m_ScrollBarPanel.ScrollReset();

				// 位置設定
				this.m_ScrollBarPanel.draggablePanel.transform.localPosition = this.m_TempScrollPanelPos;

				// クリッピングレンジ設定
				this.m_ScrollBarPanel.draggablePanel.panel.clipRange = this.m_TempScrollPanelRange;
			}
			else
			{
				// スクロールバーを先頭に移動
				this.m_ScrollBarPanel.ScrollReset();
			}
		}

		// フォーカス更新
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}

	/// <summary>ガチャ詳細情報を取得.</summary>
	private Coroutine GetShopItemDetailInfo(System.Action<ShopItemDetail> obj, GachaItemBar bar, int product_id)
	{
		// The coroutine is not waited for. Completion is reported only through the callback.
		return StartCoroutine(getShopItemDetailInfo(obj, bar, product_id));
	}

	/// <summary>ガチャ詳細情報を取得.</summary>
	private IEnumerator getShopItemDetailInfo(System.Action<ShopItemDetail> obj, GachaItemBar bar, int product_id)
	{
		// リクエストパラメータ
		string param	= WWWUtil.GetWebAPIRequestParamBase() + "&product_id=" + product_id;

		// 返信内容
		string wwwText	= null;
		// The request counts as successful only when text is non-null and error is null.
		string wwwError	= null;

		// データを参照
		ShopItemDetail	info;

		// 新規作成
		info	= new ShopItemDetail();

		// webapiリクエスト送信
		yield return WWWUtil.WebAPIRequestTask((string text, string error, string status) =>
		{
			// 返信を保持
			wwwText		= text;
			wwwError	= error;
		}, GameConstants.WebAPIHttpHost, "api.php/gacha/getItemDetail", param, this);

		// 取得出来た場合
		bool isError	= wwwText == null || wwwError != null;
		// On failure info stays an empty ShopItemDetail, but it is still passed to the callback so
		// LineUpInfoUpdate's counter advances.
		if (!isError)
		{
			// レスポンスクラスに詰め変える
			JSONObject temp = new JSONObject(wwwText);

			// 情報をセット
			info.SetData(temp);

			// アイテム情報が無い場合は補完
			if (bar.Element == null)
			{
				// This fills Element only when the local lookup failed. It can still be null if
				// game_id is also unknown.
				bar.Element	= GlobalResources.GLOBAL_RESOURCES.itemData.find(info.game_id);
			}
		}

		// 結果を返す
		obj(info);

		// 最初の要素か調べる
		if(m_SelectElement == null && bar == m_BarList[0])
		{
			// 選択実行
			SelectExec(bar);
		}
	}

	/// <summary>ガチャ結果実行.</summary>
	private void PurchaseResultExec(GachaPurchaseInfo info)
	{
		// Only PurchaseOk leaves the message empty, and an empty message means no error dialog.
		string message = string.Empty;

		// コイン購入へ誘導するか
		bool isCoinBuy = false;

		// 購入結果を判定
		GachaPurchaseInfo.PurchaseResult res = info.GetPurchaseResult();
		// Many failure results share the not-on-sale text. Only PointShortage points the user to
		// coin purchase.
		switch (res)
		{
			// 購入OK
			case GachaPurchaseInfo.PurchaseResult.PurchaseOk:
				// ボタン非活性
				this.NoButtonCollision.enabled = true;

				// ガチャウィンドウを生成
				GachaResultWindow window = GachaResultWindow.Create((GameConstants.WindowResult obj) =>
				{
					// ボタン活性
					this.NoButtonCollision.enabled = false;

					// ウィンドウ起動
					this.StartCoroutine(this.InfoUpdate(this.m_NowWindowMode));
				}, info, GameConstants.UI_ROOT_PATH);
				// When the result window closes, input is unblocked and InfoUpdate reloads the
				// detail, counts and buttons for the current mode.
				break;

			// SALE中なし
			case GachaPurchaseInfo.PurchaseResult.SaleNot:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;

			// ポイント不足
			case GachaPurchaseInfo.PurchaseResult.PointShortage:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NEED_COIN);
				// Only this case sets isCoinBuy, so confirming its dialog opens the coin-buy page.
				isCoinBuy = true;
				break;

			// ガチャ券なし
			case GachaPurchaseInfo.PurchaseResult.GachaTicketNot:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;

			// ガチャ券不足
			case GachaPurchaseInfo.PurchaseResult.GachaTicketShortage:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;

			// 無料ガチャ実行不可
			case GachaPurchaseInfo.PurchaseResult.FreeGachaNonExecutable:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;

			// 無料ガチャなし
			case GachaPurchaseInfo.PurchaseResult.FreeGachaNot:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_FREE_GACHA);
				break;

			// 商品を取得出来ない
			case GachaPurchaseInfo.PurchaseResult.GetProductImpossible:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;

			// 購入数オーバー
			case GachaPurchaseInfo.PurchaseResult.PurchaseLimitOver:
				// A purchase limit uses the shop's limit notice rather than a gacha message.
				message = StringTable.GetStringTable(StringTable.TableData.SHOP_NOTICE_LIMIT_MSG);
				break;

			// それ以外
			default:
				message = StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE);
				break;
		}

		// メッセージがある場合
		if (message != string.Empty)
		{
			// エラーウィンドウを生成
			OkWindowExec.Create((bool o_res) =>
			{
				// コイン購入へ誘導
				if (isCoinBuy)
				{
					// The coin-buy page is opened with this window's object and the name string
					// "FreeGachaWindow".
					GachaWindowManager.inst.CreateCoinBuyPage(this.gameObject, "FreeGachaWindow");
				}
			}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), message, true, false);
		}
	}
	#endregion

	#region イベント処理
	/// <summary>クリック時のイベント</summary>
	public override void OnChildClick(GameObject component)
	{
		// クリック処理
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>クリック処理.</summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		// 処理中の場合
		if (this.m_IsClick)
		{
			// While a click is being handled, later clicks are dropped. Every branch must clear
			// m_IsClick, either directly or in a dialog or purchase callback.
			yield break;
		}

		// 処理中にする
		this.m_IsClick = true;

		// ボタン名を取得
		string buttonName = component.name;
		if (buttonName == null)
		{
			this.m_IsClick = false;
			yield break;
		}

		// 閉じるボタン
		if (buttonName == "CloseButton")
		{
			// ガチャトップの場合
			if (this.m_NowWindowMode == WindowMode.GachaTop)
			{
				// レスポンスを返す
				m_Result(GameConstants.WindowResult.Cancel);

				// 削除
				UnityEngine.Object.Destroy(gameObject);
			}
			else
			{
				// ガチャトップに戻る
				yield return SetMode(WindowMode.GachaTop);
				// The flag is cleared only after the mode switch, including any lineup detail
				// loading, has finished.
				this.m_IsClick = false;
			}
		}
		// 工程表ボタン
		else if (buttonName == "LineUpButton")
		{
			yield return SetMode(WindowMode.LineUp);
			this.m_IsClick = false;
		}
		// コイン購入ボタン
		else if (buttonName == "CoinBuyButton")
		{
			// 購入出来ない場合
			if (this.NON_BUY_BANLV > NetManager.inst.banLv)
			{
				// The flag is cleared only when the user closes the dialog, so other clicks stay
				// blocked until then.
				OkWindowExec.Create((bool res) =>
				{
					this.m_IsClick = false;
				}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE), true, false);
			}
			else
			{
				// The flag is cleared before the coin-buy page opens.
				this.m_IsClick = false;
				GachaWindowManager.inst.CreateCoinBuyPage(this.gameObject, "FreeGachaWindow");
			}
		}
		// 1つ目のガチャボタン
		else if (buttonName == "GachaButton0")
		{
			GachaSet buySet = null;
			string buyType = string.Empty;

			// 無料で引ける場合
			if (this.m_GachaDetailInfo.free_remaining > 0)
			{
				// With free draws left, set 0 is sent as "free" and the coin count is not checked.
				buySet = this.m_GachaDetailInfo.gacha_set[0];
				buyType = "free";
			}
			else
			{
				// 一番少ないセットを探す
				GachaSet[] sets = this.m_GachaDetailInfo.gacha_set;
				for (int i = 0; i < sets.Length; i++)
				{
					// Picks the set with the smallest stack, and ties keep the earlier one.
					// Example: stacks {10, 1, 5} select index 1.
					if (buySet == null || buySet.stack > sets[i].stack)
					{
						buySet = sets[i];
					}
				}

				// コインが足りない場合
				if (this.m_NowCoinNum < buySet.price)
				{
					// At a low ban level a plain error is shown. Otherwise the need-coin error
					// leads on to the coin-buy page.
					if (this.NON_BUY_BANLV > NetManager.inst.banLv)
					{
						OkWindowExec.Create((bool res) =>
						{
							this.m_IsClick = false;
						}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE), true, false);
					}
					else
					{
						OkWindowExec.Create((bool o_res) =>
						{
							GachaWindowManager.inst.CreateCoinBuyPage(this.gameObject, "FreeGachaWindow");
							this.m_IsClick = false;
						}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NEED_COIN), true, false);
					}
					// Returns without clearing the flag, because the dialog callbacks above clear
					// it.
					yield break;
				}

				buyType = "coin";
			}

			// 購入実行
			CommonUtilBase.CreateConnectDialog();
			// The connect dialog is removed in the callback, and the flag is cleared only after
			// the result has been handled.
			yield return GachaWindowManager.PurchaseExec((GachaPurchaseInfo info) =>
			{
				CommonUtilBase.DeleteConnectDialog();
				this.PurchaseResultExec(info);
				this.m_IsClick = false;
			}, this.m_GachaDetailInfo.gacha_id, buySet, buyType, this);
		}
		// 2つ目のガチャボタン
		else if (buttonName == "GachaButton1")
		{
			// The second button always buys gacha_set[1] with "coin". It is only clickable when
			// InfoUpdate found that set available.
			GachaSet buySet = this.m_GachaDetailInfo.gacha_set[1];

			// コインが足りない場合
			if (this.m_NowCoinNum < buySet.price)
			{
				if (this.NON_BUY_BANLV > NetManager.inst.banLv)
				{
					OkWindowExec.Create((bool res) =>
					{
						this.m_IsClick = false;
					}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NOT_BUY_ON_SALE), true, false);
				}
				else
				{
					OkWindowExec.Create((bool o_res) =>
					{
						GachaWindowManager.inst.CreateCoinBuyPage(this.gameObject, "FreeGachaWindow");
						this.m_IsClick = false;
					}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NEED_COIN), true, false);
				}
				yield break;
			}

			// 購入実行
			CommonUtilBase.CreateConnectDialog();
			yield return GachaWindowManager.PurchaseExec((GachaPurchaseInfo info) =>
			{
				CommonUtilBase.DeleteConnectDialog();
				this.PurchaseResultExec(info);
				this.m_IsClick = false;
			}, this.m_GachaDetailInfo.gacha_id, buySet, "coin", this);
		}
		// 利用券ボタン
		else if (buttonName == "UseTicketButton")
		{
			// Uses the same set as the second button but pays with tickets. Example: price 3 with
			// 3 tickets passes, because the check is >=.
			GachaSet buySet = this.m_GachaDetailInfo.gacha_set[1];

			// 利用券が足りる場合
			if (this.m_NowGachaPointNum >= buySet.price)
			{
				// 購入実行
				CommonUtilBase.CreateConnectDialog();
				yield return GachaWindowManager.PurchaseExec((GachaPurchaseInfo info) =>
				{
					CommonUtilBase.DeleteConnectDialog();
					this.PurchaseResultExec(info);
					this.m_IsClick = false;
				}, this.m_GachaDetailInfo.gacha_id, buySet, "ticket", this);
			}
			else
			{
				OkWindowExec.Create((bool o_res) =>
				{
					this.m_IsClick = false;
				}, StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.UDONYORISAN_GACCA_WND_ERROR_NEED_TICKET), true, false);
			}
		}
		else
		{
			// A click on any other child only clears the flag.
			this.m_IsClick = false;
		}
	}

	/// <summary>システムボタンコールバック.</summary>
	public override void OnBackKey()
	{
		// 他通知中の場合
		if (OverlayUiPanelControl.isExist)
		{
			// The back key is ignored while an overlay panel exists.
			return;
		}

		// 処理中の場合
		if (NoButtonCollision.enabled)
		{
			// The back key is ignored while a purchase result window is open.
			return;
		}

		// 解放
		m_Result(GameConstants.WindowResult.Cancel);

		// 削除
		Destroy(gameObject);
	}
	#endregion

	#region 縦列表示
	/// <summary>フォーカス設定処理.</summary>
	private void SetFocus()
	{
		// This runs in Awake while m_BarList is still empty, so the first focus list holds only
		// buttons. SetMode later replaces the list through SetParts.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),  UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	/// <summary>フォーカスするオブジェクトのリスト取得.</summary>
	/// <returns></returns>
	private List<GameObject>    GetFocusObjList()
	{
		// フォーカスリスト
		List<GameObject> res = new List<GameObject>();

		// バー要素を入れる
		foreach (GachaItemBar obj in this.m_BarList)
		{
			// フォーカスオブジェクトを追加する
			res.Add(obj.gameObject);
		}

		// ジェム購入ボタンを入れる
		res.Add(this.CoinBuyButtonObj);

		// ガチャボタンを入れる
		GameObject[]    gachaTarnButtonObjArr = this.GachaTarnButtonObjs;
		for (int i = 0; i < gachaTarnButtonObjArr.Length; i++)
		{
			GameObject  obj = gachaTarnButtonObjArr[i];
			// Every gacha button is added, including hidden ones.
			res.Add(obj.gameObject);
		}

		// 閉じるボタンを入れる
		res.Add(this.transform.Find("CloseButton").gameObject);

		// The order is bars, coin-buy button, gacha buttons, then the close button, which must be
		// a direct child named "CloseButton" for Find to return it.
		return res;
	}
	#endregion
}
