/*
 * Runs the friend list menu. Awake localizes the labels, hides the notification and help book
 * buttons when they do not apply, and builds an empty-list bar. The Start coroutine fetches the
 * friend list, then builds a fixed pool of bars, the sort pull-down, the click and page callbacks,
 * and keyboard focus. m_FriendInfos keeps the fetched order, and m_SortIndex maps each display
 * position to an index in it. UpdateBar copies the current page's entries into the pooled bars.
 * Child windows hide this panel, and their callbacks either reactivate it or call
 * FriendManager.AllDelete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FriendMenuExec : UiPanelControl {


	/**
	 * 定数
	 */
	private const int SORT_ENTRY		= 0;
	/// <summary>
	/// These ids, with SORT_ENTRY at 0, equal the positions of the labels added in
	/// CreatePullDownSortBar, which is how a picked label becomes a sort id.
	/// </summary>
	private const int SORT_LAST_LOGIN	= 1;
	private const int SORT_NAME 		= 2;
	private const int SORT_LV_ASCENDING	= 3;
	private const int SORT_LV_DESCENDING= 4;
	private const int SORT_JOB			= 5;

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UILabel m_NotificationsButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_FriendCountLabel;
	[SerializeField] private UILabel m_CharacterLabel;
	[SerializeField] private UILabel m_LastLoginLabel;
	[SerializeField] private BarPageControl m_BarPageCtrl;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

	private List<FriendBar> m_BarList     = null;
	private GameObject		m_BarPrefab   = null;
	private FriendBar		m_SelectBar   = null;
    /// <summary>
    /// Nullable so UpdateBar can tell "nothing selected" apart from a selected friend.
    /// </summary>
    private FriendInfo?		m_SelectInfo  = null;
	private FriendInfo[]	m_FriendInfos = null;
	/// <summary>
	/// Display position to index in m_FriendInfos; InfoUpdate fills it with the identity order and
	/// SortFriendList rewrites it.
	/// </summary>
	private int[]			m_SortIndex   = null;

	private int m_SelectPlayerNo = 0;
	private int m_FriendNum      = 0;
	private int m_CurrentSortId  = 0;
	
	/// <summary>
	/// Both the number of pooled bars and the friends per page, so page n shows entries (n-1)*20 up
	/// to (n-1)*20+19.
	/// </summary>
	private int MAX_BAR_COUNT    = 20;
	
	private UIFocusableComponent m_FocusCom = null;

	[SerializeField] private PullDownListButton m_SortPullDownButton = null;
	
	// ヘルプブックボタン
	[SerializeField] private GameObject m_helpBookButton;
	// ヘルプブック要素
	private HelpBookElement helpBookElement;

	// なし用のバー
	private NoneBar noneBar = null;

	public int FriendNum {
		get { return m_FriendNum; }
	}

	protected override void Awake ()
	{
		base.Awake ();

		m_TitleLabel.text          		= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_TEXT );
		m_SearchButtonLabel.text   		= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_SEARCH_MENU );
		m_FriendCountLabel.text    		= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_NOW_COUNT_TEXT );
		m_NotificationsButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_NOTICE );
		m_CloseButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_CLOSE );
		m_CharacterLabel.text 			= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_CHARA_NAME );
		m_LastLoginLabel.text  			= StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_LAST_LOGIN );

		// Hides the parent button object of the notification label, not just the label.
		if(!GameSystemBase.IsEnablePushNotifications) {
			m_NotificationsButtonLabel.transform.parent.gameObject.SetActive(false);
		}

		// Find returns a nullable entry, and a help book is looked up only when that entry exists
		// and is enabled.
		var data = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.FriendMenuExec);
		if(data != null) {
			var data2 = data.Value;
			if(data2.isEnable) {
				this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data2.help_book_id);
			}
		}

		m_BarList 	 = new List<FriendBar>();
		m_BarPrefab  = Resources.Load<GameObject>("Prefabs/Friend/FriendBar");
		
		UIGrid panel = m_ScrollBarPanel.BarRoot;
		// The empty-list bar is sized to one grid cell so it sits where the first friend bar
		// would.
		noneBar = NoneBar.Create(m_ScrollBarPanel.BarRoot.transform, panel.cellWidth, panel.cellHeight, StringTable.GetStringTable(StringTable.TableData.ST_FRIEND_UNREGISTERED));

		// Without a help book its button is hidden and the close button is moved to x = 0.
		if(helpBookElement == null) {
			m_helpBookButton.SetActive(false);
			UIExtension.SetLocalPosX(m_CloseButtonLabel.transform.parent, 0.0f);
		}

		noneBar.gameObject.SetActive(false);
	}

	IEnumerator Start ()
	{
		// 初期表示情報取得
		yield return InfoUpdate();

		// バー生成
		CreateBar();

		// 並び替えリスト作成
		CreatePullDownSortBar();

		m_ScrollBarPanel.BarClickFunc = ( bar => ClickBar( bar ) );

		m_BarPageCtrl.UpdateFunc      = ( page => UpdateBar() );
		
		UpdateBar();
		
		// Runs last because the focus list reads the pooled bars, the sort pull-down and the page
		// controls built above.
		SetFocus();
	}

	// かっこいいコール用
	public static FriendMenuExec Create()
	{
		return CommonApiBase.CreateUi( "TomoSanMenu", "FriendMenu" ).GetComponent<FriendMenuExec>();
	}

	IEnumerator InfoUpdate()
	{
		// Both arrays are cleared before the request and refilled only inside the callback.
		CommonUtilBase.CreateConnectDialog();
		m_FriendInfos = null;
		m_SortIndex   = null;
		yield return CommonApi.ListingFriend( ( info => {
			m_FriendInfos = info;

			m_FriendNum  = m_FriendInfos.Length;
			
			m_SortIndex = new int[m_FriendNum];
			for( int i = 0; i < m_SortIndex.Length; i++ )
			{
				m_SortIndex[i] = i;
			}

			// 人数カウンタ更新
			m_FriendCountLabel.text =
				StringTable.GetStringTable(StringTable.TableData.ST_FRIEND_NOW_COUNT_TEXT) +
				"：" + m_FriendNum.ToString().PadLeft(3, ' ') +
				"／" + FriendManager.FRIEND_MEMBER_MAX;

		}), true );
		// 取得時刻記録
		FriendManager.m_inst.infoGetTime = DateTime.Now;
		CommonUtilBase.DeleteConnectDialog();

		// バーページ更新
		m_BarPageCtrl.CalcMaxPage(m_FriendNum, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
	}

	// バーを生成
	private void CreateBar()
	{
		FriendBar friendBar = null;
		
		// The pool is built once and reused for every page and sort; UpdateBar only rebinds and
		// toggles the bars.
		for( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
			friendBar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<FriendBar>();
			
			m_BarList.Add( friendBar );

			// Lets a drag that starts on a bar scroll the shared draggable panel.
			UIDragPanelContents content = friendBar.gameObject.AddComponent<UIDragPanelContents>();
			content.draggablePanel = m_ScrollBarPanel.draggablePanel;
			
			m_ScrollBarPanel.AddBar( friendBar.gameObject );
		}

		// Repositioned once after all bars are added so the grid lays them out together.
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	// 並び替えバー生成
	public void CreatePullDownSortBar()
	{
		List<string> catNameList = new List<string>();
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_SORT_ENTRY ) );
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_FRIEND_LAST_LOGIN ) );
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_SORT_NICKNAME ) );
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_SORT_LV_ASCENDING ) );
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_SORT_LV_DESCENDING ) );
		catNameList.Add( StringTable.GetStringTable( StringTable.TableData.ST_SORT_JOB ) );
		m_SortPullDownButton.Init ( catNameList, (string labelName) => {
			// The label's position in the list is the sort id; a label that matches nothing gives
			// -1 and is ignored.
			int sortId =  catNameList.FindIndex( (string str) => (str == labelName) );
			if( 0 <= sortId )
			{
				SortFriendList( sortId );
			}
		});
	}

	// バーを更新
	private void UpdateBar()
	{
		int friendIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		
		for( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
            // Every bar is unhighlighted first because pooled bars keep their colour from the
            // previous page.
            m_BarList[i].ChangeColor(false);

			int index = friendIndex + i;
			// Slots past the last friend are hidden; on page 2 with 25 friends, slots 5 to 19 are
			// hidden.
			if( m_FriendNum <= index )
			{
				m_BarList[i].gameObject.SetActive( false );
				continue;
			}
			
			m_BarList[i].gameObject.SetActive( true );

			if( m_SelectInfo != null)
			{
				// Highlights by inCharaNo, so the selected friend stays marked whenever its page
				// is shown.
				if( m_SelectInfo?.inCharaNo == m_FriendInfos[m_SortIndex[index]].inCharaNo )
				{
					m_BarList[i].ChangeColor(true);
				}
			}
			
			m_BarList[i]._FriendInfo = m_FriendInfos[m_SortIndex[index]];
		}
		
		m_ScrollBarPanel.ScrollReset();

		// The empty-list bar shows only when there are no friends.
		noneBar.gameObject.SetActive((m_FriendNum <= 0));
	}
	
	private void ClickBar( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}
		else
		{
			FriendBar bar = obj.GetComponent<FriendBar>();
			
			if( bar == null )
			{
				return;
			}
			else
			{
				// Unhighlights the previous choice before the new bar and its info replace it.
				if( m_SelectBar != null )
				{
					m_SelectBar.ChangeColor(false);
				}
				m_SelectInfo = bar._FriendInfo;
				m_SelectBar  = bar;
			}

			// 前に選択したメニューの再選択防止
			m_SelectBar.ChangeColor(true);

			// A Back result shows this menu again; any other result tears down the whole friend
			// UI.
			FriendProfileExec.Create( (result) => {
				if( result == FriendManager.Result.Back ) {
					gameObject.SetActive(true);
					return;
				}
				FriendManager.m_inst.AllDelete();
			}, m_SelectBar._FriendInfo );

			// This panel is hidden after the profile window is created, and the callback above
			// brings it back.
			gameObject.SetActive(false);
		}
	}

    public override void OnChildClick( GameObject component )
	{
        string name = component.name;
        // The close button is matched by object identity, and the other buttons by their
        // GameObject name.
        if ( component == m_CloseButtonLabel.transform.parent.gameObject )
        {
			FriendManager.m_inst.AllDelete();
		}
		else if( name == "SearchButton" )
		{
            gameObject.SetActive(false);
            // The current friend array is handed to the search window.
            FriendSearchExec.Create((GameConstants.WindowResult res) =>
            {
                if (res == GameConstants.WindowResult.Back)
                {
                    gameObject.SetActive(true);
                    return;
                }
                FriendManager.m_inst.AllDelete();
            }, m_FriendInfos);
        }
        else if( name == "Notice" ) {
            gameObject.SetActive(false);
            FriendPushNotifications.WindowController controller = new FriendPushNotifications.WindowController();
            controller.Initialize((GameConstants.WindowResult result) => {
                // Unlike the other child windows, here only Close tears down the friend UI, and
                // any other result reactivates this menu.
                if(result == GameConstants.WindowResult.Close) {
                    FriendManager.m_inst.AllDelete();
                    return;
                }
                gameObject.SetActive(true);
            });
            controller.CreateMainWindow();
        }
        else if(name == "HelpBookButton") {
            OnClickHelpBook();
        }
	}

	/** ドキュメントボタンクリック処理 */
	private void OnClickHelpBook() {
		// Guards the case where Awake found no help book and hid the button.
		if(helpBookElement == null) {
			return;
		}

		gameObject.SetActive(false);
		HelpContentExec.Create( (bool res) => { gameObject.SetActive(true); }, helpBookElement );
	}

	private void SortFriendList( int _sortId )
	{
		// Picking the active sort again does nothing; at first the active sort is 0, so choosing
		// "entry" first is a no-op.
		if( m_CurrentSortId == _sortId )
			return;

		// The selection is dropped because the selected friend may move to another page.
		m_SelectInfo    = null;
		m_SelectBar     = null;
		m_SelectPlayerNo = 0;

		// Sorts a copy so m_FriendInfos keeps the fetched order that m_SortIndex points into.
		List<FriendInfo> infoList = new List<FriendInfo>(m_FriendInfos);

		int sortId = m_CurrentSortId = _sortId;
		m_BarPageCtrl.NowPage = 1;

		switch( sortId )
		{
			case SORT_ENTRY:
				break;

			case SORT_LAST_LOGIN:
				infoList.Sort((a, b) => {
					// Higher inLogined values come first, and ties are ordered by later login_date
					// first.
					int c = b.inLogined.CompareTo(a.inLogined);
					if(c == 0) {
						c = b.login_date.CompareTo(a.login_date);
					}
					return c;
				});
				break;

			case SORT_NAME:
				infoList.Sort((a, b) => {
					// Ordinal comparison orders names by character code, not by culture rules.
					return String.CompareOrdinal(a.inCharaName, b.inCharaName);
				});
				break;

			case SORT_LV_ASCENDING:
				infoList.Sort((a, b) => {
					return a.inLevel - b.inLevel;
				});
				break;

			case SORT_LV_DESCENDING:
				infoList.Sort((a, b) => {
					return b.inLevel - a.inLevel;
				});
				break;

			case SORT_JOB:
				infoList.Sort((a, b) => {
					return a.inJobNo - b.inJobNo;
				});
				break;
		}

		for( int i = 0; i < m_FriendNum; i++ )
		{
			// Inverts the sort. With levels A=5, B=2, C=9 ascending, infoList is B,A,C, which
			// gives m_SortIndex[1]=0, [0]=1 and [2]=2, so the display reads B,A,C.
			m_SortIndex[infoList.IndexOf(m_FriendInfos[i])] = i;
		}

		// バー更新
		UpdateBar();
	}

	public override void OnBackKey()
	{
		// Back only closes the friend UI when no overlay panel is open.
		if( !OverlayUiPanelControl.isExist )
		{
			FriendManager.m_inst.AllDelete();
		}
	}

	/**
	 * フォーカスの設定
	 */
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		AddFocusEle();
		
		// Cancel moves focus to the close button instead of closing the menu.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
		};
	}

	/**
	 * フォーカスさせる要素のリストを取得
	 */
	public List<GameObject> GetFocusObjList()
	{
		// Order matters: search button, sort pull-down, bars, page controls, then the close
		// button.
		List<GameObject> focusObjList = new List<GameObject>();
		
		focusObjList.Add ( m_SearchButtonLabel.transform.parent.gameObject );
		
		focusObjList.AddRange ( m_SortPullDownButton.GetFocusObjList() );

		foreach( FriendBar bar in m_BarList )
		{
			focusObjList.Add( bar.gameObject );
		}
		
		focusObjList.AddRange ( m_BarPageCtrl.GetFocusObjList() );
		
		focusObjList.Add ( m_CloseButtonLabel.transform.parent.gameObject );
		
		return focusObjList;
	}
	
	public void AddFocusEle()
	{
		// Left and right movement is disabled, so bars move only through the links added below.
		m_FocusCom.disableDefaultLRMove = true;
		GameObject bar_1Obj             = null;
		for( int i = 0; i < m_BarList.Count; i++ )
		{
			if( i > 0 )
			{
				bar_1Obj = m_BarList[i - 1].gameObject;
			}
			else
			{
				// The first bar links back to the sort button, and the last bar links on to the
				// page's left arrow.
				bar_1Obj = m_SortPullDownButton.ButtonObj;
			}
			GameObject bar_2Obj = null;
			if( i < m_BarList.Count - 1 )
			{
				bar_2Obj = m_BarList[i + 1].gameObject;
			}
			else
			{
				bar_2Obj = m_BarPageCtrl.LeftArrowObject;
			}
			
			m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BarList[i].gameObject, bar_1Obj, bar_2Obj, null, null ) );
		}

		// The three page controls each link back to the last bar and on to the close button, and
		// they cycle among themselves through the last two slots.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_BarList[MAX_BAR_COUNT-1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.PageInputObject, m_BarPageCtrl.RightArrowObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_BarList[MAX_BAR_COUNT-1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_BarList[MAX_BAR_COUNT-1].gameObject, m_CloseButtonLabel.transform.parent.gameObject, m_BarPageCtrl.LeftArrowObject, m_BarPageCtrl.PageInputObject));

	}
}
