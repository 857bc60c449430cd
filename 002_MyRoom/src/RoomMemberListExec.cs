/*
 * Shows a paged, sortable list of nearby characters and opens a profile for the one clicked. Awake
 * builds a fixed pool of ten bars and wires the paging and click callbacks. Start fills the sort
 * pull-down, sets up focus links and runs InfoUpdate, which fetches the character list, filters
 * it, sorts it by name and shows page one. SortExec reorders the shared m_OpcList in place and
 * returns to page one, and UpdateBar maps the current page onto the pooled bars. Create hands in
 * the result callback and the friend list that ClickBar later matches against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomMemberListExec : UiPanelControl
{
	/// <summary>
	/// Number of pooled bars and also the page size, so page n shows list entries (n-1)*10 through
	/// (n-1)*10+9.
	/// </summary>
	private const int MAX_BAR_COUNT = 10;

	// ソートカテゴリ.
	private enum Category
	{
		Name,       // 名前順.
		Descend,    // 降順.
		Ascend,     // 昇順.
		Job,        // 職業別.
	}

	// 各名称ラベル.
	[SerializeField] private UILabel m_TitleLabel = null;
	[SerializeField] private UILabel m_BackButtonLabel = null;
	[SerializeField] private UILabel m_SortTextLabel = null;
	[SerializeField] private UILabel m_MessageLabel = null;

	// プルダウンボタン.
	[SerializeField] private PullDownListButton m_PullDownButton = null;

	// スクロールバーパネル.
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;

	// バーページコントロール.
	[SerializeField] private BarPageControl m_BarPageCtrl = null;

	/// <summary>
	/// Filtered nearby characters; sorting, paging and bar display all read this one list.
	/// </summary>
	private List<NearCharacterInfoResponse.NearCharacterInfo> m_OpcList = null;
	/// <summary>
	/// Pool built once in CreateBar with MAX_BAR_COUNT entries; AddFocusEle relies on index 9 being
	/// the last of them.
	/// </summary>
	private List<FriendSearchBar>	m_BarList = null;
	private GameObject				m_BarPrefab = null;
	private FriendAddressBar		m_SelectBar = null;

	private Category	m_SelectCategory = Category.Name;
	private int			m_NowSelectNo = 0;

	private List<FriendInfo> m_FriendInfos = null;

	/// <summary>
	/// Maps each sort category to its display text; the pull-down callback finds the category by
	/// matching that text.
	/// </summary>
	private CompactDictionary<Category, string> m_CatNameDic = null;

	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Invoked with NO when the panel is closed by the back button or the back key.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result = null;

	public RoomMemberListExec()
	{
	}
	
	//-------------------------------------------------------------------------
	// 生成（フレンドバージョン）.
	public static RoomMemberListExec Create( Action<GameConstants.WindowResult> result, FriendInfo[] infos )
	{
		// Init runs right after the component is fetched, storing the callback and copying the
		// friend array into a list (a null array throws in the List constructor).
		RoomMemberListExec obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "RoomMemberListExec").GetComponent<RoomMemberListExec>();
		
		obj.Init( result, infos );
		
		return obj;
	}

	//-------------------------------------------------------------------------
	private void Init( Action<GameConstants.WindowResult> result, FriendInfo[] infos ){
		m_Result = result;
		m_FriendInfos = new List<FriendInfo>( infos );
	}

	//-------------------------------------------------------------------------
	protected override void Awake(){
		base.Awake();

		m_OpcList = new List<NearCharacterInfoResponse.NearCharacterInfo>();

		m_CatNameDic = new CompactDictionary<Category, string>();
		m_CatNameDic.Add( Category.Name,     StringTable.GetStringTable(StringTable.TableData.ST_ITEM_12) );
		m_CatNameDic.Add( Category.Descend,  StringTable.GetStringTable(StringTable.TableData.ST_ALLOWLIST_5) );
		m_CatNameDic.Add( Category.Ascend,   StringTable.GetStringTable(StringTable.TableData.ST_ALLOWLIST_4) );
		m_CatNameDic.Add( Category.Job,      StringTable.GetStringTable(StringTable.TableData.ST_COMMON_13) );
		
		m_BarList = new List<FriendSearchBar>();
		
		// Template that CreateBar instantiates, so this load must come before CreateBar.
		m_BarPrefab = (GameObject)Resources.Load("Prefab/Common/ScrollBar");
		
		// タイトル設定.
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_ALBUM_129 );
		
		// 注意文章設定.
		m_MessageLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_ALBUM_131 );
		
		// ソート文字列設定.
		m_SortTextLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_ALLOWLIST_3 );
		
		// 戻るボタン設定.
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_COMMON_19 );
		
		// バーページイベントの追加.
		m_BarPageCtrl.UpdateFunc = (int page) => { UpdateBar(); };
		
		// バークリックイベントの追加.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickBar(bar); };

		// Bars exist before Start runs, so SetFocus can list them and link them for navigation.
		CreateBar();
	}

	//-------------------------------------------------------------------------
	// 開始時処理.
	IEnumerator Start(){

		// Pull-down display order differs from the enum order, which is why the selection callback
		// matches by text instead of by index.
		List<string> sortNameList = new List<string> {
			StringTable.GetStringTable( StringTable.TableData.ST_ITEM_12 ),
			StringTable.GetStringTable( StringTable.TableData.ST_ALLOWLIST_4 ),
			StringTable.GetStringTable( StringTable.TableData.ST_ALLOWLIST_5 ),
			StringTable.GetStringTable( StringTable.TableData.ST_COMMON_13 ),
		};
		
		// プルダウンボタンの初期化.
		m_PullDownButton.Init( sortNameList, (name)=>
		                      {
									// Falls back to Name when no text matches; picking the
									// ST_ALLOWLIST_4 text finds Ascend and sorts by rising level.
									Category cat = Category.Name;
									foreach( var pair in m_CatNameDic.GetEnumerable() ){
										if( pair.Value == name ){
											cat = pair.Key;
											break;
										}
									}
									SortExec( cat );
		} );

		// Focus links are built before the list loads, while the bars are still inactive.
		SetFocus();

		yield return InfoUpdate();
	}

	//-------------------------------------------------------------------------
	// 情報を更新する.
	public IEnumerator InfoUpdate()
	{
		// Connecting dialog stays up while the request coroutine runs and is removed only after
		// the list has been shown.
		CommonUtilBase.CreateConnectDialog();
		// Clearing first keeps a repeated call from appending to entries from an earlier fetch.
		m_OpcList.Clear();
		yield return CommonApi.NearCharacterListStart( (NearCharacterInfoResponse.NearCharacterInfo[] info) =>
		{
			for (int i = 0; i < info.Length; ++i){
				// Skips characters whose names start with either prefix, and skips players on the
				// blacklist.
				if( info[i].name.StartsWith("Test") == true
					|| info[i].name.StartsWith("ボット") == true){
					continue;
				}
				if( BlackListManager.Contains( info[i].player_no ) == true){
					continue;
				}
				m_OpcList.Add(info[i]);
			}
		} );

		// Page count depends on the filtered count, so it is computed only after filtering.
		m_BarPageCtrl.CalcMaxPage( m_OpcList.Count, MAX_BAR_COUNT );
		m_BarPageCtrl.NowPage = 1;

		SortExec( Category.Name ); // 昇順でソート.
		UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
	}

	//-------------------------------------------------------------------------
	// バーの生成.
	private void CreateBar(){
		
		FriendSearchBar newBar;
		
		for( int i = 0; i < MAX_BAR_COUNT; ++i ){
			// Each bar is parented under the panel's bar root and given a drag component pointing
			// at the panel's draggable panel, so dragging a bar scrolls the list.
			newBar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<FriendSearchBar>();
			UIDragPanelContents contents = newBar.gameObject.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar( newBar.gameObject );
			// Bars start hidden; UpdateBar shows only those that receive data.
			newBar.gameObject.SetActive( false );
			m_BarList.Add( newBar );
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	//-------------------------------------------------------------------------
	// バーの更新.
	private void UpdateBar(){
		
		// Converts the 1-based page to a list offset: on page 3 the offset is 20, bars 0-9 show
		// entries 20-29, and any index past the list end hides its bar.
		int offset = (m_BarPageCtrl.NowPage-1) * MAX_BAR_COUNT;
		int dataNo;
		
		for( int i = 0; i < MAX_BAR_COUNT; ++i ){
			
			dataNo = offset + i;
			
			if( dataNo < m_OpcList.Count ){
				m_BarList[i].CharInfo = m_OpcList[dataNo];
				m_BarList[i].gameObject.SetActive( true );
			}
			else{
				m_BarList[i].gameObject.SetActive( false );
			}
		}
		// Scroll position returns to the start whenever the page contents change.
		m_ScrollBarPanel.ScrollReset();
	}

	//-------------------------------------------------------------------------
	// バークリック.
	private void ClickBar( GameObject obj ){

		// Clicks on anything that is not a FriendSearchBar are ignored.
		if( obj == null ){
			return;
		}
		
		FriendSearchBar bar = obj.GetComponent<FriendSearchBar>();
		if( bar == null ){
			return;
		}

		System.Action<FriendManager.Result> callBack;

		// Back from the profile shows this panel again; any other result clears FriendManager data
		// and destroys this panel.
		callBack = (res) =>
		{
			if (res == FriendManager.Result.Back)
			{
				this.gameObject.SetActive(true);
			}
			else
			{
				FriendManager.m_inst.AllDelete();
				Destroy(this.gameObject);
			}
		};

		// Looks for a known friend whose inCharaNo equals the clicked character's player number.
		FriendInfo friend = m_FriendInfos.Find( (FriendInfo info) => { return bar.CharInfo.player_no == info.inCharaNo; } );

		// Hidden rather than destroyed, so the callback can show it again.
		this.gameObject.SetActive(false);
		// A positive inCharaNo selects the friend-record overload; otherwise the profile is built
		// from the nearby-character data itself.
		if (friend.inCharaNo > 0)
		{
			FriendProfileExec.Create(callBack, friend);
		}
		else
		{
			FriendProfileExec.Create(callBack, bar.CharInfo);
		}
	}

	//-------------------------------------------------------------------------
	// ソート実行.
	private void SortExec( Category cat ){
		
		// Sorts in place: Name by ordinal string comparison (code point order, not culture),
		// Ascend by rising level, Descend by falling level, Job by job_no.
		m_SelectCategory = cat;
		
		switch( m_SelectCategory ){
			case Category.Name:		m_OpcList.Sort( (NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => { return String.CompareOrdinal( a.name, b.name ); } ); break;
			case Category.Ascend:	m_OpcList.Sort( (NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => { return a.level - b.level; } ); break;
			case Category.Descend:	m_OpcList.Sort( (NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => { return b.level - a.level; } ); break;
			case Category.Job:		m_OpcList.Sort( (NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => { return a.job_no - b.job_no; } ) ; break;
		}
		
		// 戻す.
		m_BarPageCtrl.NowPage = 1;
		
		// Page is reset to 1 before the redraw so the top of the newly sorted list is shown.
		UpdateBar();
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are handled in a coroutine; only an object named BackButton triggers any action.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		string objName = component.name;
		if (objName == null)
		{
			yield break;
		}
		if (objName == "BackButton")
		{
			// Reports NO to the caller before destroying the panel.
			m_Result(GameConstants.WindowResult.NO);
			Destroy(this.gameObject);
			yield break;
		}
	}

	//-------------------------------------------------------------------------
	// 戻るキー.
	public override void OnBackKey()
	{
		// Same closing path as the back button.
		m_Result(GameConstants.WindowResult.NO);
		Destroy(this.gameObject);
	}

	//-------------------------------------------------------------------------
	// フォーカスを設定.
	private void SetFocus(){

		// Focus list order is pull-down items, the ten bars, the page controls, then the back
		// button (the label's parent object).
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		
		AddFocusEle();

		// キャンセルキーを押したら戻るボタンにフォーカス.
		m_FocusCom.onCancelKeyAction = ()=>{
			// Cancel moves focus to the back button instead of closing the panel.
			m_FocusCom.SelectObject( m_BackButtonLabel.transform.parent.gameObject, false );
		};
	}

	//-------------------------------------------------------------------------
	// フォーカス対象のオブジェクトを所得.
	private List<GameObject> GetFocusObjList(){
		
		List<GameObject>	result = new List<GameObject>();
		
		result.AddRange( m_PullDownButton.GetFocusObjList() );
		
		foreach( var bar in m_BarList ){
			result.Add( bar.gameObject );
		}
		
		result.AddRange( m_BarPageCtrl.GetFocusObjList() );
		
		result.Add( m_BackButtonLabel.transform.parent.gameObject );
		
		return result;
	}

	//-------------------------------------------------------------------------
	// フォーカスの隣接関係を追加.
	public void AddFocusEle(){
		// ページ関連.
		m_FocusCom.disableDefaultLRMove = true;
		GameObject right = null;
		GameObject left = null;
		// Links bars in a horizontal chain: bar 0's left neighbour is the pull-down button, the
		// last bar's right neighbour is the page left arrow, and the others link to adjacent bars;
		// the last two slots stay null. Default left/right movement is turned off, so only these
		// links apply.
		for( int i = 0; i < m_BarList.Count; ++i ){
			if( i > 0 ){
				left = m_BarList[i-1].gameObject;
			}
			else{
				left = m_PullDownButton.ButtonObj;
			}
			if( i < m_BarList.Count-1 ){
				right = m_BarList[i+1].gameObject;
			}
			else{
				right = m_BarPageCtrl.LeftArrowObject;
			}
			m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
				m_BarList[i].gameObject
				, left
				, right
				, null
				, null ) );
		}
		// Each of the three page controls links back to the last bar and forward to the back
		// button, while its last two neighbours cycle among left arrow, page input and right
		// arrow.
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
			m_BarPageCtrl.LeftArrowObject
			, m_BarList[9].gameObject
			, m_BackButtonLabel.transform.parent.gameObject
			, m_BarPageCtrl.PageInputObject
			, m_BarPageCtrl.RightArrowObject ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
			m_BarPageCtrl.PageInputObject
			, m_BarList[9].gameObject
			, m_BackButtonLabel.transform.parent.gameObject
			, m_BarPageCtrl.RightArrowObject
			, m_BarPageCtrl.LeftArrowObject ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(
			m_BarPageCtrl.RightArrowObject
			, m_BarList[9].gameObject
			, m_BackButtonLabel.transform.parent.gameObject
			, m_BarPageCtrl.LeftArrowObject
			, m_BarPageCtrl.PageInputObject ) );
	}

}
