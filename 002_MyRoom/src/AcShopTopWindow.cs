/*
 * Builds and runs the shop's top screen. Create instantiates the prefab and stores a default
 * category and product. Awake prepares lists, labels and focus, and the Start coroutine builds the
 * content window before Init fills the category bar list from the manager's settings. Bar clicks
 * and the default product move the screen between content selection, gacha and item purchase,
 * swapping child windows and the back-button sprite. The back action either returns to content
 * mode or confirms and closes the shop. Category, banner and icon images pass through a priority
 * queue that Update drains one item at a time: an existing atlas is reused, otherwise the image is
 * read from a disk cache or downloaded, then wrapped in a single-sprite UIAtlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcShopTopWindow : UiPanelControl
{
	#region Define

	/// <summary>
	/// カテゴリ種別
	/// </summary>
	public enum AcShopCategory
	{
		/// <summary>
		/// The numbers are cast from category.id in the shop settings, so they must match those
		/// ids. Init drops any id that is not declared here.
		/// </summary>
		NON					= 0,
		AVA_GACHA_ID		= 1,	//!< 衣装ガチャ
		ITEM_GACHA_ID		= 2,	//!< アイテムガチャ
		SALE_ID				= 3,	//!< セール
		RECOMMEND_ID		= 4,	//!< おすすめ
		FREE_GACHA_ID		= 5,	//!< 無料ガチャ
		BEGINNER_ID			= 6,	//!< 初心者パック
		PET_ID				= 7,	//!< PET
		EQUIP_GACHA_ID		= 8,	//!< コンバットスーツ
		TICKET_GACHA_ID		= 9,	//!< チケットガチャ
		EVENT_ID			= 10,	//!< イベント
		VOICE_GACHA_ID		= 11,	//!< ボイスガチャ
		EMOTION_GACHA_ID	= 12,	//!< エモーションガチャ
		FURNITURE_GACHA_ID	= 13,	//!< 家具ガチャ
	}

	/// <summary>
	/// ウィンドウの状態
	/// </summary>
	private enum WindowMode
	{
		/// <summary>
		/// Content is 0, the default value of m_WindowMode, so the screen starts in content mode
		/// without an explicit assignment.
		/// </summary>
		Content	= 0,	//!< コンテンツ選択
		Gacha	= 1,	//!< ガチャ
		Item	= 2,	//!< アイテム購入
	}

	#endregion

	#region SerializeField

	/// <summary>
	/// コイン購入ボタンのラベル
	/// </summary>
	[SerializeField]
	private UILabel m_CoinBuyButtonLabel;
	
	/// <summary>
	/// ジェムの数
	/// </summary>
	[SerializeField]
	private UILabel m_GemLabel;
	
	/// <summary>
	/// チケットの数
	/// </summary>
	[SerializeField]
	private UILabel m_TicketLabel;
	
	/// <summary>
	/// スクロールテキストのラベル
	/// </summary>
	[SerializeField]
	private UILabel m_ScrollTextLabel;
	
	/// <summary>
	/// スクロールテキスト
	/// </summary>
	[SerializeField]
	private AcShopScrollText m_AcShopScrollText;

	/// <summary>
	/// スクロールバーパネル
	/// </summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>
	/// 戻るボタンのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_BackButtonObj;

	/// <summary>
	/// 戻るボタンのスプライト
	/// </summary>
	[SerializeField]
	private UISprite m_BackButtonSprite;

	/// <summary>
	/// チケットのスプライト
	/// </summary>
	[SerializeField]
	private UISprite m_TicketSprite;

	/// <summary>
	/// チケットの枠のスプライト
	/// </summary>
	[SerializeField]
	private UISprite m_TicketFrameSprite;

	#endregion

	#region Field

	/// <summary>
	/// バーリスト
	/// </summary>
	private List<AcShopCategoryBar> m_CategoryBarList;

	/// <summary>
	/// 選択中のカテゴリバー
	/// </summary>
	private AcShopCategoryBar m_SelectCategoryBar = null;

	/// <summary>
	/// 持っているジェムの数
	/// </summary>
	private int m_NumGem;
    
    /// <summary>
    /// 持っているチケットの数
    /// </summary>
    private int m_NumTicket;

	/// <summary>
	/// パックコンテンツ選択用ウィンドウ
	/// </summary>
	private AcShopContentWindow m_ContentWIndow;

	/// <summary>
	/// ガチャウィンドウ
	/// </summary>
	private AcShopGachaWindow m_GachaWindow;

	/// <summary>
	/// アイテム購入ウィンドウ
	/// </summary>
	private AcShopItemBuyWindow m_ItemBuyWindow;

	/// <summary>
	/// バナーアトラスリスト
	/// </summary>
	private List<UIAtlas> m_BannerAtlasList;

	/// <summary>
	/// アイコンリスト
	/// </summary>
	private List<UIAtlas> m_IconAtlasList;

	/// <summary>
	/// 画像ロードキュー
	/// </summary>
	private List<AcShopImgClass> m_ImgInfoQueueList;

	/// <summary>
	/// リクエスト済みパス
	/// </summary>
	private string m_NowLoadingPath = null;

	/// <summary>
	/// デフォルトカテゴリ
	/// </summary>
	private AcShopCategory m_DefaultCategory = AcShopCategory.NON;

	/// <summary>
	/// デフォルト商品ID
	/// </summary>
	private int? m_DefaultProductID = null;

	/// <summary>
	/// 画像ロード中
	/// </summary>
	private bool m_isLodingShopImg = false;

	/// <summary>
	/// キャッシュのベースパス
	/// </summary>
	private readonly string BANNER_IMG_CACHE_PATH = "/AcShopBanner_{0}/";

	/// <summary>
	/// アイコンキャッシュのパス
	/// </summary>
	private readonly string ICON_IMG_CACHE_PATH = "/AcShopIcon_{0}/";

	/// <summary>
	/// カテゴリキャッシュのパス
	/// </summary>
	private readonly string CATEGORY_IMG_CACHE_PATH = "/AcShopCategory_{0}/";

	/// <summary>
	/// フォーカスコンポーネント
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// ウィンドウの状態
	/// </summary>
	private WindowMode m_WindowMode;

	private readonly byte MAX_PROGRESS_CNT = 5;
	/// <summary>
	/// The back button shows the return sprite while a gacha or item window is open, and
	/// BackContent puts the close sprite back.
	/// </summary>
	private readonly string BACK_BUTTON_RETURN_NAME = "common-button_back_return";
	private readonly string BACK_BUTTON_CLOSE_NAME = "common-button_back_close";

	#endregion

	#region Accessor

	/// <summary>
	/// 戻るボタンのオブジェクト
	/// </summary>
	public GameObject BackButtonObj {
		get { return m_BackButtonObj; }
	}

	public GameObject CoinBuyButtonObj {
		// The coin-buy button is the label's parent object. GetFocusObjList uses the same lookup,
		// so the label must stay a direct child of the button.
		get { return m_CoinBuyButtonLabel.transform.parent.gameObject; }
	}

	#endregion

	#region Create

	/// <summary>
	/// 作成
	/// </summary>
	public static AcShopTopWindow Create(AcShopCategory def_category, int? def_pro_id)
	{
		// Awake runs inside this instantiation, so the defaults are assigned after Awake but
		// before Start, and Init is the first code that reads them.
		AcShopTopWindow acs_window = CommonApiBase.CreateUi("AcShop/AcShopTopWindow", "UIcomon_AcShopTopWindow").GetComponent<AcShopTopWindow>();
		acs_window.m_DefaultCategory = def_category;
		acs_window.m_DefaultProductID = def_pro_id;
		CommonApiBase.AddDeleteUIObject(acs_window.gameObject);

		return acs_window;
	}

	#endregion

	/// <summary>
	/// 起動時の各種初期化を行います。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The bar list must exist before SetFocus, because GetFocusObjList iterates it.
		m_CategoryBarList = new List<AcShopCategoryBar>();

		m_CoinBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMN_VAL_MONEY);

		m_BannerAtlasList = new List<UIAtlas>();
		m_IconAtlasList = new List<UIAtlas>();
		m_ImgInfoQueueList = new List<AcShopImgClass>();

		AcShopManager.Inst.SetClickOnOff(true);

		// スクロールバークリック時
		m_ScrollBarPanel.BarClickFunc = bar =>
		{
			// Bars clicked on the scroll panel take the same path that Init uses to select the
			// default category.
			ClickCategoryBar(bar);
		};

		// No bars exist yet, so the first focus list holds only the back and coin buttons.
		// UpdateFocus rebuilds it later.
		SetFocus();
	}

	private IEnumerator Start()
	{
		// Clicks stay disabled while the content window is built and Init runs.
		AcShopManager.Inst.SetClickOnOff(false);
		m_ContentWIndow = AcShopContentWindow.Create(this);
		m_ContentWIndow.transform.parent = transform;
		m_ContentWIndow.transform.SetLocalPosZ(0f);

		// Init waits for the content window's bars only when a default product was given.
		yield return Init();

		// The coin refresh is not awaited, so it runs alongside the rest of Start.
		StartCoroutine(UpdateCoinInfo());

		// Start returns with clicks still off while the content window is creating bars.
		if (m_ContentWIndow.IsBarCreating)
		{
			yield break;
		}

		// Start also leaves clicks off when the back key is enabled and no click is in progress.
		if (AcShopManager.Inst.IsBackKeyEnable && !AcShopManager.Inst.IsClick)
		{
			yield break;
		}

		AcShopManager.Inst.SetClickOnOff(true);
	}

	/// <summary>
	/// 有効なカテゴリかどうか
	/// </summary>
	private bool IsValidCategory(AcShopCategory cat)
	{
		// type_check starts true, so FREE_GACHA_ID and any value without a case (such as NON)
		// count as valid.
		bool type_check = true;
		GachaInfoDatas gacha_infos = AcShopManager.Inst._GachaInfoDatas;

		int camp_cnt = 0;
		int camp_num = 0;
		int beg_cnt = 0;
		int beg_num = 0;
		int rec_cnt = 0;
		int pro_cnt = 0;

		// Some categories sum two sources. For example, SALE_ID with 0 campaign products and 2
		// campaign gacha details gives 0 + 2 > 0, so the category is valid.
		switch(cat) {
			case AcShopCategory.AVA_GACHA_ID:
				type_check = gacha_infos.AvatarDetails.Count > 0;
				break;
			case AcShopCategory.ITEM_GACHA_ID:
				type_check = gacha_infos.ItemDetails.Count > 0;
				break;
			case AcShopCategory.SALE_ID:
				camp_num = AcShopManager.Inst._CampaignProductData.Length;
				camp_cnt = gacha_infos.GetCampaignDetails().Length;

				type_check = camp_cnt + camp_num > 0;
				break;
			case AcShopCategory.RECOMMEND_ID:
				rec_cnt = AcShopManager.Inst._RecommendProductData.Length;
				pro_cnt = AcShopManager.Inst._ProductData.Length;
				type_check = rec_cnt + pro_cnt > 0;
				break;
			case AcShopCategory.FREE_GACHA_ID:
				type_check = true;
				break;
			case AcShopCategory.BEGINNER_ID:
				beg_cnt = gacha_infos.BeginnerDetails.Count;
				beg_num = AcShopManager.Inst._BeginnerProductData.Length;
				type_check = beg_cnt + beg_num > 0;
				break;
			case AcShopCategory.PET_ID:
				type_check = gacha_infos.PetDetails.Count > 0;
				break;
			case AcShopCategory.EQUIP_GACHA_ID:
				type_check = gacha_infos.EquipDetails.Count > 0;
				break;
			case AcShopCategory.TICKET_GACHA_ID:
				type_check = gacha_infos.GetTicketDetails().Length > 0;
				break;
			case AcShopCategory.EVENT_ID:
				type_check = gacha_infos.EventDetails.Count > 0;
				break;
			case AcShopCategory.VOICE_GACHA_ID:
				type_check = gacha_infos.VoiceDetails.Count > 0;
				break;
			case AcShopCategory.EMOTION_GACHA_ID:
				type_check = gacha_infos.EmotionDetails.Count > 0;
				break;
			case AcShopCategory.FURNITURE_GACHA_ID:
				type_check = gacha_infos.GetFurnitureDetails().Length > 0;
				break;
		}

		return type_check;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Init()
	{
		AcShopSetting setting = AcShopManager.Inst._AcShopSetting;

		m_AcShopScrollText.ScrollStart(setting.notice);

		// カテゴリー一覧
		List<AcShopTopCategory> category_list = new List<AcShopTopCategory>();
		foreach (AcShopTopCategory category in setting.categories)
		{
			// The cast never fails. An id such as 99 becomes an undeclared enum value, which the
			// IsDefined check below skips.
			AcShopCategory cat = (AcShopCategory)category.id;

			// 新しいカテゴリのマスタがDLしていない場合のために
			if (!Enum.IsDefined(typeof(AcShopCategory), cat))
			{
				continue;
			}

			if (!IsValidCategory(cat))
			{
				continue;
			}

			category_list.Add(category);
		}
		// Bars are sorted ascending by disp_order. For orders 3 and 1 the comparer returns 2, so
		// the bar with order 1 comes first. List.Sort is not stable, so categories with equal
		// disp_order may come out in either order.
		category_list.Sort((arg1, arg2) => { return arg1.disp_order - arg2.disp_order; });

		// The ticket sprites are switched to this atlas only when it is loaded; otherwise the
		// prefab's sprites remain.
		if (AtlasResources.inst.item_atlas2 != null)
		{
			m_TicketSprite.atlas = AtlasResources.inst.item_atlas2;
			m_TicketSprite.spriteName = "common_acshop_ticket";
			m_TicketFrameSprite.atlas = AtlasResources.inst.item_atlas2;
			m_TicketFrameSprite.spriteName = "common_acshop_icon_ticket_waku";
		}

		GameObject bar_obj = (GameObject)Resources.Load("AcShop/CategoryBar");
		// カテゴリーバーの作成
		for (int i = 0; i < category_list.Count; i++)
		{
			AcShopCategoryBar bar = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, bar_obj, true).GetComponent<AcShopCategoryBar>();

			AcShopCategory cat = (AcShopCategory)category_list[i].id;
			bar.Category = cat;
			bar.transform.SetLocalPosZ(0f);

			m_ScrollBarPanel.AddBar(bar.gameObject);
			m_CategoryBarList.Add(bar);

			// The bar shows its loading state until the queued image callback gives it an atlas.
			bar.SetLoadingMode();
			AcShopTopCategory cache_cat = AcShopManager.Inst.GetCacheTopCategory(category_list[i].id);
			// icon_rev is -1 when the manager holds no cached category for this id.
			int icon_rev = cache_cat != null ? cache_cat.icon_rev : -1;
			// The index i is passed as the value, and the callback uses it to find its bar in
			// m_CategoryBarList. The atlas name is the icon path plus "_category" plus the type
			// name, so path "abc" gives "abc_categoryCategory".
			AcShopImgClass img_class = new AcShopImgClass(null, category_list[i].icon_path, category_list[i].icon_path + "_category" + AcShopImgClass.ImgType.Category.ToString(), AcShopImgClass.ImgType.Category, i, false, category_list[i].icon_rev, icon_rev, 
				img => {
					if (img != null)
					{
						// The callback runs frames later, so the index lookup depends on
						// m_CategoryBarList keeping its order and length.
						if (m_CategoryBarList[img.value] != null)
						{
							m_CategoryBarList[img.value].SetImg(img.atlas, img.path);
						}
					}
				}
			);
			AddTexImgInfo(img_class);
		}

		// The scroll position is reset once, after every bar has been added.
		m_ScrollBarPanel.ScrollReset();

		// デフォルトカテゴリーのバーを選択
		foreach (AcShopCategoryBar bar in m_CategoryBarList)
		{
			if (m_DefaultCategory == bar.Category)
			{
				// The default is selected through the normal click path. If no bar matches, no bar
				// is selected.
				ClickCategoryBar(bar.gameObject);
				break;
			}
		}

		// デフォルト購入指定がなければ終了
		if (!m_DefaultProductID.HasValue)
		{
			yield break;
		}

		// バーの作成完了まで待機
		while (m_ContentWIndow.IsBarCreating)
		{
			// Selecting the default bar makes the content window build its bars. Waiting here
			// means a gacha or item window opens only after that list is finished.
			yield return null;
		}

		// ガチャ商品IDのもつプロダクト詳細情報があれば、対象詳細を持ってガチャ商品詳細へ
		GachaDetailInfo gachaInfo = AcShopManager.Inst._GachaInfoDatas.GetInfo(m_DefaultProductID.Value);
		if (gachaInfo != null)
		{
			ContentToGacha(gachaInfo);

			yield break;
		}

		// ガチャに存在しない商品情報を取得
		bool want_icon_window = m_DefaultCategory == AcShopCategory.ITEM_GACHA_ID;
		// Only these four categories fall back to the item purchase window. For example, default
		// SALE_ID with a product that is not a gacha leaves only the content list showing.
		want_icon_window |= m_DefaultCategory == AcShopCategory.RECOMMEND_ID;
		want_icon_window |= m_DefaultCategory == AcShopCategory.AVA_GACHA_ID;
		want_icon_window |= m_DefaultCategory == AcShopCategory.EQUIP_GACHA_ID;
		if (want_icon_window)
		{
			ACShopProductData itemInfo = AcShopManager.Inst.GetProductDataByGameID(m_DefaultProductID.Value);
			if (itemInfo != null)
			{
				// The item window receives the full product list, with the found item preselected.
				ContentToItemBuy(AcShopManager.Inst._ProductData, itemInfo);
			}
		}
	}

	/// <summary>
	/// バーをクリックした時の挙動
	/// </summary>
	private void ClickCategoryBar(GameObject obj)
	{
		AcShopCategoryBar bar = null;

		if (obj == null)
		{
			return;
		}

		// Objects without an AcShopCategoryBar are ignored.
		bar = obj.GetComponent<AcShopCategoryBar>();
		if (bar == null)
		{
			return;
		}

		// バーが一致していたら再生成しない
		if (bar.Category == m_ContentWIndow.SelectCategory)
		{
			// The check uses the content window's category, not m_SelectCategoryBar. Clicking the
			// current category therefore does nothing, even while a gacha or item window is open.
			return;
		}

		if (m_SelectCategoryBar != null)
		{
			m_SelectCategoryBar.ChangeSelect(false);
		}

		bar.ChangeSelect(true);
		m_SelectCategoryBar = bar;

		// コンテンツ選択中でなければ戻る
		if (m_WindowMode != WindowMode.Content)
		{
			// Leaving gacha or item mode destroys those windows before the content window reloads.
			BackContent();
		}

		m_ContentWIndow.Init(bar.Category);
	}

	/// <summary>
	/// ショップボタンをクリックした際のイベント
	/// </summary>
	public IEnumerator ClickACBuyButton()
	{
		// Clicks are disabled for as long as the web view is open.
		AcShopManager.Inst.SetClickOnOff(false);

		WebViewShopWindow webwin = null;
		gameObject.SetActive(false);
		webwin = WebViewShopWindow.LoginWebShop("https://shop.example/", -500f);
		// Unity's overloaded bool on UnityEngine.Object turns false once the window is destroyed,
		// so the loop waits for the web view to close.
		while (webwin)
		{
			yield return null;
		}

		gameObject.SetActive(true);
		// The coin labels are refreshed after the web view closes, so they show the balance
		// returned at that point.
		StartCoroutine(UpdateCoinInfo());

		AcShopManager.Inst.SetClickOnOff(true);
	}

	/// <summary>
	/// コインボタンクリックイベント
	/// </summary>
	public IEnumerator ClickCource()
	{
		AcShopManager.Inst.SetClickOnOff(false);

		gameObject.SetActive(false);
		// The course page coroutine runs on GameSystem.inst and its result is ignored. Unlike the
		// two web view methods, this method does not refresh coins afterwards.
		yield return GameSystem.inst.StartCoroutine(ACShopWindowManager.OpenCoursePage(res => { }));

		gameObject.SetActive(true);

		AcShopManager.Inst.SetClickOnOff(true);
	}

	/// <summary>
	///  urlを外部ブラウザで起動する
	/// </summary>
	/// <param name="uri">起動するURLのPath</param>
	/// <returns></returns>
	public IEnumerator ClickDispWebViewButton(string uri)
	{
		AcShopManager.Inst.SetClickOnOff(false);

		// This method creates the web view before hiding the window, while ClickACBuyButton hides
		// first.
		WebViewShopWindow webwin = WebViewShopWindow.LoginWebShop(uri, -500f);
		gameObject.SetActive(false);
		while (webwin)
		{
			yield return null;
		}

		gameObject.SetActive(true);
		StartCoroutine(UpdateCoinInfo());

		AcShopManager.Inst.SetClickOnOff(true);
	}

	/// <summary>
	/// 戻るボタンを押した際の挙動
	/// </summary>
	private IEnumerator ClickBack()
	{
		AcShopManager.Inst.SetClickOnOff(false);

		// コンテンツ選択中でなければコンテンツへ戻る
		if (m_WindowMode != WindowMode.Content)
		{
			// BackContent re-enables clicks, so this path needs no SetClickOnOff(true) of its own.
			BackContent();
			yield break;
		}

		bool is_close = false;
		do
		{
			is_close = false;

			// is_close is set by the dialog's callback, and the loop below reads it after the
			// dialog object is destroyed.
			ACShopMoneyLessWindow mono_win = ACShopMoneyLessWindow.Create(close => { is_close = close; });

			mono_win.SetText(StringTable.GetStringTable(StringTable.TableData.CMN_TXT_NOW_LOADING)
			               , StringTable.GetStringTable(StringTable.TableData.CMN_MSG_PROGRESS)
			               , StringTable.GetStringTable(StringTable.TableData.CMN_VAL_CANCEL)
			               , StringTable.GetStringTable(StringTable.TableData.CMN_VAL_OK));

			mono_win.ModalBack.transform.SetLocalScaleY(760f);

			while (mono_win)
			{
				yield return null;
			}

			// A cancel restores clicks and keeps the shop open.
			if (!is_close)
			{
				AcShopManager.Inst.SetClickOnOff(true);
				yield break;
			}
		}
		while (AcShopManager.Inst.IsTarnedFreeGacha);

		// Closing runs in this order: transactions fired, one frame yielded, receipt consumption
		// awaited, FreeGacha menu icon removed, then the manager closed.
		BillingUtil.FireUpdateTransactions();
		yield return null;

		yield return AcShopManager.Inst.ConsumeReceiptCheckAndStart();

		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.FreeGacha);

		AcShopManager.Inst.Close();
	}

	public override void OnChildClick(GameObject component)
	{
		// A click is ignored while another click is in progress or a connecting dialog exists.
		if (AcShopManager.Inst.IsClick)
		{
			return;
		}

		if (ConnectingDialogBase.Inst != null)
		{
			return;
		}

		// StartCoroutine runs a coroutine up to its first yield before returning, so IsClick is
		// true only during that first step.
		AcShopManager.Inst.IsClick = true;

		string n = component.name;
		if (n == "ButtonShop")
		{
			// This coroutine runs on GameSystem.inst because it deactivates this gameObject. A
			// coroutine started on this component would stop when the object is deactivated.
			GameSystem.inst.StartCoroutine(ClickACBuyButton());
		}
		else if (n == "BackFlame")
		{
			StartCoroutine(ClickBack());
		}

		AcShopManager.Inst.IsClick = false;
	}

	/// <summary>
	/// Unlike OnChildClick, the back key does not check IsClick or the connecting dialog.
	/// </summary>
	public override void OnBackKey()
	{
		if (AcShopManager.Inst.IsBackKeyEnable)
		{
			StartCoroutine(ClickBack());
		}
	}

	/// <summary>
	/// 画面を消去する前に呼ぶ終了処理
	/// </summary>
	public void Close()
	{
		ClearAtlasList(AcShopImgClass.ImgType.Banner);
		// Category atlases share the non-banner list, so this call also clears them.
		ClearAtlasList(AcShopImgClass.ImgType.Icon);

		if (m_ContentWIndow != null)
		{
			DestroyImmediate(m_ContentWIndow.gameObject);
		}

		if (m_GachaWindow != null)
		{
			DestroyImmediate(m_GachaWindow.gameObject);
		}

		// DestroyImmediate on this object also removes its children, including the atlas objects
		// that CreateAtlas parents here.
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// コインの情報を取得、更新
	/// </summary>
	public IEnumerator UpdateCoinInfo()
	{
		// Only the labels are written. The gem and ticket values are not stored in fields.
		yield return AcShopManager.Inst.UpdateCoinInfo((gem, ticket) => {
			m_GemLabel.text = gem.ToString();
			m_TicketLabel.text = ticket.ToString();
		});
	}

	/// <summary>
	/// コンテンツ選択ウィンドウへ
	/// </summary>
	public void BackContent()
	{
		AcShopManager.Inst.SetClickOnOff(false);

		m_WindowMode = WindowMode.Content;

		// The content window was only hidden, so it comes back with its previous state.
		m_ContentWIndow.gameObject.SetActive(true);

		if (m_GachaWindow != null)
		{
			DestroyImmediate(m_GachaWindow.gameObject);
		}

		if (m_ItemBuyWindow != null)
		{
			DestroyImmediate(m_ItemBuyWindow.gameObject);
		}

		m_BackButtonSprite.spriteName = BACK_BUTTON_CLOSE_NAME;

		AcShopManager.Inst.SetClickOnOff(true);

		// The focus list is rebuilt without a reset and includes the content window's items again.
		UpdateFocus(false);
	}

	/// <summary>
	/// コンテンツからガチャへ
	/// </summary>
	public void ContentToGacha(GachaDetailInfo info)
	{
		AcShopManager.Inst.SetClickOnOff(false);

		m_WindowMode = WindowMode.Gacha;

		// The gacha window is parented to this transform, so destroying this object removes it as
		// well.
		m_GachaWindow = AcShopGachaWindow.Create(info);
		m_GachaWindow.transform.parent = transform;
		m_GachaWindow.transform.SetLocalPosZ(0f);

		// The content window is hidden, not destroyed, so BackContent can show it again unchanged.
		m_ContentWIndow.gameObject.SetActive(false);

		m_BackButtonSprite.spriteName = BACK_BUTTON_RETURN_NAME;

		AcShopManager.Inst.SetClickOnOff(true);
	}

	/// <summary>
	/// コンテンツからアイテム購入へ
	/// </summary>
	public void ContentToItemBuy(ACShopProductData[] items, ACShopProductData select_data)
	{
		AcShopManager.Inst.SetClickOnOff(false);

		m_WindowMode = WindowMode.Item;

		m_ItemBuyWindow = AcShopItemBuyWindow.Create(items, select_data);
		m_ItemBuyWindow.transform.parent = transform;
		m_ItemBuyWindow.transform.SetLocalPosZ(0f);

		m_ContentWIndow.gameObject.SetActive(false);

		m_BackButtonSprite.spriteName = BACK_BUTTON_RETURN_NAME;

		AcShopManager.Inst.SetClickOnOff(true);
	}

	private void Update()
	{
		// A loader starts only when items are waiting and no loader is running. The flag is set by
		// LoadAcShopImg itself.
		if (m_ImgInfoQueueList.Count > 0 && !m_isLodingShopImg)
		{
			CommonUtilBase.StartCoroutine(LoadAcShopImg());
		}
	}

	/// <summary>
	/// 画像をロードする
	/// </summary>
	private IEnumerator LoadAcShopImg()
	{
		AcShopImgClass info = null;

		m_isLodingShopImg = true;

		while (m_ImgInfoQueueList.Count > 0)
		{
			// Items are taken from the front. Their order comes from AddTexImgInfo, and the loop
			// picks up items added while earlier ones load.
			info = m_ImgInfoQueueList[0];
			m_ImgInfoQueueList.RemoveAt(0);

			if (info != null)
			{
				yield return GetAcShopImg(info);
			}

			// If the manager is gone, loading stops and the remaining items stay queued. The flag
			// is still cleared.
			if (!AcShopManager.Inst)
			{
				break;
			}
		}

		m_isLodingShopImg = false;
	}

	/// <summary>
	/// 画像情報をキューに追加する
	/// </summary>
	public void AddTexImgInfo(AcShopImgClass info)
	{
		if (info == null)
		{
			return;
		}

		// Items with no path are never queued, and their callbacks never run.
		if (string.IsNullOrEmpty(info.path))
		{
			return;
		}

		// 同じリソースがキューに登録されていたら追加しない
		if (IsQueueRegist(info))
		{
			return;
		}

		// アイコンは最後に追加する
		if (info.img_type == AcShopImgClass.ImgType.Icon)
		{
			m_ImgInfoQueueList.Add(info);
			return;
		}

		// カテゴリ画像はカテゴリ以外の画像より先にロードする
		if (info.img_type == AcShopImgClass.ImgType.Category)
		{
			int category_idx = -1;
			for (var i = 0; i < m_ImgInfoQueueList.Count; i++)
			{
				if (m_ImgInfoQueueList[i] == null)
				{
					continue;
				}

				if (m_ImgInfoQueueList[i].img_type != AcShopImgClass.ImgType.Category)
				{
					category_idx = i;
					break;
				}
			}

			if (category_idx >= 0)
			{
				m_ImgInfoQueueList.Insert(category_idx, info);
			}
			else
			{
				m_ImgInfoQueueList.Add(info);
			}
			return;
		}

		// バナー画像はアイコン画像より先にロードする
		if (info.img_type == AcShopImgClass.ImgType.Banner)
		{
			int banner_idx = -1;
			for (var i = 0; i < m_ImgInfoQueueList.Count; i++)
			{
				if (m_ImgInfoQueueList[i] == null)
				{
					continue;
				}

				if (m_ImgInfoQueueList[i].img_type == AcShopImgClass.ImgType.Icon)
				{
					banner_idx = i;
					break;
				}
			}

			if (banner_idx >= 0)
			{
				m_ImgInfoQueueList.Insert(banner_idx, info);
			}
			else
			{
				m_ImgInfoQueueList.Add(info);
			}
		}
	}

	/// <summary>
	/// 画像情報がキューに入っているかどうか
	/// </summary>
	private bool IsQueueRegist(AcShopImgClass info)
	{
		foreach (AcShopImgClass c_info in m_ImgInfoQueueList)
		{
			if (c_info == null)
			{
				continue;
			}

			// Duplicates are matched on path and atlas name together. The same path under a
			// different atlas name is queued twice.
			if (c_info.path == info.path && c_info.atlas_name == info.atlas_name)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// キューから画像情報を取得する
	/// </summary>
	public AcShopImgClass GetImgByQueue(string path, string at_name)
	{
		// Only waiting items are searched. An item returns null once its loading has started.
		foreach (AcShopImgClass info in m_ImgInfoQueueList)
		{
			if (info == null)
			{
				continue;
			}

			if (info.path == path && info.atlas_name == at_name)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// アトラス取得
	/// </summary>
	private IEnumerator GetAcShopImg(AcShopImgClass info)
	{
		UIAtlas atlas;
		string tmpPath;
		string tmpUri;

		// m_NowLoadingPath holds the path being loaded and is cleared on every exit that runs a
		// callback.
		m_NowLoadingPath = info.path;

		// テクスチャ
		Texture2D texture = null;

		// 作成済みのアトラス
		atlas = GetAtlas(info.atlas_name, info.img_type);

		// A matching atlas that is already built is reused with no disk or network access.
		if (atlas != null)
		{
			info.atlas = atlas;
			info.is_loading = false;
			info.EventRun();

			m_NowLoadingPath = null;

			yield break;
		}

		// キャッシュが有効かどうか
		bool use_cache = info.rev <= info.chache_rev;

		// baseのTemporaryCachePathを取得
		string basepath = Application.temporaryCachePath;

		// The cache is read only when info.rev <= info.chache_rev. For example, rev 3 with cache 3
		// reads the file, while rev 4 with cache 3 downloads. Banners and icons have their own
		// folders and URL segments. Category and any other type fall to the default case.
		switch (info.img_type)
		{

			case AcShopImgClass.ImgType.Banner:
				tmpPath = string.Format(basepath + BANNER_IMG_CACHE_PATH, ACShopWindowManager.LanguageEndCode);
				tmpUri = string.Format("{0}{1}{2}{3}.png", GameConstants.WebResURL, ACShopWindowManager.LanguageEndCode, "/acshop/banner/", info.path);
				break;

			case AcShopImgClass.ImgType.Icon:
				tmpPath = string.Format(basepath + ICON_IMG_CACHE_PATH, ACShopWindowManager.LanguageEndCode);
				tmpUri = string.Format("{0}{1}{2}{3}.png", GameConstants.WebResURL, ACShopWindowManager.LanguageEndCode, "/acshop/icon/", info.path);
				break;

			default:
				tmpPath = string.Format(basepath + CATEGORY_IMG_CACHE_PATH, ACShopWindowManager.LanguageEndCode);
				tmpUri = string.Format("{0}{1}{2}{3}.png", GameConstants.WebResURL, ACShopWindowManager.LanguageEndCode, "/acshop/category/", info.path);
				break;
		}

		// The cached file is named by the path alone, with no extension, while the URL adds
		// ".png".
		string tmpCachePath = tmpPath + info.path;

		// キャッシュから読み込む
		if (use_cache)
		{
			// A missing or undecodable file yields null, which falls through to the download.
			texture = LoadChacheImage(tmpCachePath);
		}

		if (texture == null)
		{
			// wwwのエラー
			string wwwError = null;

			yield return WWWUtil.LoadWWW(delegate (string error, Texture2D tex) {
				wwwError = error;
				texture = tex;
			}, tmpUri, new byte[1], new Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30.0f, 6);

			m_NowLoadingPath = null;

			if (texture != null)
			{
				// A downloaded texture is saved under the same cache path, so later loads with a
				// current revision read it from disk.
				PaidShop.PaidShopUtil.SaveImage(texture, tmpCachePath);
			}
		}

		if (!AcShopManager.Inst)
		{
			// If the manager is gone, no callback runs and the item stays marked as loading.
			yield break;
		}

		if (texture != null)
		{
			atlas = CreateAtlas(texture, info.path, info.atlas_name, info.img_type);
		}

		// When no texture was obtained, atlas is still the null from GetAtlas, so the callback
		// receives a null atlas.
		info.atlas = atlas;
		info.is_loading = false;
		info.EventRun();

		m_NowLoadingPath = null;
	}

	/// <summary>
	/// アトラスを取得する
	/// </summary>
	private UIAtlas GetAtlas(string name, AcShopImgClass.ImgType type)
	{
		List<UIAtlas> atlasList;
		UIAtlas ret_atlas = null;

		if (type == AcShopImgClass.ImgType.Banner)
		{
			atlasList = m_BannerAtlasList;
		}
		else
		{
			atlasList = m_IconAtlasList;
		}

		// Banner searches only the banner list, and every other type searches the icon list. The
		// loop covers the whole list, so the last match wins.
		foreach (var atlas in atlasList)
		{
			if (atlas != null && name == atlas.name)
			{
				ret_atlas = atlas;
			}
		}

		return ret_atlas;
	}

	/// <summary>
	/// アトラスを全て消去し、リストから外す
	/// </summary>
	public void ClearAtlasList(AcShopImgClass.ImgType type)
	{
		List<UIAtlas> atlasList;

		if (type == AcShopImgClass.ImgType.Banner)
		{
			atlasList = m_BannerAtlasList;
		}
		else
		{
			atlasList = m_IconAtlasList;
		}

		foreach (var atlas in atlasList)
		{
			if (atlas == null)
			{
				continue;
			}

			// The texture and material are destroyed at the end of the frame, while the atlas
			// object is destroyed at once.
			if (atlas.texture != null)
			{
				Destroy(atlas.texture);
			}

			if (atlas.spriteMaterial != null)
			{
				Destroy(atlas.spriteMaterial);
			}

			DestroyImmediate(atlas.gameObject);

			atlas.spriteMaterial = null;
			atlas.spriteList.Clear();
			atlas.spriteList = null;
		}
		atlasList.Clear();
	}

	/// <summary>
	/// 画像をPathから作成する
	/// </summary>
	private Texture2D LoadChacheImage(string path)
	{
		byte[] texData;
		Texture2D texture;

		if (!System.IO.File.Exists(path))
		{
			return null;
		}

		texData = System.IO.File.ReadAllBytes(path);
		// LoadImage resizes the texture to the decoded image, so 256 is only the starting size.
		texture = new Texture2D(256, 256, TextureFormat.RGB24, false);

		if (texture.LoadImage(texData))
		{
			return texture;
		}

		// A failed decode destroys the new texture so it does not linger.
		Destroy(texture);
		return null;
	}

	/// <summary>
	/// UIAtlasを作成
	/// </summary>
	private UIAtlas CreateAtlas(Texture2D tex, string tex_name, string atlas_name, AcShopImgClass.ImgType type)
	{
		Material mat = null;
		Shader shader = Shader.Find("Unlit/Transparent Colored");
		// アトラスの作成
		GameObject atlas_obj = new GameObject();
		// The atlas object is parented to this window and is destroyed with it.
		atlas_obj.transform.parent = transform;
		UIAtlas atlas = atlas_obj.AddComponent<UIAtlas>();

		UIAtlas.Sprite sprite = new UIAtlas.Sprite();

		//banner用のUIは縦配置になるのでCoordinatesも設定しておく
		if (type == AcShopImgClass.ImgType.Banner)
		{
			// TexCoords makes the 0 to 1 outer rect set below span the whole texture.
			atlas.coordinates = UIAtlas.Coordinates.TexCoords;
		}

		UIAtlas old_atlas = GetAtlas(atlas.name, type);
		if (old_atlas != null)
		{
			m_BannerAtlasList.Remove(old_atlas);

			if (old_atlas.texture != null)
			{
				Destroy(old_atlas.texture);
			}

			if (old_atlas.spriteMaterial != null)
			{
				Destroy(old_atlas.spriteMaterial);
			}

			Destroy(old_atlas.gameObject);
			old_atlas = null;
		}

		mat = new Material(shader);

		mat.mainTexture = tex;

		atlas.spriteMaterial = mat;

		// This name is the key that GetAtlas matches on later.
		atlas.name = atlas_name;

		if (type == AcShopImgClass.ImgType.Banner)
		{
			m_BannerAtlasList.Add(atlas);
		}
		else
		{
			m_IconAtlasList.Add(atlas);
		}

		sprite.outer.xMax = 1f;
		sprite.outer.yMin = 0f;
		sprite.outer.xMin = 0f;
		sprite.outer.yMax = 1f;

		sprite.name = tex_name;

		atlas.spriteList.Add(sprite);

		sprite = null;

		return atlas;
	}

	/// <summary>
	/// フォーカシング先をセットする
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		// The cancel key moves focus to the back button; it does not trigger the back action.
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(m_BackButtonObj, false);
	}

	/// <summary>
	/// フォーカスオブジェクトを更新する
	/// </summary>
	public void UpdateFocus(bool is_reset)
	{
		// is_reset is passed to the focus component unchanged. BackContent passes false.
		m_FocusCom.SetParts(GetFocusObjList(), is_reset);

		if (m_ContentWIndow != null)
		{
			m_ContentWIndow.SetOnScrollAction(m_FocusCom);
		}
	}

	/// <summary>
	/// フォーカスオブジェクト一覧を取得する
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> result = new List<GameObject>();

		// Focus order: back button, coin button, bars in display order, then the content window's
		// items.
		result.Add(m_BackButtonObj);
		result.Add(m_CoinBuyButtonLabel.transform.parent.gameObject);
		foreach (var item in m_CategoryBarList)
		{
			result.Add(item.gameObject);
		}

		if (m_ContentWIndow != null)
		{
			result.AddRange(m_ContentWIndow.GetFocusObjList());
		}

		return result;
	}
}
