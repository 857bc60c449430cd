/*
 * Shows the shop's category bars on the left and a banner strip for the selected bar, and routes
 * clicks to gacha windows, item-buy windows, the course page or the coin-buy web shop. Init runs
 * its steps in a fixed order and calls NextProgress after each one: product pages from the web
 * API, the coin balance, the banner-setting XML from the disk cache and the web, the bars, then
 * the first bar's banners. Banners whose cached revision matches are read from disk. The rest go
 * to ACShopWindowManager through AddTexImgInfo and come back through SetTexture, which builds the
 * atlas and saves the PNG. Atlases are named from bar id and slot index, and GetAtlas finds them
 * by that name, which ties CreateAtlas, CreateLoadingSprite and SetTexture together.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UiPanelControl, so clicks, presses and the back key on child objects come in through the
/// OnChildClick, OnChildPress and OnBackKey overrides below.
/// </summary>
public class ACShopMainWindow : UiPanelControl {

	private const int NON_BUY_BANLV = 2 ;

	/// <summary>
	/// Icon sprite names looked up through m_BarIconNameList and passed to
	/// AtlasResources.SetItemSpriteAtlas when a bar is built.
	/// </summary>
	private const string AVA_GACHA_ICON_NAME = "presentbox_icon" ;
	private const string EQ_GACHA_ICON_NAME = "top" ;
	private const string ITEM_GACHA_ICON_NAME = "hp_portion_big" ;
	private const string ITEM_SHOP_ICON_NAME = "sp_portion_big" ;
	private const string COURSE_ICON_NAME = "book_red" ;
	private const string FREE_GACHA_ICON_NAME = "strongbox_normal_icon" ;
	/// <summary>
	/// Sub-path placed after the cache base path and language code; the XML file name, or a
	/// banner's relative path, is appended after it, so the XML and the saved PNGs share one
	/// directory.
	/// </summary>
	private const string IMG_CHACHE_PATH = "/AdsImage/Image" ;
	/// <summary>
	/// Name of the fallback settings file, tried only when the default XML_FILE_NAME3 name returns
	/// HTTP 404; {0} is filled with the language end code.
	/// </summary>
	private const string XML_FILE_NAME = "ACShopAdsImageSetting2{0}.xml" ;
	private const string XML_FILE_NAME3 = "ACShopAdsImageSetting3{0}.xml" ;
	private const int ADS_IMG_MAX = 5 ;

	/// <summary>
	/// Bar ids: they are matched against the id of each XML entry, used as keys of both name
	/// tables, and put into atlas and sprite names; a disp_order of 0 falls back to this id.
	/// </summary>
	private const int AVA_GACHA = 0 ;
	private const int EQUIP_GACHA = 1 ;
	private const int ITEM_GACHA = 2 ;
	private const int ITEM_SHOP = 3 ;
	private const int COURCE_ENTRY = 4 ;
	private const int FREE_GACHA = 5 ;
	private const int CAMPAIGN_ITEM_SHOP = 6 ;
	private const int CAMPAIGN_GACHA = 7 ;
	private const int BEGINNER_ITEM_SHOP = 8 ;

	private const float AUTO_SCROLL_INTERVAL = 5f ;
	private const float SCROLL_ACC = 100f ;
	private const float SCROLL_MAX_SPD = 600f ;
	private const float SCROLL_IMAGE_DELTA = 15f ;
	
	private GameObject m_StaticUIRoot = null ;
	private GameObject m_NowWindow = null ;
	/// <summary>
	/// The selected bar; ClickOK, the banner click handler and SetTexture all branch on its ID.
	/// </summary>
	private ACShopBar m_ClickBar = null ;
	/// <summary>
	/// Bars in creation order, which follows the sorted settings array; GetFocusObjList and
	/// GetItemShopCatName also read it.
	/// </summary>
	private List<ACShopBar> m_BarList = null ;
	/// <summary>
	/// One entry per banner slot of the bar on screen; the list index is the slot index used in
	/// atlas and sprite names, so SetTexture can replace an entry in place.
	/// </summary>
	private List<ACShopImageClass> m_AdsImageList = null ;

	/// <summary>
	/// Gates OnBackKey; it is cleared during Init and while a child flow (course page, coin shop,
	/// close dialog) is open.
	/// </summary>
	private bool m_IsBackKey = false ;

	private ACShopMainWindow.IMAGE_SCROLL_STATE m_ImageScrollState = ACShopMainWindow.IMAGE_SCROLL_STATE.INIT ;
	private float m_ScrollTargetPos = 0 ;
	private float m_ScrollSpd = 0 ;
	private float m_ScrollAdd = 0 ;
	private bool m_IsRightFramePress = false ;
	private float m_AutoScrollCnt = 0 ;

	private Vector4 m_PanelCenterPos = Vector4.zero ;

	/// <summary>
	/// Atlases created at run time for banner textures; this window destroys them in DestroyObject.
	/// </summary>
	private List<UIAtlas> m_AtlasList = null ;

	/// <summary>
	/// Limits OnChildClick to one handled click until Update clears the flag.
	/// </summary>
	private bool m_isClick = false ;

	private CompactDictionary<int, string> m_BarNameList = null ;
	private CompactDictionary<int, string> m_BarIconNameList ;

	private GachaDetailInfo m_FreeGachaDetailInfo = null ;
	private ACShopBar m_FreeGachaBar = null ;

	
	/// <summary>
	/// Banner settings parsed from the disk cache; the web copy below takes precedence wherever
	/// both exist.
	/// </summary>
	private ACShopAdsImages[] m_AdsImagesChache = null ;
	private ACShopAdsImages[] m_AdsImagesWeb = null ;

	private bool? m_StartResultOk = null ;

	private GameObject m_BarPrefab = null ;

	/// <summary>
	/// Set while the close confirmation is open or after the close was confirmed, so the back key
	/// cannot open a second dialog.
	/// </summary>
	private bool m_isCloseDialog = false ;
	
	[SerializeField]
	private UIScrollBar m_ScrollBar = null ;

	[SerializeField]
	private UIPanel m_BarPanel = null ;

	[SerializeField]
	private UIDraggablePanel m_DragPanel = null ;

	[SerializeField]
	private UIGrid m_BarRoot = null ;

	[SerializeField]
	private GameObject m_CoinBuyButton = null ;

	[SerializeField]
	private UILabel m_ACLabel = null ;

	[SerializeField]
	private UISprite m_CoinButtonSprite = null ;

	[SerializeField]
	private UILabel m_LoadFailLabel = null ;

	[SerializeField]
	private UILabel m_BuyCoinLabel = null ;

	[SerializeField]
	private UILabel m_OKLabel = null ;

	[SerializeField]
	private UILabel m_LeftTitleLabel = null ;

	[SerializeField]
	private ACShopImageScroll m_ImageScroll = null ;

	[SerializeField]
	private UILabel m_GemNameLabel = null ;

	[SerializeField]
	private BoxCollider m_BackButtonColl = null ;

	[SerializeField]
	private UILabel m_TicketLabel = null;

	[SerializeField]
	private UILabel m_TicketTextLabel = null;


	private UIFocusableComponent m_FocusCom = null ;

	public UIFocusableComponent FocusCom {
		get {
			return m_FocusCom ;
		}
	}

	public bool? StartResultOk {
		set {
			m_StartResultOk = value ;
			return ;
		}
		get {
			return m_StartResultOk ;
		}
	}

	/// <summary>
	/// Changes only the z of the back button collider's center and keeps x and y; does nothing if
	/// no collider is assigned.
	/// </summary>
	public float BackButtonColl_Z {
		set {
			if( m_BackButtonColl != null ) {
				this.m_BackButtonColl.center = new Vector3( this.m_BackButtonColl.center.x , this.m_BackButtonColl.center.y , value ) ;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Runtime atlas GameObjects are parented under this root in CreateAtlas.
		m_StaticUIRoot = GameObject.Find( GameConstants.STATIC_UI_ROOT_PATH ) ;

		// Enabled here, disabled by Init for the loading period, then enabled again when Init
		// finishes.
		m_IsBackKey = true ;

		this.SetText() ;

		m_ImageScrollState = ACShopMainWindow.IMAGE_SCROLL_STATE.END ;

		m_BarPrefab = (GameObject)UnityEngine.Resources.Load("ACShop/BannerButtonV2") ;
		
		m_CoinBuyButton.gameObject.SetActive( false ) ;

		m_isClick = false ;

		m_LoadFailLabel.enabled = false ;

		m_BarNameList = new CompactDictionary<int, string>() ;

		// The campaign item shop and beginner shop reuse the item-shop icon, and the campaign
		// gacha reuses the avatar gacha icon.
		m_BarIconNameList = new CompactDictionary<int, string>() ;
		m_BarIconNameList.Add( AVA_GACHA , AVA_GACHA_ICON_NAME ) ;
		m_BarIconNameList.Add( EQUIP_GACHA , EQ_GACHA_ICON_NAME ) ;
		m_BarIconNameList.Add( ITEM_GACHA , ITEM_GACHA_ICON_NAME ) ;
		m_BarIconNameList.Add( ITEM_SHOP , ITEM_SHOP_ICON_NAME ) ;
		m_BarIconNameList.Add( COURCE_ENTRY , COURSE_ICON_NAME ) ;
		m_BarIconNameList.Add( FREE_GACHA , FREE_GACHA_ICON_NAME ) ;
		m_BarIconNameList.Add( CAMPAIGN_ITEM_SHOP, ITEM_SHOP_ICON_NAME ) ;
		m_BarIconNameList.Add( CAMPAIGN_GACHA , AVA_GACHA_ICON_NAME ) ;
		m_BarIconNameList.Add( BEGINNER_ITEM_SHOP , ITEM_SHOP_ICON_NAME ) ;

		m_AdsImagesChache = null ;
		m_AdsImagesWeb = null ;

		m_BarNameList.Add( AVA_GACHA , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_TITLE0 ) ) ;
		m_BarNameList.Add( EQUIP_GACHA , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_TITLE1 ) ) ;
		m_BarNameList.Add( ITEM_GACHA , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_TITLE2_1 ) ) ;
		m_BarNameList.Add( ITEM_SHOP , StringTable.GetStringTable( StringTable.TableData.AC_SHOP_ITEM_SELL ) ) ;
		m_BarNameList.Add( COURCE_ENTRY , StringTable.GetStringTable( StringTable.TableData.ACSHOP_COURSE_01) ) ;
		m_BarNameList.Add( FREE_GACHA , StringTable.GetStringTable( StringTable.TableData.ACSHOP_FREE_GACHA) ) ;
		m_BarNameList.Add( CAMPAIGN_ITEM_SHOP , StringTable.GetStringTable( StringTable.TableData.ACSHOP_SP_ITEM) ) ;
		m_BarNameList.Add( CAMPAIGN_GACHA , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_CAMPAIGN_GACHA_TITLE0 ) ) ;
		m_BarNameList.Add( BEGINNER_ITEM_SHOP , StringTable.GetStringTable( StringTable.TableData.BEGINNER_SHOP_CATEGORY ) ) ;

		// Keeps the initial clip range so that CreateBar can put the bar list back at its start
		// after rebuilding it.
		m_PanelCenterPos = m_BarPanel.clipRange ;
		
		m_BarList = new List<ACShopBar>() ;
		
		m_AdsImageList = new List<ACShopImageClass>() ;
		
		m_AtlasList = new List<UIAtlas>() ;

		// arg1 is the banner slot that was clicked; GetSlotImage turns it into the XML entry whose
		// product_id opens the matching product. Gacha cases hide this window and, in the close
		// callback, show it again and refresh the coin labels. The free gacha and campaign gacha
		// cases do not use the slot.
		m_ImageScroll.ClickFunc = ( arg1 ) => {
			switch( m_ClickBar.ID ) {
			case AVA_GACHA: {
				// アバターガチャ
				this.gameObject.SetActive( false ) ;
				GachaWindowManager.CreateAvatarGacha( ( GameConstants.WindowResult res ) => {
					this.gameObject.SetActive( true ) ;
					StartCoroutine( GetAC() ) ;
				} , GetSlotImage( m_ClickBar.ID , arg1 ).product_id ) ;
				break ;
			}
			case EQUIP_GACHA: {
				// 装備ガチャ
				this.gameObject.SetActive( false ) ;
				GachaWindowManager.CreateEquipGacha( ( GameConstants.WindowResult res ) => {
					this.gameObject.SetActive( true ) ;
					StartCoroutine( GetAC() ) ;
				} , GetSlotImage( m_ClickBar.ID , arg1 ).product_id ) ;
				break ;
			}
			case ITEM_GACHA: {
				// アイテムガチャ
				this.gameObject.SetActive( false ) ;
				GachaWindowManager.CreateItemGacha( ( GameConstants.WindowResult res ) => {
					this.gameObject.SetActive( true ) ;
					StartCoroutine( GetAC() ) ;
				} , GetSlotImage( m_ClickBar.ID , arg1 ).product_id ) ;
				break ;
			}
			case ITEM_SHOP: {
				// アイテム販売
				ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, GetSlotImage( m_ClickBar.ID , arg1 ).product_id, ACShopItemBuyWindow.WINDOW_MODE.ALL);
				break;
			}
			case COURCE_ENTRY: {
				// コース入会
				GameSystem.inst.StartCoroutine(this.ClickCource());
				break;
			}
			case FREE_GACHA: {
				// フリーガチャ
				this.gameObject.SetActive( false ) ;
				GachaWindowManager.CreateFreeGacha( ( GameConstants.WindowResult res ) => {
					this.gameObject.SetActive( true ) ;
					StartCoroutine( GetAC() ) ;
				} );
				break;
			}
			case CAMPAIGN_ITEM_SHOP: {
				// キャンペーン手貸し
				ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, GetSlotImage( m_ClickBar.ID , arg1 ).product_id, ACShopItemBuyWindow.WINDOW_MODE.CAMPAIGN);
				break;
			}
			case CAMPAIGN_GACHA: {
				//　キャンペーンガチャ
				this.gameObject.SetActive( false ) ;
				GachaWindow.Create( ( GameConstants.WindowResult res ) => {
					this.gameObject.SetActive( true ) ;
					this.StartCoroutine( this.GetAC() ) ;
				} , GachaWindowManager.inst.CampaignGachaInfos , null , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_CAMPAIGN_GACHA_TITLE0 ) ) ;
				break;
			}
			case BEGINNER_ITEM_SHOP: {
				// 超初心者　アイテム販売
				ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, GetSlotImage( m_ClickBar.ID , arg1 ).product_id, ACShopItemBuyWindow.WINDOW_MODE.BEGINNER);
				break;
			}
			default: {
				break;
			}
			}
		} ;
		
		// The focus component is built while m_BarList is still empty; Init passes the full list
		// to SetParts once the bars exist.
		this.SetFocus() ;
		m_FocusCom.gameObject.SetActive( false ) ;
	}

	private void SetText()
	{
		this.m_BuyCoinLabel.text = StringTable.GetStringTable( StringTable.TableData.AC_SHOP_COIN_BUY_BUTTON ) ;

		this.m_OKLabel.text = StringTable.GetStringTable( StringTable.TableData.AC_SHOP_OK_BUTTON) ;

		this.m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.AC_SHOP_BAR_LIST) ;

		this.m_LoadFailLabel.text = StringTable.GetStringTable( StringTable.TableData.AC_SHOP_LOAD_FAIL ) ;

		this.m_GemNameLabel.text = StringTable.GetStringTable( StringTable.TableData.COIN_NAME ) ;

		this.m_TicketTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GACHA_WINDOW_TICKET_TEXT0);
	
	}

	private void Update()
	{
		// Clears the one-click guard every frame.
		m_isClick = false ;
	}

	public IEnumerator Init()
	{
		// Back key stays off until every load step has finished.
		m_IsBackKey = false ;

		// Order matters: CreateBar reads the product lists filled here and the settings arrays
		// filled by CreateImage3, and SetScrollImage needs the m_ClickBar that CreateBar selects.
		yield return this.GetItemList() ;
		ACShopWindowManager.Inst.NextProgress() ;

		yield return this.GetAC() ;
		ACShopWindowManager.Inst.NextProgress() ;

		yield return this.CreateImage3() ;
		ACShopWindowManager.Inst.NextProgress() ;

		yield return this.CreateBar() ;
		ACShopWindowManager.Inst.NextProgress() ;

		// With no bars the load-fail label is shown; otherwise CreateBar has already selected the
		// first bar and its banners are loaded.
		if( m_BarList.Count == 0 ) {
			this.m_LoadFailLabel.enabled = true ;
		}
		else if( m_ClickBar != null ) {
			yield return this.SetScrollImage( m_ClickBar.ID ) ;
		}
		ACShopWindowManager.Inst.NextProgress() ;

		m_IsBackKey = true ;

		// Rebuilds the focus targets now that the bars exist.
		if(m_FocusCom != null) {
			this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
		}
	}

	/// <summary>
	/// ショップが閉じていないかチェック
	/// </summary>
	/// <returns>The is AC shop maintenance.</returns>
	/// <param name="result">Result.</param>
	public IEnumerator GetIsACShopMaintenance( System.Action< bool, string > result )
	{
		string _wwwText = null ;
		string _wwwError = null ;

		string param = WWWUtil.GetWebAPIRequestParamBase () ;

		yield return WWWUtil.WebAPIRequestTask ( ( text , error , status ) => {
			_wwwText = text ;
			_wwwError = error ;
		} , GameConstants.WebAPIHttpHost , 
			GameConstants.WebAPIShopMaintenance , 
			param , 
			this);
		
		// The callback gets (false, error) on a network failure, (false, exception text) when
		// "isOpen" is missing or not a boolean, and (isOpen, null) otherwise; a false first value
		// is therefore told apart only by the second.
		if ( _wwwText == null || _wwwError != null ){
			result( false , _wwwError ) ;
			yield break ;
		}

		JSONObject json = new JSONObject(_wwwText);
		Dictionary<string,string> dic = json.ToDictionary();
		
		bool ret = false;

		
		try {
			ret = bool.Parse(dic["isOpen"]);
		} catch(Exception ex) {
			result( false , ex.ToString() ) ;
			yield break ;
		}
		
		result( ret , null ) ;

		yield break ;
	}

	/// <summary>
	/// 購入可能なコイン数
	/// </summary>
	/// <returns>The A.</returns>
    public IEnumerator GetAC()
    {
		MyPageCoinInfo coinInfo = new MyPageCoinInfo() ;
		yield return MyPageCoinInfo.Request( coinInfo , this ) ;
		// On failure a modal error dialog is shown and waited on until it is deactivated, then it
		// is destroyed and the whole shop is closed; the labels keep their old text.
		if( coinInfo.IsRequestError == true ) {
			CommonUtilBase.DeleteConnectDialog() ;
			OKWindow ok = OKWindow.Create() ;
			ok.SetModal() ;
			ok.SetText( StringTable.GetStringTable(StringTable.TableData.COM_TITLE_ERROR),
			StringTable.GetStringTable(StringTable.TableData.COM_PLEASETRYAGAIN));
			ok.SetButtonText( StringTable.GetStringTable( StringTable.TableData.ACSHOP_EXIT ) ) ;
			while( ok.gameObject.activeSelf == true ) {
				yield return null ;
			}
			GameObject.Destroy( ok.gameObject ) ;
			ACShopWindowManager.Inst.Close() ;
			yield break ;
		}
		// The coin count and the gacha point count are each formatted into their localized label
		// templates.
		m_ACLabel.text = String.Format( StringTable.GetStringTable( StringTable.TableData.AC_SHOP_HAVE_COIN ) , coinInfo.Coin.ToString() ) ;
		m_TicketLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GACHA_WINDOW_TICKET_TEXT1), coinInfo.GachaPoint.ToString()) ;
	}


	/// <summary>
	/// 商品情報リストを取得
	/// </summary>
	/// <returns>The item list.</returns>
	private IEnumerator GetItemList()
	{
		// Stays 0 if GetProductNum fails, because the callback is then never invoked, so no page
		// is requested.
		int pagenum = 0 ;
		yield return GetProductNum( totalnum => {
			pagenum = totalnum ;
		} ) ;

		// Both lists are emptied so that reopening the shop does not append duplicates of earlier
		// products.
		ACShopWindowManager.Inst.ProductList.Clear() ;
		ACShopWindowManager.Inst.CampaignProductList.Clear() ;
		
		if( ACShopWindowManager.Inst.ProductList.Count != 0 ) {
			yield break ;
		}
		
		// Pages are numbered from 1 up to and including the count; if a page fails, the loop stops
		// and products from earlier pages stay in the lists.
		for( int i = 1 ; i <= pagenum ; i++ ) {
			JSONObject obj = null ;
			yield return GetProduct( i , o => {
				obj = o ;
			} ) ;
			if( obj == null ) {
				yield break ;
			}
			DecodeProductInfoJSON( obj ) ;
		}
	}

	/// <summary>
	/// 商品情報のページ数を取得
	/// </summary>
	private IEnumerator GetProductNum( System.Action<int> dst )
	{
		string _wwwText = null ;
		string _wwwError = null ;

		string param = WWWUtil.GetWebAPIRequestParamBase() ;

		// An error shows a modal error dialog, waits for it to close, then closes the shop; unlike
		// the other requests here it keeps the default button text.
		yield return WWWUtil.WebAPIRequestTask( ( text , error , status ) => {
			_wwwText = text ;
			_wwwError = error ;
		} , GameConstants.WebAPIHttpHost ,
			GameConstants.WebAPIProductNum ,
			param ,
			this ) ;

		if( _wwwText == null || _wwwError != null ) {
			CommonUtilBase.DeleteConnectDialog() ;
			OKWindow ok = OKWindow.Create() ;
			ok.SetModal() ;
			ok.SetText( StringTable.GetStringTable(StringTable.TableData.COM_TITLE_ERROR),
			StringTable.GetStringTable(StringTable.TableData.COM_PLEASETRYAGAIN));
			while( ok.gameObject.activeSelf == true ) {
				yield return null ;
			}
			GameObject.Destroy( ok.gameObject ) ;
			ACShopWindowManager.Inst.Close() ;
			yield break ;
		}

		JSONObject json = new JSONObject( _wwwText ) ;
		Dictionary<string,string> dic = json.ToDictionary() ;
		// The page count is read from the KEY_PRODUCT_NUM field of the JSON reply.
		int num = int.Parse( dic[GameConstants.KEY_PRODUCT_NUM] ) ;
		dst( num ) ;
	}

	/// <summary>
	/// 指定ページの商品情報を取得
	/// </summary>
	private IEnumerator GetProduct( int page , System.Action<JSONObject> dst )
	{
		string _wwwText = null ;
		string _wwwError = null ;

		string param = WWWUtil.GetWebAPIRequestParamBase() ;
		// The page number is appended straight after the KEY_PRODUCT_PAGE text on the base
		// parameter string, for example page 3 gives base + key + "3".
		param = param + GameConstants.KEY_PRODUCT_PAGE + page.ToString() ;

		yield return WWWUtil.WebAPIRequestTask( ( text , error , status ) => {
			_wwwText = text ;
			_wwwError = error ;
		} , GameConstants.WebAPIHttpHost ,
			GameConstants.WebAPIProductList ,
			param ,
			this ) ;

		if( _wwwText == null || _wwwError != null ) {
			CommonUtilBase.DeleteConnectDialog() ;
			OKWindow ok = OKWindow.Create() ;
			ok.SetModal() ;
			ok.SetText( StringTable.GetStringTable(StringTable.TableData.COM_TITLE_ERROR),
			StringTable.GetStringTable(StringTable.TableData.COM_PLEASETRYAGAIN));
			ok.SetButtonText( StringTable.GetStringTable( StringTable.TableData.ACSHOP_EXIT ) ) ;
			while( ok.gameObject.activeSelf == true ) {
				yield return null ;
			}
			GameObject.Destroy( ok.gameObject ) ;
			ACShopWindowManager.Inst.Close() ;
			yield break ;
		}

		JSONObject obj = new JSONObject( _wwwText ) ;
		dst( obj ) ;
	}

	private void DecodeProductInfoJSON( JSONObject json ) {
		List<ACShopProductData> obj = ACShopWindowManager.Inst.ProductList ;

		// Each element of the reply's list is one product; elements that do not convert to a
		// dictionary are skipped.
		foreach( JSONObject list in json.list ) {
			JSONObject value = list ;
			Dictionary<string,string> dic = value.ToDictionary() ;
			if( dic == null ) {
				continue ;
			}

			ACShopProductData prod = new ACShopProductData() ;

			prod.product_id = int.Parse( dic["product_id"] ) ;
			prod.game_id = int.Parse( dic["game_id"] ) ;

			string sale_limit_date = null ;
			// A missing or null sale_limit_date stays null; a value that is not an integer becomes
			// 0, so "abc" is stored as 0 and "120" as 120.
			if( dic.TryGetValue( "sale_limit_date" , out sale_limit_date ) == false ) {
				prod.sale_limit_date = null ;
			}
			else if( sale_limit_date == null ) {
				prod.sale_limit_date = null ;
			}
			else {
				int tmp = 0 ;
				if( int.TryParse( sale_limit_date , out tmp ) == false ) {
					tmp = 0 ;
				}
				prod.sale_limit_date = tmp ;
			}

			// '+' is turned into a space before unescaping, as in form encoding, so "New+Item%21"
			// becomes "New Item!" before EnterReplace runs.
			prod.name = GachaWindowManager.EnterReplace( Uri.UnescapeDataString( dic["name"].Replace( "+" , " " ) ) ) ;
			prod.category = Uri.UnescapeDataString( dic["category"].Replace( "+" , " " ) ) ;
			prod.explain1 = GachaWindowManager.EnterReplace( Uri.UnescapeDataString( dic["explain1"].Replace( "+" , " " ) ) ) ;
			prod.price = int.Parse( dic["price"] ) ;
			prod.campaign_flg = bool.Parse( dic["campaign_flg"] ) ;
			prod.product_type = Uri.UnescapeDataString( dic["product_type"].Replace( "+" , " " ) ) ;

			// Campaign products go to CampaignProductList and the rest to ProductList, and every
			// decoded product is also added to BeginnerProductList.
			if( prod.campaign_flg == true ) {
				ACShopWindowManager.Inst.CampaignProductList.Add( prod ) ;
			}
			else {
				obj.Add( prod ) ;
			}
			
			ACShopWindowManager.Inst.BeginnerProductList.Add( prod );
		}
	}

	private void DestroyObject( bool isDestroyAdsImage )
	{
		// The parent is cleared because Destroy only takes effect at the end of the frame;
		// detaching removes the bar from m_BarRoot's children at once, so a grid reposition in the
		// same frame no longer counts it.
		foreach( ACShopBar bar in m_BarList ) {
			if( bar != null ) {
				GameObject.Destroy( bar.gameObject ) ;
				bar.transform.parent = null ;
			}
		}
		m_BarList.Clear() ;

		// With false only the bars are removed and the banner atlases are kept for reuse; with
		// true the atlases are destroyed immediately and the slot list is emptied.
		if( isDestroyAdsImage == true ) {
			m_AdsImageList.Clear() ;
			if( m_AtlasList != null ) {
				if( m_AtlasList.Count > 0 ) {
					foreach( UIAtlas obj in m_AtlasList ) {
						if( obj != null ) {
							GameObject.DestroyImmediate( obj.gameObject ) ;
						}
					}
					m_AtlasList.Clear() ;
				}
			}
		}

	}

	public override void OnChildClick (GameObject component)
	{
		// The guard is checked before anything else and set only after the connecting-dialog
		// check, so a click rejected while a connection dialog is open does not use up this
		// frame's click.
		if( m_isClick == true ) {
			return ;
		}

		if( ConnectingDialogBase.Inst != null ) {
			return ;
		}

		m_isClick = true ;

		string name = component.name ;
		if( name == null ) {
			return ;
		}

		if( name == "NextButton" ) {
			return ;
		}

		if( name == "CoinBuyButton" ) {
			GameSystem.inst.StartCoroutine( this.ClickACBuyButton() ) ;
			return ;
		}
		
		if( name == "okButton" ) {
			ClickOK() ;
			return ;
		}

		if( name == "BackButton" ) {
			this.StartCoroutine( this.ClickBack() ) ;	
			return ;
		}
		
		// Every bar instance from the bar prefab is expected to carry this name; the component is
		// resolved to its ACShopBar in ClickBar.
		if( name == "BannerButton_" ) {
			ClickBar( component ) ;
			return ;
		}
	}
	

	public override void OnChildPress (GameObject component, bool isPressed)
	{
		string name = component.name ;

		if( name == "ImageHolder" ) {
			// Records whether the banner holder is currently held down.
			m_IsRightFramePress = isPressed ;
		}

	}
	
	public override void OnBackKey()
	{
		if( m_IsBackKey == false ) {
			return ;
		}
		
		this.StartCoroutine( this.ClickBack() ) ;
	}
	
	private IEnumerator CreateBar()
	{
		// Uses the web settings first, then the cached ones, then an empty array, so with neither
		// available no bar is built.
		ACShopAdsImages[] adsImages = m_AdsImagesWeb ;
		if( adsImages == null ) {
			if( m_AdsImagesChache == null ) {
				adsImages = new ACShopAdsImages[0] ;
			}
			else {
				adsImages = m_AdsImagesChache ;
			}
		}

		// Bars are created in settings order, which CreateImage3 sorted by disp_order; an id with
		// no case below keeps isCreate false and gets no bar.
		for( int i = 0 ; i < adsImages.Length ; i++ ) {
			int id = adsImages[i].id ;
			bool isCreate = false ;

			switch( id ) {
			case AVA_GACHA:
				// アバターガチャ
				isCreate = GachaWindowManager.inst != null && GachaWindowManager.inst._GachaDatas.avatarGachaInfos.Length > 0 ;
				break ;
			case EQUIP_GACHA:
				// 装備ガチャ
				isCreate = GachaWindowManager.inst != null && GachaWindowManager.inst._GachaDatas.equipGachaInfos.Length > 0 ;
				break ;
			case ITEM_GACHA:
				// アイテムガチャ
				isCreate = GachaWindowManager.inst != null && GachaWindowManager.inst._GachaDatas.itemGachaInfos.Length > 0 ;
				break ;
			case ITEM_SHOP:
				// アイテムショップ
				isCreate = ACShopWindowManager.Inst.ProductList.Count != 0 && TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == false ;
				break ;
			case COURCE_ENTRY:
				// コース入会
				isCreate = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreMonthlyCourse == false ;
				break ;
			case FREE_GACHA:
				// フリーガチャ
				isCreate = GachaWindowManager.inst != null && GachaWindowManager.inst._GachaDatas.freeGachaInfos != null ;
				break ;
			case CAMPAIGN_ITEM_SHOP:
				// キャンペーンアイテム販売
				isCreate = ACShopWindowManager.Inst.CampaignProductList.Count > 0 && this.GetWebAdsImage( CAMPAIGN_ITEM_SHOP ) != null ;
				break ;
			case CAMPAIGN_GACHA:
				//　キャンペーンガチャ
				isCreate = GachaWindowManager.inst != null && GachaWindowManager.inst.CampaignGachaInfos.Length > 0 ;
				break ;
			case BEGINNER_ITEM_SHOP:
				//　超初心者セール
				isCreate = ACShopWindowManager.Inst.BeginnerProductList.Count > 0 && this.GetWebAdsImage( BEGINNER_ITEM_SHOP ) != null ;
				break ;
			default:
				break ;
			}

			if( isCreate == false ) {
				continue ;
			}

			// UiComponentControl sends the bar's clicks to this panel, where OnChildClick passes
			// them to ClickBar by GameObject name.
			ACShopBar bar = CommonApiBase.CreateUi( m_BarRoot.gameObject , m_BarPrefab , true ).GetComponent<ACShopBar>() ;
			bar.gameObject.AddComponent<UiComponentControl>().panelControll = this ;

			Vector3 pos = bar.transform.localPosition ;
			pos.z = -1f ;
			bar.transform.localPosition = pos ;

			bar.NameLabel.text = m_BarNameList[id] ;
			AtlasResources.inst.SetItemSpriteAtlas( bar.Icon , m_BarIconNameList[id] ) ;
			// Cat holds the localized display name, which ChangeItemBuyWinwdow receives and
			// GetItemShopCatName returns.
			bar.Cat = m_BarNameList[id] ;
			bar.ID = id ;
			m_BarList.Add( bar ) ;
		}

		// Resets the scroll bar, lays out the grid, restores the clip range saved in Awake, zeroes
		// the panel's y offset and turns off the drag spring, so the rebuilt list starts at its
		// top.
		m_ScrollBar.scrollValue = 0f ;
		m_BarRoot.Reposition() ;

		m_BarPanel.clipRange = m_PanelCenterPos ;
		Vector3 panelPos = m_BarPanel.transform.localPosition ;
		panelPos.y = 0f ;
		m_BarPanel.transform.localPosition = panelPos ;
		m_DragPanel.DisableSpring() ;

		// The first bar is selected by default, which is what Init relies on when it loads
		// banners.
		if( m_BarList.Count > 0 ) {
			this.m_ClickBar = m_BarList[0];
			this.m_ClickBar.Select();
		}
	   
		yield break ;
		
	}
	
	private IEnumerator CreateImage3()
	{
		string _xml_text = null;
		string _wwwError= null ;
		string language_end_code = ACShopWindowManager.LanguageEndCode ;
		// A non-empty platform setting name is used with the language code and the extension
		// appended; otherwise the default XML_FILE_NAME3 name is formatted with the language code.
		string _xml_file_name = TorrelixSetting.Instance.GetDataOnPlatform ().ACShopImgSettingFileName != string.Empty
			? TorrelixSetting.Instance.GetDataOnPlatform ().ACShopImgSettingFileName + language_end_code + GameConstants.ACSHOP_IMG_SET_FILE_NAME3_EXT
				: string.Format ( XML_FILE_NAME3,language_end_code );
		string xml_path = string.Concat (new string[] {
			Application.temporaryCachePath,
			GameConstants.ACSHOP_IMG_CACHE_BASE_PATH,
			language_end_code,
			IMG_CHACHE_PATH,
			_xml_file_name
		});

		// The cache is read before the request, so it holds whatever the last successful web load
		// saved.
		m_AdsImagesChache = this.LoadChacheXML2( xml_path ) ;

		string weburl = string.Format( "{0}/{1}" + _xml_file_name , GameConstants.WebResURL , language_end_code ) ;
		_xml_text = string.Empty ;

		yield return WWWUtil.LoadWWW ( ( error , text ) => {
			_wwwError = error ;
			_xml_text = text;
		} , weburl , new byte[1] , new Dictionary<string, string>{{"Cache-Control","no-cache"}} , 30f , 6 ) ;

		if( _wwwError == null ) {
			m_AdsImagesWeb = this.DeserializeAdsPathClass2( _xml_text );
		}
		else if( CommonUtilBase.WwwHasHttpError404( _wwwError ) && _xml_file_name == string.Format( XML_FILE_NAME3 , language_end_code ) ) {
			// 旧ファイル名で再取得
			weburl = string.Format( "{0}/{1}" + string.Format( XML_FILE_NAME , language_end_code ) , GameConstants.WebResURL , language_end_code ) ;

			// The fallback runs only on a 404 for the default file name; if it also fails,
			// DeserializeAdsPathClass2 gets null or empty text and returns null.
			yield return WWWUtil.LoadWWW ( ( error , text ) => {
				_wwwError = error ;
				_xml_text = text;
			} , weburl , new byte[1] , new Dictionary<string, string>{{"Pragma","no-cache"}} , 30f , 6 ) ;

			m_AdsImagesWeb = this.DeserializeAdsPathClass2( _xml_text );
		}
		
		// Sorts in ascending disp_order.
		System.Comparison<ACShopAdsImages> comparison = ((arg1, arg2) => arg1.disp_order - arg2.disp_order);

		// サーバーから取得できたら
		if( m_AdsImagesWeb != null ) {
			// A successful web copy overwrites the cached XML, so a later session can compare
			// revisions against it.
			this.SaveXmlSetting( xml_path , _xml_text, language_end_code ) ;

			List<ACShopAdsImages> list = new List<ACShopAdsImages>(m_AdsImagesWeb);
			
			// A disp_order of 0 is replaced by the entry's id; for example id 4 with order 0 gets
			// order 4, and id 7 with order 1 stays 1, so 7 sorts before 4. List.Sort is not
			// stable, so entries with equal orders may swap.
			for(int i = 0; i < list.Count; i++) {
				if(list[i].disp_order == 0) {
					list[i].disp_order = list[i].id;
				}
			}
			
			list.Sort(comparison);
			m_AdsImagesWeb = list.ToArray();
		}

		if( m_AdsImagesChache != null ) {
			List<ACShopAdsImages> list = new List<ACShopAdsImages>(m_AdsImagesChache);
			
			for(int i = 0; i < list.Count; i++) {
				if(list[i].disp_order == 0) {
					list[i].disp_order = list[i].id;
				}
			}
			
			list.Sort(comparison);
			m_AdsImagesChache = list.ToArray();
		}

		// The fail label is shown only when neither the web nor the cache gave a usable settings
		// array.
		if( m_AdsImagesWeb == null && m_AdsImagesChache == null ) {
			this.m_LoadFailLabel.enabled = true ;
		}
	}

	private IEnumerator SetScrollImage( int bar_id )
	{
		// Without web settings no banners are shown, even if the cache has some.
		if( m_AdsImagesWeb == null ) {
			yield break ;
		}

		// With cached settings the revision-aware path can read images from disk; without them
		// every missing slot is queued for download.
		if( m_AdsImagesChache == null ) {
			yield return this.SetScrollImageWeb( bar_id ) ;
		}
		else {
			yield return this.SetScrollCmp( bar_id ) ;
		}
	}
	
	private IEnumerator SetScrollCmp( int bar_id )
	{
		string language_end_code = ACShopWindowManager.LanguageEndCode ;
		string chache_dir = Application.temporaryCachePath + GameConstants.ACSHOP_IMG_CACHE_BASE_PATH + language_end_code + IMG_CHACHE_PATH ;

		ACShopAdsImages webAdsImage = GetWebAdsImage( bar_id ) ;
		ACShopAdsImagePath[] images = null ;

		if( webAdsImage != null ) {
			images = webAdsImage.images ;
		}

		if( images == null ) {
			yield break ;
		}

		// Avatar gacha banners are re-sorted by gacha detail order and written back into the web
		// entry, so GetSlotImage later walks the same order.
		if( bar_id == AVA_GACHA ) {
			GachaDatas data = GachaWindowManager.inst._GachaDatas ;
			List<ACShopAdsImagePath> list = new List<ACShopAdsImagePath>( images ) ;
			list.Sort( ( item1 , item2 ) => CompareAvatarGachaOrder( data , item1 , item2 ) ) ;
			images = list.ToArray() ;
			if( m_AdsImagesWeb != null ) {
				webAdsImage.images = images ;
			}
		}

		ACShopAdsImages chacheAdsImage = GetChacheAdsImage( bar_id ) ;

		int idx = 0 ;
		// Skipped entries do not use a slot: idx counts only avatar entries that have gacha
		// details and entries with a non-empty path, and each slot's atlas is named with that idx.
		for( int i = 0 ; i < images.Length ; i++ ) {
			if( bar_id == AVA_GACHA ) {
				GachaDetailInfo info = GachaWindowManager.inst._GachaDatas.GetAvatarGachaDetailToIconID( images[i].product_id ) ;
				if( info == null ) {
					continue ;
				}
			}

			if( images[i].path == string.Empty ) {
				continue ;
			}

			// A slot whose atlas already exists is reused with no disk read or download.
			if( GetAtlas( "ACShop_"+bar_id+"_Atlas_"+idx ) == null ) {
				ACShopAdsImagePath chachePath = ( chacheAdsImage != null ) ? chacheAdsImage.GetImagePath( images[i].path ) : null ;

				// A cached image is used only when the cache XML has an entry with the same path
				// and revision; a missing file, a failed decode or a revision mismatch queues a
				// download for this path, bar and slot.
				if( chachePath != null && chachePath.rev == images[i].rev ) {
					Texture2D tex = this.LoadChacheImage( chache_dir + chachePath.path ) ;
					if( tex != null ) {
						this.CreateAtlas( tex , bar_id , idx ) ;
					}
					else {
						ACShopWindowManager.Inst.AddTexImgInfo( new ACShopWindowManager.ACShopImageInfo( images[i].path , bar_id , idx ) ) ;
					}
				}
				else {
					ACShopWindowManager.Inst.AddTexImgInfo( new ACShopWindowManager.ACShopImageInfo( images[i].path , bar_id , idx ) ) ;
				}
			}

			idx++ ;
		}

		// Fills every counted slot, with a placeholder wherever no atlas exists yet.
		this.CreateLoadingSprite( idx , bar_id ) ;
		
		yield break ;
	}

	private IEnumerator SetScrollImageWeb( int bar_id )
	{
		ACShopAdsImages webAdsImage = GetWebAdsImage( bar_id ) ;
		if( webAdsImage == null ) {
			yield break ;
		}

		ACShopAdsImagePath[] images = webAdsImage.images ;
		if( images == null ) {
			yield break ;
		}

		if( bar_id == AVA_GACHA ) {
			GachaDatas data = GachaWindowManager.inst._GachaDatas ;
			List<ACShopAdsImagePath> list = new List<ACShopAdsImagePath>( images ) ;
			list.Sort( ( item1 , item2 ) => CompareAvatarGachaOrder( data , item1 , item2 ) ) ;
			images = list.ToArray() ;
			if( m_AdsImagesWeb != null ) {
				webAdsImage.images = images ;
			}
		}

		int idx = 0 ;
		for( int i = 0 ; i < images.Length ; i++ ) {
			if( bar_id == AVA_GACHA ) {
				GachaDetailInfo info = GachaWindowManager.inst._GachaDatas.GetAvatarGachaDetailToIconID( images[i].product_id ) ;
				if( info == null ) {
					continue ;
				}
			}

			if( images[i].path == string.Empty ) {
				continue ;
			}

			// Unlike SetScrollCmp, no cache is consulted, so every slot without an atlas is queued
			// for download.
			if( GetAtlas( "ACShop_"+bar_id+"_Atlas_"+idx ) == null ) {
				ACShopWindowManager.Inst.AddTexImgInfo( new ACShopWindowManager.ACShopImageInfo( images[i].path , bar_id , idx ) ) ;
			}

			idx++ ;
		}

		this.CreateLoadingSprite( idx , bar_id ) ;

		yield break ;
	}

	private static int CompareAvatarGachaOrder( GachaDatas data , ACShopAdsImagePath item1 , ACShopAdsImagePath item2 )
	{
		// Entries whose product has no avatar gacha index (negative) sort after all found ones,
		// and found ones follow their index; indexes 2, -1, 0 sort to 0, 2, -1.
		int index1 = data.GetAvatarGachaDetailIndexToIconID( item1.product_id ) ;
		int index2 = data.GetAvatarGachaDetailIndexToIconID( item2.product_id ) ;

		// When both indexes are negative the entries compare as equal.
		if( index1 < 0 ) {
			return ( index2 < 0 ) ? 0 : 1 ;
		}
		if( index2 < 0 ) {
			return -1 ;
		}
		return index1 - index2 ;
	}

	/// <summary>
	/// Returns the banner entry shown in the given slot of a bar. Slots count only the entries
	/// that SetScrollCmp and SetScrollImageWeb keep.
	/// </summary>
	private ACShopAdsImagePath GetSlotImage( int bar_id , int slot )
	{
		ACShopAdsImages webAdsImage = GetWebAdsImage( bar_id ) ;
		if( webAdsImage == null || webAdsImage.images == null ) {
			return null ;
		}
		int idx = 0 ;
		foreach( ACShopAdsImagePath image in webAdsImage.images ) {
			// Same filter and order as SetScrollCmp and SetScrollImageWeb; for avatar gacha,
			// images is the list those methods re-sorted and stored, and a slot past the last kept
			// entry returns null.
			if( bar_id == AVA_GACHA && GachaWindowManager.inst._GachaDatas.GetAvatarGachaDetailToIconID( image.product_id ) == null ) {
				continue ;
			}
			if( image.path == string.Empty ) {
				continue ;
			}
			if( idx == slot ) {
				return image ;
			}
			idx++ ;
		}
		return null ;
	}

	public UIAtlas GetAtlas( string name )
  	{
    	UIAtlas ret = null;

		// Linear search by GameObject name, such as "ACShop_2_Atlas_1" for bar 2 slot 1; if the
		// name appears twice the last match wins, and null means no atlas yet.
		foreach(UIAtlas tex in m_AtlasList) {
			if(name == tex.gameObject.name) {
				ret = tex;
			}
		}

    	return ret;
  	}
  
  	private ACShopAdsImages[] LoadChacheXML2( string path )
  	{
    	ACShopAdsImages[] ret = null;
    	string xml_text;
    	// Returns null when the file is missing or does not deserialize.
    	if( File.Exists( path ) ) {
      		xml_text = File.ReadAllText( path );
      		ret = this.DeserializeAdsPathClass2( xml_text );
    	}
    	return ret;
  	}

  	private void SaveXmlSetting( string path, string text, string end ) {
    	// Null or empty text is never written, so a failed download cannot erase a good cached
    	// XML.
    	if( text == string.Empty ) {
      		return;
    	}

    	if( text == null ) {
      		return;
    	}
    	try {
      		if( File.Exists( path ) ) {
				// An existing file is truncated and then rewritten in full.
				File.Create( path ).Close() ;
				File.WriteAllText( path , text ) ;
        		return;
      		}
      		// Only the language-level cache directory is created here.
      		Directory.CreateDirectory( Application.temporaryCachePath+GameConstants.ACSHOP_IMG_CACHE_BASE_PATH+end );
      		File.WriteAllText( path, text );
    	} catch( Exception ) {
      		// On any write error the file is deleted so a partial XML is not read back next
      		// session.
      		File.Delete( path );
    	}
  	}

  	public Texture2D LoadChacheImage( string path ) {
    	byte[] data;
    	Texture2D ret;
    	if( !File.Exists( path ) ) {
      		return null;
    	}
    	data = File.ReadAllBytes( path );
    	// The size and format are only initial values; LoadImage replaces them with the encoded
    	// image's own. On a failed decode the texture is destroyed and null returned, and the
    	// caller then queues a download.
    	ret = new Texture2D( 256, 256, TextureFormat.RGB24, false );
    	if( !ret.LoadImage( data ) ) {
      		Destroy( ret );
      		ret = null;
    	}

    	return ret;
  	}

  	private void SaveImage( Texture2D tex, string path ) {
      	byte[] data;
    	try {
	      	// Unity's bool conversion returns here for a null or destroyed texture.
	      	if( !tex ) {
	        	return;
    		}

			data = tex.EncodeToPNG();
			File.WriteAllBytes( path, data );
    	} catch( Exception ) {
      		// Removes a partly written file so a broken image is not used next session.
      		File.Delete( path );
    	}
	}

	public ACShopAdsImages GetWebAdsImage( int id ) {
		if( m_AdsImagesWeb == null ) {
			return null;
		}
    	// Returns the first entry with this id, or null if there is none or no web settings
    	// loaded.
    	foreach( ACShopAdsImages value in m_AdsImagesWeb ) {
      		if( value.id == id ) {
        		return value;
      		}
    	}
    	return null;
	}

	private ACShopAdsImages GetChacheAdsImage( int id ) {
		// Called only from SetScrollCmp, which SetScrollImage runs only when the cache array is
		// non-null.
		foreach( ACShopAdsImages value in m_AdsImagesChache ) {
			if( value.id == id ) {
				return value;
			}
		}
		
		return null ;
	}

	private void CreateAdsImage( List<UIAtlas> atlasList , int bar_id )
	{
		int i;
		ACShopImageClass item;

		m_AdsImageList.Clear() ;

		// One slot per atlas, in list order, with sprite names "ACShop_<bar>_<i>".
		for( i = 0 ; i < atlasList.Count ; ) {

			item = new ACShopImageClass() ;
			item.Atlas = atlasList[i] ;
			item.SpriteName = String.Concat( new object[] {
				"ACShop_",
				bar_id,
				"_",
				i
			} );

			m_AdsImageList.Add( item ) ;
			
			i++ ;
		}
		
		// The scroll gets its second Init argument true only for two or more images; an empty list
		// shows the fail label instead.
		if( m_AdsImageList.Count > 0 )
		{
			m_ImageScroll.Init() ;
			m_LoadFailLabel.enabled = false ;
			m_ImageScroll.Init( m_AdsImageList , ( 1 < m_AdsImageList.Count ) ) ;
		}
		else
		{
			m_LoadFailLabel.enabled = true ;
		}
	}

	private ACShopAdsImages[] DeserializeAdsPathClass2( string xml_text ) {
		ACShopAdsImages[] ret = null ;
		XmlSerializer serializer ;
		
		// Empty or null text returns null here before any parse is attempted.
		if( xml_text == string.Empty ) {
			return null ;
		}
		
		if( xml_text == null ) {
			return null ;
		}
		
		try {
			// XmlSerializerオ\プジェクトを作成
			serializer = new XmlSerializer( typeof( ACShopAdsImages[] ) );
			XmlTextReader reader = new XmlTextReader( new StringReader( xml_text ) );
			// DTD processing is prohibited, and any parse exception returns null, so malformed XML
			// is treated the same as no data.
			reader.DtdProcessing = DtdProcessing.Prohibit;
			// XMLファイルから、インスタンスを作成
			ret = (ACShopAdsImages[])serializer.Deserialize( reader );
		} catch( System.Xml.XmlException ) {
			return null ;
		} catch( System.Exception ) {
			return null ;
		}
		return ret ;
	}
	
	private void CreateAtlas( Texture2D tex ,int idx )
	{
		Material mat = null ;

		Shader shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");

		mat = new Material(shader);

		mat.mainTexture = tex;

		// The single sprite covers the whole texture, 0 to 1 in texture coordinates.
		UIAtlas.Sprite sprite = new UIAtlas.Sprite();

		sprite.outer.xMin = 0f;
		sprite.outer.xMax = 1f;

		sprite.outer.yMin = 0f;
		sprite.outer.yMax = 1f;

		sprite.name = "ACShop_"+idx;

		List<UIAtlas.Sprite> spriteList = new List<UIAtlas.Sprite>();
		spriteList.Add(sprite);

		GameObject obj = new GameObject();
		obj.transform.parent = m_StaticUIRoot.transform;

		UIAtlas newAtlas = obj.AddComponent<UIAtlas>() ;
		newAtlas.name = "ACShop_"+idx;
		newAtlas.spriteMaterial = mat;
		newAtlas.spriteList = spriteList;
		newAtlas.coordinates = UIAtlas.Coordinates.TexCoords;

		m_AtlasList.Add(newAtlas);

		newAtlas = null;
		mat = null;
		sprite = null;
	}

	public void CreateAtlas( Texture2D tex ,int bar_id ,int idx )
	{
		UIAtlas.Sprite sprite = null ;
		
		Shader shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		Material mat = new Material(shader);	
		mat.mainTexture = tex;
		
		sprite = new UIAtlas.Sprite();
		
		sprite.outer.xMin = 0f;
		sprite.outer.xMax = 1f;
		sprite.outer.yMin = 0f;
		sprite.outer.yMax = 1f;
		
		// The sprite name matches the SpriteName set in CreateLoadingSprite and SetTexture, and
		// the atlas name matches the GetAtlas lookups, for example bar 0 slot 2 gives sprite
		// "ACShop_0_2" in atlas "ACShop_0_Atlas_2".
		sprite.name = "ACShop_"+bar_id+"_"+idx;
		
		List<UIAtlas.Sprite> spriteList = new List<UIAtlas.Sprite>();
		spriteList.Add(sprite);
		
		GameObject obj = new GameObject();
		obj.transform.parent = m_StaticUIRoot.transform;


		UIAtlas newAtlas = obj.AddComponent<UIAtlas>() ;
		newAtlas.name = "ACShop_"+bar_id+"_Atlas_"+idx;
		newAtlas.spriteMaterial = mat;
		newAtlas.spriteList = spriteList;
		newAtlas.coordinates = UIAtlas.Coordinates.TexCoords;

		// The new atlas is not in the list yet, so this finds any older atlas with the same name,
		// which is removed and destroyed to keep one atlas per slot.
		UIAtlas tmpAtlas = this.GetAtlas( newAtlas.name );
		if( tmpAtlas != null ) {
			m_AtlasList.Remove( tmpAtlas );
			GameObject.Destroy( tmpAtlas.gameObject );
			tmpAtlas = null;
		}

		m_AtlasList.Add(newAtlas);

		
		newAtlas = null;
		mat = null;

		sprite = null;
	}
	
	private void ClickBar( GameObject compoennt )
	{
		ACShopBar bar = compoennt.GetComponent<ACShopBar>() ;
		
		if ( m_ClickBar == null ) {
		}
		else {
			// Clicking the bar that is already selected does nothing, so its banners are not
			// reloaded.
			if( m_ClickBar.ID == bar.ID ) {
				return ;
			}
			m_ClickBar.NonSelect() ;
		}
		
		m_ClickBar = bar ;
		
		if ( m_ClickBar == null ) {
		}
		else {
			m_ClickBar.Select() ;
		}

		// Old banners are cleared before the new bar's slots are filled.
		m_ImageScroll.ImageClear() ;
		StartCoroutine( SetScrollImage( bar.ID ) ) ;
		
	}
	
	private void ClickOK()
	{
		if( m_ClickBar == null ) {
			return ;
		}
		// Same targets as a banner click, but the gacha windows get null and the item-buy windows
		// get no product id where a banner click passes the clicked entry's product id.
		switch( m_ClickBar.ID ) {
		case AVA_GACHA: {
			// アバターガチャ
			this.gameObject.SetActive( false ) ;
			GachaWindowManager.CreateAvatarGacha( ( GameConstants.WindowResult res ) => {
				this.gameObject.SetActive( true ) ;
				StartCoroutine( GetAC() ) ;
			} , null ) ;
			break ;
		}
		case EQUIP_GACHA: {
			// 装備ガチャ
			this.gameObject.SetActive( false ) ;
			GachaWindowManager.CreateEquipGacha( ( GameConstants.WindowResult res ) => {
				this.gameObject.SetActive( true ) ;
				StartCoroutine( GetAC() ) ;
			} , null ) ;
			break ;
		}
		case ITEM_GACHA: {
			// アイテムガチャ
			this.gameObject.SetActive( false ) ;
			GachaWindowManager.CreateItemGacha( ( GameConstants.WindowResult res ) => {
				this.gameObject.SetActive( true ) ;
				StartCoroutine( GetAC() ) ;
			} , null ) ;
			break ;
		}
		case ITEM_SHOP: {
			// アイテム販売
			ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, ACShopItemBuyWindow.WINDOW_MODE.ALL);
			break;
		}
		case COURCE_ENTRY: {
			// コース入会
			GameSystem.inst.StartCoroutine(this.ClickCource());
			break;
		}
		case FREE_GACHA: {
			// フリーガチャ
			this.gameObject.SetActive( false ) ;
			GachaWindowManager.CreateFreeGacha(res => {
				this.gameObject.SetActive(true);
				this.StartCoroutine(this.GetAC());
			});
			break;
		}
		case CAMPAIGN_ITEM_SHOP: {
			// キャンペーン手貸し
			ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, ACShopItemBuyWindow.WINDOW_MODE.CAMPAIGN);
			break;
		}
		case CAMPAIGN_GACHA: {
			//　キャンペーンガチャ
			this.gameObject.SetActive( false ) ;
			GachaWindow.Create( ( GameConstants.WindowResult res ) => {
				this.gameObject.SetActive(true);
				this.StartCoroutine(this.GetAC());
			} , GachaWindowManager.inst.CampaignGachaInfos , null , StringTable.GetStringTable( StringTable.TableData.GACHA_WINDOW_CAMPAIGN_GACHA_TITLE0 ) ) ;
			break;
		}
		case BEGINNER_ITEM_SHOP: {
			// 超初心者　アイテム販売
			ACShopWindowManager.Inst.ChangeItemBuyWinwdow(m_ClickBar.Cat, ACShopItemBuyWindow.WINDOW_MODE.BEGINNER);
			break;
		}
		default: {
			break;
		}
		}
	}

	/// <summary>
	/// コース入会
	/// </summary>
	/// <returns>The cource.</returns>
	private IEnumerator ClickCource() {
		// Back key is off and this window hidden while the course page is open; the page's result
		// is ignored and the window comes back when the coroutine finishes.
		this.m_IsBackKey = false;
		this.gameObject.SetActive(false);
		yield return GameSystem.inst.StartCoroutine(ACShopWindowManager.OpenCoursePage(res => {
		}));
		this.gameObject.SetActive(true);
		this.m_IsBackKey = true;
	}

	/// <summary>
	/// コイン購入ボタンを押した場合の処理
	/// </summary>
	private IEnumerator ClickACBuyButton() {
		// Runs on GameSystem.inst for the same reason as ClickCource: this object is deactivated
		// while the web shop is open.
		this.m_IsBackKey = false ;

		WebViewShopWindow shop = WebViewShopWindow.LoginWebShop( GameConstants.WebAPICoinBuy , -500f ) ;
		this.gameObject.SetActive( false ) ;

		// Unity's null check turns false once the shop window is destroyed, which ends the wait.
		while( shop ) {
			yield return null ;
		}

		this.gameObject.SetActive( true ) ;
		shop = null ;

		// The balance is read again after the shop closes, behind a connecting dialog.
		CommonUtilBase.CreateConnectDialog() ;
		yield return this.GetAC() ;
		CommonUtilBase.DeleteConnectDialog() ;

		this.m_IsBackKey = true ;
	}

	/// <summary>
	/// バックボタンを押した場合の処理
	/// </summary>
	private IEnumerator ClickBack()
	{
		// A second back press while the dialog is open, or after closing was confirmed, does
		// nothing.
		if( m_isCloseDialog == true ) {
			yield break ;
		}

		m_isCloseDialog = true ;
		m_IsBackKey = false ;

		bool isClose = false ;
		ACShopMoneyLessWindow window = ACShopMoneyLessWindow.Create( result => {
			isClose = result ;
		} ) ;
		window.SetText( StringTable.GetStringTable( StringTable.TableData.AC_SHOP_BAR_LIST ) ,
		               StringTable.GetStringTable( StringTable.TableData.AC_SHOP_MONEY_LESS_WINDOW_TEXT1 ) ,
		               StringTable.GetStringTable( StringTable.TableData.AC_SHOP_MONEY_LESS_WINDOW_BUTTON0 ) ,
		               StringTable.GetStringTable( StringTable.TableData.AC_SHOP_MONEY_LESS_WINDOW_BUTTON1 ) ) ;
		// isClose is filled by the dialog's callback; the loop ends when the window object is
		// destroyed.
		while( window ) {
			yield return null ;
		}

		// On cancel both flags are restored so the back key works again.
		if( isClose == false ) {
			m_isCloseDialog = false ;
			m_IsBackKey = true ;
			yield break ;
		}

		// Pending purchase transactions are handled and receipts checked before the bars and
		// atlases are destroyed and the shop closes; m_isCloseDialog stays set so no further close
		// can start.
		BillingUtil.FireUpdateTransactions() ;
		yield return null ;

		yield return ACShopWindowManager.Inst.ConsumeReceiptCheckAndStart() ;
		
		DestroyObject( true ) ;
		ACShopWindowManager.Inst.Close() ;
	}
	
	
	void OnDestroy()
	{
		// After a confirmed close the lists are already empty, so this call finds nothing left to
		// destroy.
		DestroyObject( true ) ;
	}

	/// <summary>
	/// Returns the item shop bar's display name, or an empty string when that bar was not created.
	/// </summary>
	public string GetItemShopCatName() {
		foreach( ACShopBar bar in m_BarList ) {
			if( bar.ID == ITEM_SHOP ) {
				string cat = bar.Cat;
				return cat;
			}
		}
		
		return string.Empty ;
	}

	void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	List<GameObject> GetFocusObjList() {
		List<GameObject> ret = new List<GameObject>();

		// Focus order: bars first, then the OK and coin-buy buttons (the parents of their labels),
		// the banner holder and dot row, then the back button.
		foreach(ACShopBar bar in m_BarList) {
			ret.Add(bar.gameObject);
		}
		
		ret.Add(m_OKLabel.transform.parent.gameObject);
		ret.Add(m_BuyCoinLabel.transform.parent.gameObject);
		ret.Add(m_ImageScroll.transform.Find("ImageHolder").gameObject);
		ret.Add(m_ImageScroll.transform.Find("ScrollDot").gameObject);

		ret.Add(this.transform.Find("BackButton").gameObject);
		

		return ret;

	}

	/// <summary>
	/// list_cnt is the number of kept slots counted by SetScrollCmp or SetScrollImageWeb.
	/// </summary>
	private void CreateLoadingSprite( int list_cnt , int bar_id ) {
		int idx;
		ACShopImageClass item;

		m_AdsImageList.Clear() ;

		for( idx = 0 ; idx < list_cnt ; idx++ ) {
			UIAtlas atlas = GetAtlas("ACShop_"+bar_id+"_Atlas_"+idx);

			// A slot that already has an atlas shows its real sprite; any other slot shows a
			// loading icon from the main atlas with IsLoading set until SetTexture replaces it.
			if( atlas != null ) {
				item = new ACShopImageClass() ;
				item.Atlas = atlas ;
				item.SpriteName = String.Concat( new object[] {
					"ACShop_",
					bar_id,
					"_",
					idx
				} );
			}
			else {
				item = new ACShopImageClass() ;
				item.Atlas = AtlasResources.inst.main_atlas1 ;
				item.SpriteName = "outgame_menu_icon_system";
				item.IsLoading = true;
			}

			m_AdsImageList.Add( item );
			item = null ;
		}
		
		// The scroll gets its second Init argument true only for two or more slots.
		m_ImageScroll.Init() ;
		m_ImageScroll.Init( m_AdsImageList , ( 1 < m_AdsImageList.Count ) ) ;
	}

	public void SetTexture( ACShopWindowManager.ACShopImageInfo info , string error_code , Texture2D texture )
	{
		string path ;
		
		if( info == null ) {
			return ;
		}

		// A negative slot index is ignored, and so is a null info.
		if( info.index < 0 ) {
			return ;
		}
		
		UIAtlas atlas = GetAtlas("ACShop_"+info.id+"_Atlas_"+info.index);

		// Without an existing atlas, a texture is required: the atlas is built and the PNG saved
		// under the cache directory plus info.path, the same location SetScrollCmp reads from.
		if( atlas == null ) {
			if( texture == null ) {
				return ;
			}

			path = Application.temporaryCachePath + GameConstants.ACSHOP_IMG_CACHE_BASE_PATH + ACShopWindowManager.LanguageEndCode + IMG_CHACHE_PATH ;

			CreateAtlas( texture , info.id ,info.index ) ;
			SaveImage( texture , path + info.path ) ;

			atlas = GetAtlas("ACShop_"+info.id+"_Atlas_"+info.index);
			if( atlas == null ) {
				return ;
			}
		}
				
		// If the current slot list is shorter, the slot is left alone, but the atlas built above
		// stays for later GetAtlas reuse.
		if( m_AdsImageList.Count <= info.index ) {
			return ;
		}

		m_AdsImageList[info.index].Atlas = atlas ;
		m_AdsImageList[info.index].SpriteName = String.Concat( new object[] {
			"ACShop_",
			info.id,
			"_",
			info.index
		} );
		m_AdsImageList[info.index].IsLoading = false ;

		if( m_LoadFailLabel.enabled ) {
			m_LoadFailLabel.enabled = false ;
		}

		// The scroll is redrawn only when the delivered image belongs to the bar that is currently
		// selected.
		if( m_ClickBar == null ) {
			return ;
		}
		
		if( m_ClickBar.ID != info.id ) {
			return ;
		}

		m_ImageScroll.SetImage( m_AdsImageList[info.index] , info.index ) ;
	}
	
	private enum IMAGE_SCROLL_STATE
	{
		INIT = 0,
		MOVE = 1,
		END = 2
	}
}
