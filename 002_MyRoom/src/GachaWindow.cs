/*
 * Builds and runs a gacha selection window: a scrolling list of gacha bars, a detail pane, and
 * preview and line-up modes. Create instantiates the UI prefab and passes the result callback,
 * gacha list, optional initial gacha ID and title to Init, which stores them for Start. Awake
 * fills fixed labels, routes button events to this panel, and creates the empty lists and bar
 * prefab. Start resets the description panel and then waits on the parameterless Init coroutine.
 * InfoUpdate rebuilds one bar per valid GachaInfo and picks a bar to select, and every selection
 * goes through SelectExec into SelectGachaBarCoroutine.
 */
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
	/// <summary>
	/// Index into m_AvatarItemSetList; it starts at 0.
	/// </summary>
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
	private GachaWindowManager.GachaCategory m_SelectGachaCategory = GachaWindowManager.GachaCategory.Non;

	private int m_NowCoinNum = 0;
	private int m_NowGachaPoint = 0;

	private AvatarDisplay m_AvaDisplay = new AvatarDisplay();
 
	/// <summary>
	/// Null means no gacha was requested by ID, so InfoUpdate falls back to the previous selection
	/// or the first bar.
	/// </summary>
	private int? m_InitSelectGachaID = null;

	private Vector3 m_TempScrollPanelPos;
	private Vector4 m_TempScrollPanelRange;

	private bool m_IsClick = false;
	private SexType m_SelectSex;

	/// <summary>
	/// Awake compares this threshold with NetManager.inst.banLv. At ban level 2 or higher, the
	/// greyed-out buy button sprite also sends its events to this panel.
	/// </summary>
	private readonly int NON_BUY_BANLV = 2;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121,121,121,255);
	private readonly Color32 GRADATION_COLOR = new Color32(255,255,0,255);
	/// <summary>
	/// DescPanelInit restores the detail panel to this position each time it runs.
	/// </summary>
	private readonly Vector3 DEFAULT_DETAIL_PANEL_POS = new Vector3(197.0f, -5.0f, -1.0f);
	private readonly Vector4 DEFAULT_DETAIL_PANEL_CLIPRANGE = new Vector4(0.0f, 35.0f, 660.0f, 280.0f);
	/// <summary>
	/// The NGUI clip range is center x, center y, width, height. Line-up mode clips a taller area
	/// (350 instead of 280) centered at y 0 rather than 35.
	/// </summary>
	private readonly Vector4 DEFAULT_LINEUP_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 660.0f, 350.0f);

	readonly string IMG_CHACHE_PATH = "Cache/Gacha";
	readonly string ATLAS_BASE_NAME = "Atlas_Gacha_";

	/// <summary>
	/// SetScrollBar turns on the scroll bar only past this count, so 6 gachas show none and 7 show
	/// one.
	/// </summary>
	readonly int WINDOW_BAR_MAX = 6;
	readonly int DETAIL_LINE_WIDTH 	= 620;
	readonly int SCROLL_BAR_SIZE 	= 20;

	readonly string PACK_ITEM_TYPE_CODE = "3";
	readonly int PRIZE_COUNT_PAGE_MAX = 200;

	private WindowMode m_NowWindowMode = WindowMode.Default;

	private Action<GameConstants.WindowResult> m_Result = null;
	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Gives null when the static player list is null or empty, otherwise the entry at
	/// m_PlayerInfoNo. Being static, it is shared by every window instance.
	/// </summary>
	public static CharacterSelectWindow.LoginCharaInfo? SelectPlayerInfo{
		get{return (m_PlayerInfo == null || m_PlayerInfo.Length <= 0) ? (CharacterSelectWindow.LoginCharaInfo?)null : m_PlayerInfo[m_PlayerInfoNo];}
	}
	private static int	m_PlayerInfoNo	= 0;

	public void SetTitle(string title){
		m_TitleLabel.text = title;
	}

	/// <summary>
	/// Unity runs Awake during CreateUi, so Init's values are stored after Awake and before Start.
	/// </summary>
	public static GachaWindow Create(Action<GameConstants.WindowResult> res, GachaInfo[] in_gachaInfos, int? gachaId, string title){
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GachaWindow").GetComponent<GachaWindow>();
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
		// The collision box is sized to the whole UI root. It stays disabled until it is turned
		// on.
		m_NoButtonCollision.size	= new Vector3(GameSystemBase.UIRootWidth,GameSystemBase.UIRootHeight,0.0f);

		m_CoinLabel.text			= string.Empty ;
		m_LineUpButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord04);
		m_CoinBuyButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord23);
		m_CoinTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord39);
		m_TicketLabel.text			= string.Empty;
		m_TicketTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord34);
		m_LoadFailedLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelScenaWord30);
		m_LineUpButtonObj.transform.Find( "Label" ).GetComponent<UILabel>().text	= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord04);
		m_TryOnButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.PanelButtonWord35);

		// Each added UiComponentControl points back at this panel, so these buttons' events are
		// handled here.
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

		// The panel calls this for clicked bars. Objects without a GachaItemBar are ignored, and
		// the rest are selected without scrolling.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar)=>{
			var g = bar.GetComponent<GachaItemBar>();
			if( g == null) return;
			SelectExec(g);	
		};

		SetFocus();

		if ( NON_BUY_BANLV <= NetManager.inst.banLv ) {
			transform.Find("BuyButtonObj/SpriteAnimatin_OFF").gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
	}

	// Use this for initialization
	IEnumerator Start () {

		m_CoinLabel.text	= string.Empty;
		m_TitleLabel.text	= string.Empty;

		DescPanelInit();
		// The coin balance, the player's characters and the list are loaded by Init.
		yield return Init();
	}

	private void DescPanelInit(){

		m_LineUpDetailDraggablePanel.transform.localPosition = DEFAULT_DETAIL_PANEL_POS;
		// If the draggable panel has no UIPanel, only the position is reset. In line-up mode the
		// default clip range is applied and then replaced by the taller line-up range.
		if( m_LineUpDetailDraggablePanel.panel != null){
			m_LineUpDetailDraggablePanel.panel.clipRange				 = DEFAULT_DETAIL_PANEL_CLIPRANGE;
			if( m_NowWindowMode == WindowMode.LineUp){
				m_LineUpDetailDraggablePanel.panel.clipRange = DEFAULT_LINEUP_PANEL_CLIPRANGE;
			}
		}
	}

	void SetScrollBar(int count){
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

		// With no gachas, an OK dialog is shown instead of a list. Dismissing it reports Close to
		// the caller and destroys this window.
		if( m_GachaInfos.Length <= 0){
			OkWindowExec.Create((bool res)=>{
				m_Result( GameConstants.WindowResult.Close );
				Destroy(gameObject);
			}, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
			return;
		}

		// Existing bars are removed first, so calling InfoUpdate again does not stack a second set
		// of bars.
		DeleteBar();
		for( int i = 0; i < m_GachaInfos.Length; i++){
			var bar = NGUITools.AddChild( m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true );
			if( bar == null) continue;

			UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
			content.draggablePanel = m_ScrollBarPanel.draggablePanel;
			content.MinX = 0;

			var IconName = string.Empty;

			switch( m_GachaInfos[i].category_no ){
			case	(int)GachaWindowManager.GachaCategory.Avatar:
					IconName = "Icon_Page_Gachara";
				break;
			default:
					IconName = "Icon_Page_NormalGacha";
				break;
			}	

			// Null entries and entries with a gacha_id of 0 or less get no GachaItemBar setup, no
			// place in m_BarList, and are not added to the scroll panel.
			if( m_GachaInfos[i] == null || m_GachaInfos[i].gacha_id <= 0 ){
				continue;
			}

			var barScript = bar.GetComponent<GachaItemBar>();
			barScript._GachaInfo = m_GachaInfos[i];
			barScript.IconName = IconName;
			m_BarList.Add( barScript );
			m_ScrollBarPanel.AddBar( bar );

			// A bar whose gacha_id matches the current selection is kept so that the selection
			// survives the rebuild.
			if( (null != m_SelectGachaInfo) && (m_SelectGachaInfo.gacha_id == m_GachaInfos[i].gacha_id)){
				selectBar = barScript;
			}
		}
		m_ScrollBarPanel.ScrollReset(true);
		// The full array length is used, so skipped entries still count toward the six-bar limit.
		SetScrollBar( m_GachaInfos.Length);

		// A requested initial ID takes priority. For ID 5, the bar whose gacha has ID 5 is
		// selected and scrolled into view. If no bar matches, nothing is selected, and the method
		// returns either way.
		if(m_InitSelectGachaID != null){
			foreach(var b in m_BarList){
				var g = b._GachaInfo;
				if(g.gacha_id == (int)m_InitSelectGachaID){

					// Passing true scrolls the list to this initial selection.
					SelectExec(b, true);
					break;
				}
			}
			return;
		}

		// Without a previous selection on the list, the first valid bar is selected.
		if(selectBar == null){
			if( m_BarList.Count > 0){
				SelectExec(m_BarList[0]);
			}
		}
		else{
			// Clearing the selection first keeps SelectGachaBarCoroutine from skipping a reselected
			// gacha, so its detail pane is loaded again.
			m_SelectGachaInfo = null;
			SelectExec(selectBar);
		}

	}
		
	/// <summary>
	/// Destroys each bar's GameObject and then empties the list. A null list does nothing.
	/// </summary>
	private void DeleteBar(){
		if( m_BarList != null){
			for(var i = 0; i < m_BarList.Count;i++){
				Destroy(m_BarList[i].gameObject);	
			}

			m_BarList.Clear();	
		}
	}

	/// <summary>
	/// Both overloads return the Coroutine, so a caller can yield until the selection finishes.
	/// This one never scrolls the list to the chosen bar.
	/// </summary>
	UnityEngine.Coroutine SelectExec(GachaItemBar bar){
		return StartCoroutine( SelectGachaBarCoroutine(bar, false) );
	}
	UnityEngine.Coroutine SelectExec(GachaItemBar bar, bool isSetScroll){
		return StartCoroutine( SelectGachaBarCoroutine(bar, isSetScroll) );
	}

}
