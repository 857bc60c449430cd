using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GachaWindow : UiPanelControl {
	[SerializeField]private UILabel	m_TitleLabel			= null;
	[SerializeField]private UILabel	m_CoinBuyButtonLabel	= null;
	[SerializeField]private UILabel	m_CoinLabel				= null;
	[SerializeField]private UILabel	m_CoinTextLabel			= null;
	[SerializeField]private UILabel	m_TryOnButtonLabel		= null;
	[SerializeField]private UILabel	m_LineUpButtonLabel		= null;
	[SerializeField]private UISprite	m_DetailFrameSprite		= null;
	[SerializeField]private UILabel[]		m_GachaTarnButtonLabels	= null;
	[SerializeField]private GameObject[]	m_GachaTarnButtonObjs 	= null;
	[SerializeField]private UISprite[]	m_GachaTarnButtonBacks	= null;
	[SerializeField]private BoxCollider	m_NoButtonCollision		= null;
	[SerializeField]private ScrollBarPanel_lambda m_ScrollBarPanel		= null;

	[SerializeField]private UILabel	m_UseTicketButtonLabel	= null;
	[SerializeField]private GameObject	m_UseTicketButtonObj 	= null;
	[SerializeField]private UISprite	m_UseTicketButtonBack	= null;
	[SerializeField]private UILabel	m_TicketLabel			= null;
	[SerializeField]private UILabel	m_TicketTextLabel		= null;

	[SerializeField]private GameObject	m_DetailModeObj			= null;
	[SerializeField]private GameObject	m_TryOnButtonObj 		= null;
	[SerializeField]private GameObject	m_LineUpButtonObj 		= null;
	[SerializeField]private ACShopImageScroll	m_ImageScroll	= null;
	[SerializeField]private UILabel		m_LoadFailedLabel	= null;

	[SerializeField]private GameObject	m_PreviewModeObj 		= null;
	[SerializeField]private GameObject	m_SexChangeButtonObj 	= null;
	[SerializeField]private UILabel		m_SexChangeButtonLabel	= null;
	[SerializeField]private GameObject	m_CharaChangeButtonObj 	= null;
	[SerializeField]private UILabel		m_CharaChangeButtonLabel= null;
	[SerializeField]private GameObject	m_AvatarChangeButtonObj 	= null;
	[SerializeField]private UILabel		m_AvatarChangeButtonLabel= null;
	[SerializeField]private AvatarPreview	m_PreviewControl	= null;
	[SerializeField]private Camera		m_PreviewCam		= null;

	private List<AvatarItemSet>	m_AvatarItemSetList = null;
	private int	m_AvatarItemSetSelectNo	= 0;
	private List<AvatarItemSetCheckData> m_AvatarItemSetCheckDataList = null;

	[SerializeField]private GameObject		m_LineUpModeObj			= null;
	[SerializeField]private UISprite		m_LineUpDetailFrameSprite 		= null;
	[SerializeField]private UILabel			m_LineUpItemNameLabel 			= null;
	[SerializeField]private UISprite		m_LineUpItemIconTexture 		= null;
	[SerializeField]private UISprite		m_LineUpItemFrameTexture		= null;
	[SerializeField]private UILabel			m_LineUpItemDetailLabel			= null;
	[SerializeField]private GameObject		m_LineUpItemDetailScrollBarObj	= null;
	[SerializeField]private UIDraggablePanel m_LineUpDetailDraggablePanel		= null;

	private ItemElement		m_SelectElement = null;

	private List<UIAtlas>	m_AtlasList 	= null;
	private List<UISprite>	m_ImageList 	= null;

	private GachaInfo[] m_GachaInfos = null;
	private List<GachaItemBar> m_BarList;
	private GameObject	m_BarPrefab = null;

	private GachaDetailInfo m_GachaDetailInfo = null;

	private GachaItemBar m_SelectGachaBar = null;
	private GachaInfo m_SelectGachaInfo = null;
	private GachaWindowManager.GachaCategory m_SelectGachaCategory = GachaWindowManager.GachaCategory.NONE;

	private int m_NowCoinNum = 0;
	private int m_NowGachaPoint = 0;

	private AvatarDisplay m_AvaDisplay = new AvatarDisplay();
 
	private int? m_InitSelectGachaID = null;

	private Vector3 m_TempScrollPanelPos;
	private Vector4 m_TempScrollPanelRange;

	private bool m_IsClick = false;
	private SexType m_SelectSex;

	private readonly int NON_BUY_BANLV = 2;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121,121,121,255);
	private readonly Color32 GRADATION_COLOR = new Color32(255,255,0,255);
	private readonly Vector3 DEFAULT_DETAIL_PANEL_POS = new Vector3(197.0f, -5.0f, -1.0f);
	private readonly Vector4 DEFAULT_DETAIL_PANEL_CLIPRANGE = new Vector4(0.0f, 35.0f, 660.0f, 280.0f);
	private readonly Vector4 DEFAULT_LINEUP_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 660.0f, 350.0f);

	readonly string IMG_CHACHE_PATH = "Cache/Gacha";
	readonly string ATLAS_BASE_NAME = "Atlas_Gacha_";

	readonly int WINDOW_BAR_MAX = 6;
	readonly int DETAIL_LINE_WIDTH 	= 620;
	readonly int SCROLL_BAR_SIZE 	= 20;

	readonly string PACK_ITEM_TYPE_CODE = "3";
	readonly int PRIZE_COUNT_PAGE_MAX = 200;

	private WindowMode m_NowWindowMode = WindowMode.Default;

	private Action<GameConstants.WindowResult> m_Result = null;
	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Returns null when no player list is loaded; otherwise returns the entry at m_PlayerInfoNo,
	/// which must be inside the array bounds.
	/// </summary>
	public static CharacterSelectWindow.LoginCharaInfo? SelectPlayerInfo{
		get{return (m_PlayerInfo == null || m_PlayerInfo.Length <= 0) ? (CharacterSelectWindow.LoginCharaInfo?)null : m_PlayerInfo[m_PlayerInfoNo];}
	}
	private static int	m_PlayerInfoNo	= 0;

	public void SetTitle(string title){
		m_TitleLabel.text = title;
	}

	/// <summary>
	/// Creates the panel from its prefab, then applies the arguments; Init runs after Awake has
	/// already cleared the title, so the title set here stays until Start clears it again.
	/// </summary>
	public static GachaWindow Create(Action<GameConstants.WindowResult> res, GachaInfo[] in_gachaInfos, int? gachaId, string title){
		var window = CreatePanel("GachaWindowPrefab", "GachaWindow").GetComponent<GachaWindow>();
		window.Init(res, in_gachaInfos, gachaId, title);
		return window;
	}

	private void Init(Action<GameConstants.WindowResult> res, GachaInfo[] in_gachaInfos, int? gachaId, string title){
		m_Result				= res;
		m_GachaInfos			= in_gachaInfos;
		m_InitSelectGachaID		= gachaId;
		m_TitleLabel.text		= title;
	}

	// Use this for initialization
	protected override void Awake () {
		base.Awake();

		m_TitleLabel.text			= string.Empty;
		// The blocking collider covers the whole view; it stays disabled until it is needed to
		// swallow input.
		m_NoButtonCollision.size	= new Vector3(WinDef.viewSize.x,WinDef.viewSize.y,0.0f);

		m_CoinLabel.text			= string.Empty ;
		m_LineUpButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord04);
		m_CoinBuyButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord23);
		m_CoinTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord39);
		m_TicketLabel.text			= string.Empty;
		m_TicketTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord34);
		m_LoadFailedLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord30);
		m_LineUpButtonObj.transform.Find( "Label" ).GetComponent<UILabel>().text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord04);
		m_TryOnButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord35);

		m_TryOnButtonObj.AddComponent<UiComponentControl>().panelControll		= this;
		m_SexChangeButtonObj.AddComponent<UiComponentControl>().panelControll	= this;
		m_CharaChangeButtonObj.AddComponent<UiComponentControl>().panelControll	= this;
		m_AvatarChangeButtonObj.AddComponent<UiComponentControl>().panelControll= this;

		m_NoButtonCollision.enabled		= false;
		m_LoadFailedLabel.enabled	= false;

		m_ScrollBarPanel.ScrollBar.gameObject.SetActive( false );

		var DetailMode	= transform.Find("DetailMode").gameObject;
		DetailMode.SetActive( false );
		m_ImageList 	= new List<UISprite>();
		m_AtlasList		= new List<UIAtlas>();
		m_BarList		= new List<GachaItemBar>();
		m_BarPrefab		= Resources.Load<GameObject>(GameConstants.GACHA_BAR_PREFAB_PATH);

		m_AvatarItemSetList = new List<AvatarItemSet>();
		m_AvatarItemSetCheckDataList	= new List<AvatarItemSetCheckData>();

		// Clicks on objects that have no GachaItemBar component are ignored.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar)=>{
			var g = bar.GetComponent<GachaItemBar>();
			if( g == null) return;
			SelectExec(g);	
		};

		SetFocus();

		// At NON_BUY_BANLV (2) or higher, the disabled buy-button sprite is given a click handler
		// so taps on it reach this panel.
		if ( NON_BUY_BANLV <= NetManager.inst.banLv ) {
			transform.Find("BuyButtonObj/SpriteAnimatin_OFF").gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
	}

	// Use this for initialization
	IEnumerator Start () {

		m_CoinLabel.text	= string.Empty;
		m_TitleLabel.text	= string.Empty;

		DescPanelInit();
		SetPanelInit_Num();
		// Any non-null string yielded by the coin request is treated as an error message: the
		// caller is notified and the window is destroyed, but the loop keeps running until the
		// iterator ends.
		var itr = NetManager.inst.Play.GetCoin_oneceHack();
		while(itr.MoveNext()){ 
			var ret_data = (string)itr.Current;
			if((object)ret_data != null){
				Debug.LogError( ret_data );
				m_Result( GameConstants.WindowResult.FAILURE );
				Destroy(gameObject);
			}
			yield return null;
		}
		// The coin balance is read only after the request above has finished.
		StartCoroutine( GetCoinTask() );
	}

	private void DescPanelInit(){

		// The clip range is reset to the detail default first, then replaced with the taller
		// lineup range when the window is in LineUp mode.
		m_LineUpDetailDraggablePanel.transform.localPosition = DEFAULT_DETAIL_PANEL_POS;
		if( m_LineUpDetailDraggablePanel.panel != null){
			m_LineUpDetailDraggablePanel.panel.clipRange				 = DEFAULT_DETAIL_PANEL_CLIPRANGE;
			if( m_NowWindowMode == WindowMode.LineUp){
				m_LineUpDetailDraggablePanel.panel.clipRange = DEFAULT_LINEUP_PANEL_CLIPRANGE;
			}
		}
	}

	void SetScrollBar(int count){
		// The scroll bar only appears once there are more entries than fit, e.g. 7 entries with
		// WINDOW_BAR_MAX 6; exactly 6 keeps it hidden.
		if( count > WINDOW_BAR_MAX){
			m_ScrollBarPanel.ScrollBar.gameObject.SetActive( true );
			for( var i = 0; i < m_BarList.Count; i++){
				m_BarList[i].ScrollBarMode();
			}
		}else{
			m_ScrollBarPanel.ScrollBar.gameObject.SetActive( false );
		}
	}

	void InfoUpdate(){
		GachaItemBar selectBar = null;

		// With no draws on offer, a notice is shown and the window reports Close and destroys
		// itself once the notice is dismissed.
		if( m_GachaInfos.Length <= 0){
			OkWindowExec.Create((bool res)=>{
				m_Result( GameConstants.WindowResult.Close );
				Destroy(gameObject);
			}, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
			return;
		}

		DeleteBar();
		for( int i = 0; i < m_GachaInfos.Length; i++){
			var bar = NGUITools.AddChild( m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true );
			if( bar == null) continue;

			UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
			content.draggablePanel = m_ScrollBarPanel.draggablePanel;
			content.MinX = 0;

			var IconName = string.Empty;

			// This reads category_no before the null check below, so a null entry throws here
			// rather than being skipped.
			switch( m_GachaInfos[i].category_no ){
			case	(int)GachaWindowManager.GachaCategory.GACHARA:
					IconName = "Icon_Page_Gachara";
				break;
			default:
					IconName = "Icon_Page_NormalGacha";
				break;
			}	

			// The bar has already been instantiated before this check, so a null or non-positive
			// entry leaves a bar object under BarRoot that is not tracked in m_BarList and is not
			// removed by DeleteBar.
			if( m_GachaInfos[i] == null || m_GachaInfos[i].gacha_id <= 0 ){
				continue;
			}

			var barScript = bar.GetComponent<GachaItemBar>();
			barScript._GachaInfo = m_GachaInfos[i];
			barScript.IconName = IconName;
			m_BarList.Add( barScript );
			m_ScrollBarPanel.AddBar( bar );

			if( (null != m_SelectGachaInfo) && (m_SelectGachaInfo.gacha_id == m_GachaInfos[i].gacha_id)){
				selectBar = barScript;
			}
		}
		m_ScrollBarPanel.AlignmentCenter();
		// Uses the raw info count, not m_BarList.Count, so skipped entries still count toward the
		// scroll-bar threshold.
		SetScrollBar( m_GachaInfos.Length);

		// When an initial draw id was given, this returns without falling back to the first bar,
		// so an id that matches no bar leaves nothing selected.
		if(m_InitSelectGachaID != null){
			foreach(var b in m_BarList){
				var g = b._GachaInfo;
				if(g.gacha_id == (int)m_InitSelectGachaID){

					// Passing true skips ScrollSet for this selection.
					SelectExec(b, true);
					break;
				}
			}
			return;
		}

		if(selectBar == null){
			if( m_BarList.Count > 0){
				SelectExec(m_BarList[0]);
			}
		}
		else{
			// Clearing the selection first makes SelectExecTask treat this as a first pick, so the
			// detail pane is only reloaded if the category differs.
			m_SelectGachaInfo = null;
			SelectExec(selectBar);
		}

	}
		
	IEnumerator LineUpInfoUpdate(){
		// The font material is looked up by the label's first font name; the empty-lineup branch
		// below switches to a fixed font instead.
		m_LineUpItemDetailLabel.material = FontManager.GetFontMaterial(m_LineUpItemDetailLabel.trueTypeFont.fontNames[0]);
		m_LineUpDetailCount	= 1;
		m_LineUpWorkCount	= 0;

		GachaLineUpItem[] itemInfos	= null;
		string ret_data				= null;
		itemInfos					= NetManager.inst.GachaLineUpItem_m(m_SelectGachaInfo.gacha_id, out ret_data);

		if( ret_data != null ) {
			GoErrorWindow( ret_data );
			yield break;
		}

		// An empty lineup shows a placeholder message in a 400-wide label with no scroll bar and
		// then stops.
		if( 0 >= itemInfos.Length ) {
			m_LineUpItemDetailLabel.material	= FontManager.GetFontMaterial("strength");
			m_LineUpItemDetailLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord36);
				
			if( null != m_SelectElement ) {
				m_LineUpModeObj.transform.localPosition= m_SelectElement.gameObject.transform.localPosition;
				m_LineUpItemNameLabel.text			= m_SelectElement.Label;
				m_LineUpItemIconTexture.gameObject.transform.localPosition= new Vector3( 0.0f, 55.0f, -20.0f);
				m_LineUpItemIconTexture.spriteName	= m_SelectElement.DetailTextureName;
				m_LineUpItemIconTexture.gameObject.SetActive( true );
				m_LineUpItemIconTexture.color		= Color.white;
				m_LineUpItemFrameTexture.gameObject.SetActive( false );
				if( WindowDisp.EMPTY_SPRITE == m_SelectElement.CategoryClass ) {
					m_LineUpItemIconTexture.gameObject.SetActive( false );
				}
			} else {
				m_LineUpItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelScenaWord42);
				m_LineUpItemIconTexture.gameObject.SetActive( false );
				m_LineUpItemFrameTexture.gameObject.SetActive( false );
			}

			m_LineUpItemDetailLabel.width			= 400;
			m_LineUpItemDetailScrollBarObj.SetActive( false );
			UpdateDraggablePanel();
			yield break;
		}
			
		m_LineUpItemFrameTexture.gameObject.SetActive( false );
		m_LineUpItemIconTexture.color				= Color.white;

		if( null != m_SelectElement ) {
			m_LineUpModeObj.transform.localPosition	= m_SelectElement.gameObject.transform.localPosition;
			m_LineUpItemNameLabel.text				= m_SelectElement.Label;
			m_LineUpItemIconTexture.gameObject.transform.localPosition	= new Vector3( 0.0f, 55.0f, -20.0f);
			m_LineUpItemIconTexture.spriteName		= m_SelectElement.DetailTextureName;

			m_LineUpItemIconTexture.gameObject.SetActive( true );
			m_LineUpItemDetailLabel.width			= 400;
			m_LineUpItemDetailScrollBarObj.SetActive( false );
			if( WindowDisp.EMPTY_SPRITE == m_SelectElement.CategoryClass ) {
				m_LineUpItemIconTexture.gameObject.SetActive( false );
				m_LineUpItemDetailLabel.width		= DETAIL_LINE_WIDTH;
				m_LineUpItemDetailScrollBarObj.SetActive( true );
			}
		}

		int i			= 0;
		int j			= 0;
		int nCount		= 0;

		GachaLineUpItem[] all	= itemInfos;
		// Each lineup class is fetched twice, with i set to 0 and then 1, and the i-th image flag
		// is cleared after its pass, so image-card hiding applies only on the first visit for each
		// index.
		while( true ) {
			if( all.Length <= nCount ) break;

			GachaLineUpItem val			= all[nCount];
			nCount ++;

			for( i = 0 ; i < 2 ; ++ i ) {
				itemInfos				= NetManager.inst.GachaLineUpItem_m(m_SelectGachaInfo.gacha_id, val.class_code, i, out ret_data );
				if( ret_data != null ) {
					GoErrorWindow( ret_data );
					yield break;
				}
				for( j = 0 ; j < val.size ; ++ j ) {
					// Yields one frame each time the work count goes past PRIZE_COUNT_PAGE_MAX
					// (200), so large prize lists are spread across several frames.
					if( PRIZE_COUNT_PAGE_MAX < m_LineUpWorkCount ) {
						yield return null;
						m_LineUpWorkCount	= 0;
					}
					// Stops when the server returns fewer items than val.size.
					if( itemInfos.Length <= j ) break;

					ItemData tempData	= NetManager.inst.GetItemData( itemInfos[j].code );
					// Unknown item codes are shown as a dummy item instead of being skipped.
					if( null == tempData ) tempData	= WindowDisp.GetDummyItemData();
					if(		(m_IsImageDispList[i] == true) && 
						(		(tempData.class_code == (int)ItemClassDef.IMAGECARD)
							|| (tempData.class_code == (int)ItemClassDef.MEMORIAL)
							|| (tempData.class_code == (int)ItemClassDef.BGIMAGECARD))) {
						m_LineUpItemIconTexture.gameObject.SetActive( false );
					}
					yield return SetLineUpData( tempData, "lineup\t" + j);

					if( tempData.item_type_code == PACK_ITEM_TYPE_CODE ) {
						ItemPackData packData		= (ItemPackData)tempData;
						string order_type_cde		= packData.buy_order_set_type_code;
						if(		( order_type_cde.Equals( WindowDisp.LIMIT_RATE_1 )) ||
								( order_type_cde.Equals( WindowDisp.LIMIT_RATE_2 )) ||
								( order_type_cde.Equals( WindowDisp.LIMIT_RATE_3 )) ||
								( order_type_cde.Equals( WindowDisp.LIMIT_RATE_4 )) ) {
							// The frame target is found by path from the lineup panel, then the
							// walk goes up to the nearest ancestor named PACK_PREFAB_NAME; if
							// there is no such ancestor the walk reaches a null parent and throws.
							Transform child		= m_LineUpDraggablePanel.transform.Find( val.size + "/item_" + j);
							GameObject child_Obj	= child.gameObject;
							var temp_parent =false;

							while( false == temp_parent ) {
								Transform parent	= child.transform.parent;
								temp_parent=( WindowDisp.PACK_PREFAB_NAME == parent.gameObject.name );
								if( true == temp_parent ) {
									child_Obj		= parent.gameObject;
									break;
								}
								child				= parent;
							}
							m_TempFrameBarList.Add( child_Obj );
						}
					}
				}
				m_IsImageDispList[i] = false;
			}
		}
		UpdateDraggablePanel();
	}

	private void DeleteBar(){
		if( m_BarList != null){
			for(var i = 0; i < m_BarList.Count;i++){
				Destroy(m_BarList[i].gameObject);	
			}

			m_BarList.Clear();	
		}
	}

	UnityEngine.Coroutine SelectExec(GachaItemBar bar){
		return StartCoroutine( SelectExecTask(bar, false) );
	}
	UnityEngine.Coroutine SelectExec(GachaItemBar bar, bool isSetScroll){
		return StartCoroutine( SelectExecTask(bar, isSetScroll) );
	}

	IEnumerator SelectExecTask(GachaItemBar bar, bool isSetScroll){

		if(bar == null){
			m_SelectGachaInfo	= null;
			yield break;
		}

		foreach(var b in m_BarList){
			b.Selected( false );
		}

		var info = bar._GachaInfo;

		// The detail pane is rebuilt when a draw was already selected or the category changes; on
		// the very first selection with a matching category, DetailUpdate is skipped.
		if(m_SelectGachaInfo != null || m_SelectGachaCategory != (GachaWindowManager.GachaCategory)info.category_no ){
			m_SelectGachaCategory	= (GachaWindowManager.GachaCategory)info.category_no;
			m_SelectGachaInfo		= info;
			var itr = DetailUpdate( info );
			while( itr.MoveNext() ){
				yield return null;
			}
		}
		m_SelectGachaBar= bar;
		m_SelectGachaInfo	= info;
		bar.Selected( true );

		UpdateDraggablePanel();

		// The lineup query runs only when a draw is selected.
		if( null == m_SelectGachaInfo) yield break;

		int isLineUp	= 0;
		string ret_data;
		GachaItemLineUpInfo lineUpInfo = NetManager.inst.GachaItemLineUp_m(m_SelectGachaInfo.gacha_id, out ret_data);

		if( ret_data != null ) {
			GoErrorWindow( ret_data );
			yield break;
		}

		var workSize = lineUpInfo.data.Length;
		// Stops scanning at the first data block that holds any non-empty item code; only whether
		// the count is positive matters.
		for(var i = 0 ; i < workSize; ++i) {
			foreach(var code in lineUpInfo.data[i].item_code_list) {
				if( false == code.Equals("")) {
					isLineUp++;
				}
			}
			if(isLineUp > 0) {
				break;
			}
		}

		// The lineup button is dimmed to 0.7 alpha when there are no items, but it still stays
		// clickable.
		if(isLineUp > 0) {
			m_LineUpButtonObj.GetComponent<SpriteAnimation>().alpha = 1;
		} else {
			 m_LineUpButtonObj.GetComponent<SpriteAnimation>().alpha = 0.7f;
		}

		if( isSetScroll == false ){
			ScrollSet(bar);
		}
	}

}
