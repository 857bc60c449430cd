/*
 * Shows the items attached to system mail as a paged list of item bars, filtered by category or by
 * a sort/filter setting, with a detail panel for the selected bar. Awake builds the per-category
 * lists, the fixed pool of bars and the detail window. Start wires the category pull-down, runs
 * InfoUpdate to fetch inventory and mail, and then builds controller focus. InfoUpdate turns mail
 * attachments into ShopBoxItemInfo entries, sorts and numbers them, and files each into its
 * category lists. UpdateBar copies one page of the current list onto the bars and restores the
 * selection by id. Closing destroys the detail window and this window, optionally refreshing voice
 * and emotion data first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ShopBoxWindow : UiPanelControl
{
	/// <summary>
	/// Display categories. Awake creates one list per value below MAX, so MAX only serves as the
	/// count. ListCategory never fills SORT_FILTER; that view uses m_filteredList instead.
	/// </summary>
	enum ItemKind
	{
		ALL = 0,
		USE,
		WEAPON,
		CLOTH,
		COLLECT,
		AVA_WEAPON,
		AVA_CLOTH,
		SORT_FILTER,
		MAX,
	}

	[SerializeField]
	UILabel	m_TitleLabel = null;

	[SerializeField]
	UILabel m_CloseButtonLabel = null;

	[SerializeField]
	UILabel m_CategoryTextLabel = null;

	[SerializeField]
	BarPageControl m_BarPageCtrl = null;

	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel = null;

	[SerializeField]
	PullDownListButton m_PullDownButton = null;

	//使用品マニュアルボタン 
	[SerializeField]
	GameObject m_helpBookButton = null;
	HelpBookElement helpBookElement = null;

	/// <summary>
	/// One displayable entry. id must tell bars apart, because the selection is restored by
	/// comparing ids.
	/// </summary>
	public struct ShopBoxItemInfo
	{
		public ItemElement element;
		public int item_count;
		public long mail_id;
		public string id;
		public DateTime timeStamp;
		/// <summary>
		/// 1-based position in InfoUpdate's time-ordered list, passed to the sort/filter as the
		/// item's order. The constructor leaves it 0 until numbering.
		/// </summary>
		public int index;

		public ShopBoxItemInfo( ItemElement ele,int cnt,long in_mail_id,string in_id,DateTime in_time_stamp )
		{
			this.element = ele;
			this.item_count = cnt;
			this.mail_id = in_mail_id;
			this.id = in_id;
			this.timeStamp = in_time_stamp;
			this.index = 0;
		}
	}
	/// <summary>
	/// Per-category lists. Every entry is in ALL, and at most one other list holds the same entry.
	/// </summary>
	CompactDictionary<ItemKind, List<ShopBoxItemInfo>> m_ItemDic = null;

	/// <summary>
	/// Item bars per page. CreateBar makes one extra bar beyond this for the "more items" notice.
	/// </summary>
	private int MAX_BAR_COUNT = 10;

	/// <summary>
	/// Page cap, replaced in Awake by the PAGE_COUNT constant when present. Together with
	/// MAX_BAR_COUNT it limits how many items can be paged through.
	/// </summary>
	private int MAX_PAGE_COUNT = 20;

	/// <summary>
	/// True while data is fetched or the window is closing. OnChildClick ignores its buttons
	/// meanwhile.
	/// </summary>
	public bool isUpdatingInfo { get; protected set; }
	
	ItemKind m_NowDispKind = ItemKind.ALL;

	CompactDictionary<ItemKind, string> m_CatNameDic = null;

	List<ShopBoxItemBar> m_BarList = null;
	GameObject m_BarPrefab = null;

	/// <summary>
	/// Selection is kept as the entry, not the bar, so UpdateBar can find it again by id after a
	/// refresh or category change.
	/// </summary>
	ShopBoxItemInfo? m_SelectItemInfo = null;
	ShopBoxItemBar m_SelectBar = null;
	UIFocusableComponent m_FocusCom = null;
	ShopBoxDetailWindow m_Detail = null;

	/// <summary>
	/// Index range of the bars inside the focus list, filled by GetFocusObjList. The start is
	/// inclusive and the end exclusive; both stay -1 until then.
	/// </summary>
	int bar_list_count_start = -1;
	int bar_list_count_end = -1;

	public static ShopBoxWindow  Create()
	{
		// The window is built from its prefab and its z position reset to 0.
		ShopBoxWindow 	instance = CommonApiBase.CreateUi ("WindowPrefab/1102.ShopBoxWindow/ShopBoxWindow", "ShopBoxWindow").GetComponent<ShopBoxWindow> ();
		instance.transform.SetLocalPosZ (0.0f);

		return instance;
	}

	protected override void Awake()
	{
		base.Awake();

		// Every list is created up front, so lookups such as m_ItemDic[m_NowDispKind] never miss a
		// key.
		m_ItemDic = new CompactDictionary<ItemKind, List<ShopBoxItemInfo>>();

		for( int i = 0; i < ( int )ItemKind.MAX; ++i )
		{
			m_ItemDic.Add( (ItemKind)i, new List<ShopBoxItemInfo>() );
		}

		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.TABLE_77_9 );// ITEM BOX
		m_CategoryTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TABLE_77_0013 );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TABLE_77_0016 );

		// Insertion order here is the order Start passes the names to the pull-down.
		m_CatNameDic = new CompactDictionary<ItemKind, string>();
		m_CatNameDic.Add( ItemKind.ALL, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0001 ) );
		m_CatNameDic.Add( ItemKind.USE, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0002 ) );
		m_CatNameDic.Add( ItemKind.WEAPON, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0003 ) );
		m_CatNameDic.Add( ItemKind.CLOTH, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0004 ) );
		m_CatNameDic.Add( ItemKind.COLLECT, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0005 ) );
		m_CatNameDic.Add( ItemKind.AVA_WEAPON, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0014 ) );
		m_CatNameDic.Add( ItemKind.AVA_CLOTH, StringTable.GetStringTable( StringTable.TableData.TABLE_77_0_0015 ) );


		m_CatNameDic.Add( ItemKind.SORT_FILTER, StringTable.GetStringTable( StringTable.TableData.TABLE_COMMON_SORT_FILTER ) );
		// Settings come from stored values, so the last sort/filter choice is used again on the
		// next open.
		m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.ShopBox );

		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort (GameConstants.USE_NEW_SORT_FILTER_SHOPBOX);

		m_BarList = new List<ShopBoxItemBar>();
		m_BarPrefab = ( GameObject ) Resources.Load( "WindowPrefab/1404.ShopBox/ShopBoxItemBar_Ver2" );

		// The detail window is created before CreateBar and before any UpdateBar, which show, hide
		// and fill it.
		m_Detail = ShopBoxDetailWindow.Create( this );

		CreateBar();

		//バーを切り替える
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			if( m_SelectBar != null )
			{
				m_SelectBar.ChangeColor( false );
				m_SelectBar = null;
			}

			m_SelectItemInfo = null;
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = ( obj ) => { ClickBar( obj ); };

		m_filteredList = new List<ShopBoxItemInfo>();

		var constTable = GlobalResources.GLOBAL_RESOURCES.constData;

		var constData = constTable.Find ("PAGE_COUNT");
		if (constData != null) {
			// Int32.Parse throws on a value that is not an integer, which would stop the rest of
			// Awake.
			MAX_PAGE_COUNT = Int32.Parse (constData.value [0]);
		}
		
		//使用品マニュアルボタンのデータが存在するかどうかチェック 
		var inviteData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.ShopBoxWindow );
		// The manual button stays visible only if an enabled invite entry exists and its help book
		// id resolves to data.
		if( inviteData.HasValue && inviteData.Value.isEnable )
		{
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( inviteData.Value.help_book_id );
		}

		if( helpBookElement == null )
		{
			m_helpBookButton.SetActive( false );
		}
	}

	/// <summary>
	/// Runs as a coroutine. The focus setup waits until InfoUpdate has filled the bars and detail.
	/// </summary>
	IEnumerator Start()
	{
		isUpdatingInfo = true;

		List<string> catNameList = new List<string> ();
		foreach (string str in m_CatNameDic.Values) {
			catNameList.Add (str);
		}

		m_PullDownButton.Init (catNameList, (str) =>
		{
			// The pull-down reports the chosen label text, so the kind is found by matching names
			// back. A text with no match falls back to ALL.
			ItemKind itemKind = ItemKind.ALL;
			foreach( var pair in m_CatNameDic.GetEnumerable() )
			{
				if( pair.Value == str )
				{
					itemKind = pair.Key;
					break;
				}
			}

			// Choosing the sort/filter entry opens the settings window rather than switching
			// lists. The list is rebuilt when that window reports back.
			if( m_useNewFilterSort && itemKind == ItemKind.SORT_FILTER )
			{
				m_NowDispKind = itemKind;
				SortFilterClick();
				return;
			}

			ChangeCategory( itemKind );
		} );

		m_PullDownButton.disableDefaultLR = true;
		// Allowing the same entry to be picked again lets the user reopen the sort/filter window
		// while it is already the current view.
		m_PullDownButton.PermitSameSelect = m_useNewFilterSort;		

		yield return InfoUpdate();

		 
		SetFocus(); 


		isUpdatingInfo = false;
	}

	/// <summary>
	/// Pages are counted from at most MAX_BAR_COUNT * MAX_PAGE_COUNT items. With 10 and 20, 205
	/// items gives 205/10 = 20 &gt;= 20, so the count becomes 200 and 20 pages. 199 items stays as
	/// is. The current page is then pulled back if it now lies past the last page.
	/// </summary>
	private void CalcMaxPage(int itemCount)
	{
		if (itemCount / MAX_BAR_COUNT >= MAX_PAGE_COUNT)
		{
			itemCount = MAX_BAR_COUNT * MAX_PAGE_COUNT;
		}
		m_BarPageCtrl.CalcMaxPage(itemCount, MAX_BAR_COUNT);
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
	}

	public IEnumerator InfoUpdate()
	{
		// The whole list is rebuilt from the server on each call. Filing starts from empty lists,
		// so repeated calls do not duplicate entries.
		MailInfo[] mailInfos = null;

		isUpdatingInfo = true;

		//---------------------------------通信準備-------------------------------------------
		CommonUtil.CreateConnectDialog();

		//アイテムのリストをすべて削除して念の為初期化。 
		foreach( var itemList in m_ItemDic.Values )
		{
			itemList.Clear();
		}
		//------------------------------------------------------------------------------------

		//--------------------------------Web情報取得-----------------------------------------
		//	アイテムリストを取得
		yield return CommonApi.GetInventoryItemListStart( ( obj ) =>
		{
			m_Detail.Bags = obj.inBag;
		} );

		// Starts as an empty array, so the loop below does nothing if the mail callback never sets
		// it.
		mailInfos = new MailInfo[0];

		//	お知らせを取得
		yield return CommonApi.MailLoadListStart( ( MailInfo[] dst, bool isRestExist ) => 
		{
			mailInfos = dst;
			// Tells UpdateBar the server has more mail than was returned, which shows the "more
			// items" bar on the last page.
			m_isRestExist = isRestExist;
		}, MailGroup.SYSTEM );
		//------------------------------------------------------------------------------------


		List<ShopBoxItemInfo> newArrivals = new List<ShopBoxItemInfo>();
		MailInfo[] mails = mailInfos;

		for( int mailIndex = 0; mailIndex < mails.Length;++mailIndex )
		{
			MailInfo mail = mails[mailIndex];
			ItemElement element = null;

			// Mails without an attachment, with an unknown item number or with a count of zero or
			// less produce no entry.
			if( mail.appended_item_no <= 0 )
				continue;

			element = GlobalResources.GLOBAL_RESOURCES.itemData.find( mail.appended_item_no );

			if( element == null || mail.appended_item_count <= 0 )
				continue;

			//スタック可能なアイテムはまとめて追加する
			if( element.maxStack > 1 )
			{
				// Stackable items are merged by item number. The entry from the first such mail
				// keeps its count, mail id and id; a later mail only replaces its timeStamp.
				RegistNewArrivalsItem( ref newArrivals, 
					new ShopBoxItemInfo( element, mail.appended_item_count, mail.mail_no, mail.mail_no.ToString(), mail.create_time ) );
				continue;
			}

			//複数付加されているアイテムは一個ずつ追加する
			for( int addCount = 0; addCount < mail.appended_item_count; ++addCount )
			{
				// Non-stackable items become one entry per unit, with ids like "123_0", "123_1" so
				// each bar can be told apart when restoring the selection. They are added directly,
				// without the merge by item number, so every unit is kept.
				newArrivals.Add( 
					new ShopBoxItemInfo( element, 1, mail.mail_no, mail.mail_no + "_" + addCount, mail.create_time ) );
			}
		}

		// Oldest first by creation time, and the lower mail number first on equal times.
		newArrivals.Sort( ( ShopBoxItemInfo obj1, ShopBoxItemInfo obj2 ) => 
		{
			int returnValue = 0;

			if( obj1.timeStamp < obj2.timeStamp )
			{
				returnValue = -1;
			}
			else if( obj1.timeStamp > obj2.timeStamp )
			{
				returnValue = 1;
			}
			else if( obj1.mail_id < obj2.mail_id )
			{
				returnValue = -1;
			}
			else if( obj1.mail_id > obj2.mail_id )
			{
				returnValue = 1;
			}

			return returnValue;
		} );

		//並び順の番号を振る
		{
			// ShopBoxItemInfo is a struct and the list indexer returns a copy. Each entry is
			// copied, changed and written back, or the index would be lost.
			int index = 1;

			for( int i = 0; i < newArrivals.Count; ++i )
			{
				var ele = newArrivals[i];
				ele.index = index;
				newArrivals[i] = ele;
				index++;
			}
		}

		// Filing happens after sorting and numbering, so every category list keeps the same time
		// order and the same index values.
		foreach( var info in newArrivals )
		{
			ListCategory( info );
		}

		isUpdatingInfo = false;

		CommonUtil.DeleteConnectDialog();

		// In the sort/filter view the settings are reloaded and the filtered list rebuilt, which
		// resets to page 1. Other views keep the current page, clamped by CalcMaxPage.
		if( m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER )
		{
			ChangeSortFilter( SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.ShopBox ) );
		}
		else
		{
			CalcMaxPage( m_ItemDic[m_NowDispKind].Count );
			UpdateBar();
		}

		yield return null;
	}

	/// <summary>
	/// Linear search by item number. The struct is copied and written back for the same reason as
	/// the numbering loop in InfoUpdate.
	/// </summary>
	void RegistNewArrivalsItem( ref List<ShopBoxItemInfo> newArrivals, ShopBoxItemInfo item )
	{
		for( int i = 0; i < newArrivals.Count; ++i )
		{
			if( newArrivals[i].element.itemNo == item.element.itemNo )
			{
				var ele = newArrivals[i];
				ele.timeStamp = item.timeStamp;
				newArrivals[i] = ele;
				return;
			}
		}

		newArrivals.Add( item );
	}

	void ListCategory( ShopBoxItemInfo info )
	{
		m_ItemDic[ItemKind.ALL].Add( info );

		// Manual books go to the USE list. Any kind without a case is listed only under ALL.
		var kind = ( ItemElement.NewItemKind ) info.element.itemKind;
	
		switch( kind )
		{
		case ItemElementBase.NewItemKind.ManualBook:
			m_ItemDic[ItemKind.USE].Add( info );
			break;

		case ItemElement.NewItemKind.WEAPON:
			m_ItemDic[ItemKind.WEAPON].Add( info );
			break;

		case ItemElement.NewItemKind.ARMOR:
			m_ItemDic[ItemKind.CLOTH].Add( info );
			break;

		case ItemElement.NewItemKind.COLLECT:
			m_ItemDic[ItemKind.COLLECT].Add( info );
			break;

		case ItemElement.NewItemKind.AVA_WEAPON:
			m_ItemDic[ItemKind.AVA_WEAPON].Add( info );
			break;

		case ItemElement.NewItemKind.AVA_ARMOR:
			m_ItemDic[ItemKind.AVA_CLOTH].Add( info );
			break;
		}
	}

	/// <summary>
	/// Picking the category already shown does nothing, so the page is not reset.
	/// </summary>
	void ChangeCategory( ItemKind kind )
	{
		//ふるまい 
		//押されたカテゴリボタンによって、表示するアイテム辞書を変更する
		
		if( m_NowDispKind == kind )
			return;
		
		m_NowDispKind = kind;
		m_BarPageCtrl.NowPage = 1;
		CalcMaxPage( m_ItemDic[m_NowDispKind].Count );
		UpdateBar();
	}

	ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	void ChangeSortFilter( ItemSortFilterWindow.SortFilterSettings settings )
	{
		// The label is set after the rebuild, so it shows the settings that were applied.
		m_sortFilterSettings = settings;

		CreateFilterList();
		m_BarPageCtrl.NowPage = 1;
		CalcMaxPage( m_filteredList.Count );
		UpdateBar();

		m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText( m_sortFilterSettings );
	}

	private bool m_useNewFilterSort;
	private List<ShopBoxItemInfo> m_filteredList;

	/// <summary>
	/// Builds MAX_BAR_COUNT + 1 hidden bars once, and UpdateBar reuses them for every page.
	/// </summary>
	private void CreateBar()
	{
		for( int i = 0; i < MAX_BAR_COUNT + 1; ++i )
		{
			ShopBoxItemBar bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<ShopBoxItemBar>();

			// Drags that start on a bar move the scroll panel the bars sit in.
			UIDragPanelContents dragContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar( bar.gameObject );
			bar.gameObject.SetActive( false );
			m_BarList.Add( bar );
		}

		//最後のバーは残りのアイテムがあることを示す表示に使う
		m_BarList[ MAX_BAR_COUNT ].ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
		m_BarList[ MAX_BAR_COUNT ].ItemNameLabel.text = StringTable.GetStringTable( StringTable.TableData.ERROR_0961 );
		m_BarList[ MAX_BAR_COUNT ].SetOffMode();

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	void CreateFilterList()
	{
		//フィルタリングを実行し、抽出済リストを作る
		List<SortFilterUtil.SortItemInfo> filtered_list = new List<SortFilterUtil.SortItemInfo>();

		//アイテムリストのうち、アタッチ時に作った物をfilterにかける 
		foreach( var item in m_ItemDic[ItemKind.ALL] )
		{
			// The entry itself goes along as metadata, so the sorted and filtered result can be
			// turned back into ShopBoxItemInfo values.
			filtered_list.Add( new SortFilterUtil.SortItemInfo(item.index, item.element, item) );
		}

		SortFilterUtil.ExecFilterSort( ref filtered_list, m_sortFilterSettings );

		//アイテムリストを初期化して新しくリスト作成
		m_filteredList.Clear();

		foreach( var item in filtered_list )
		{

			// Results whose metadata is not a ShopBoxItemInfo are skipped.
			ShopBoxItemInfo? item_info = item.metaData as ShopBoxItemInfo?;
			if (item_info!=null) {
				m_filteredList.Add(item_info.Value);
			}

		}
	}

	private bool m_isRestExist = false;
	List<GameObject> focusList = null;
	List<GameObject> pageCtrlList = null;
	List<GameObject> detailList = null;
	GameObject receipt_button = null;

	/// <summary>
	/// Fills the first MAX_BAR_COUNT bars from the current page. For page 3 with 10 bars the offset
	/// is 20, so items 20 to 29 are shown and bars past the end of the list are hidden.
	/// </summary>
	private void UpdateBar()
	{
		List<ShopBoxItemInfo> drawList = m_ItemDic[m_NowDispKind];

		if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER)
			drawList = m_filteredList;

		//詳細画面を表示する
		if( !m_Detail.gameObject.activeInHierarchy )
		{
			m_Detail.gameObject.SetActive( true );
		}

		int pageOffset = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		int listIndex = 0;
		bool isSelectExist = false;
		bool isDetailHidden = false;

		for (int index = 0; index < this.MAX_BAR_COUNT; index++)
		{
			listIndex = pageOffset + index;
			if (listIndex < drawList.Count)
			{
				bool isSelected = (m_SelectItemInfo.HasValue) ? ( m_SelectItemInfo.Value.id == drawList[listIndex].id ) : false ;

				m_BarList[index].ShopItemInfo = drawList[listIndex];
				this.m_BarList[index].gameObject.SetActive(true);

				//選択中の場合は更新
				if(isSelected)
				{
					// Clicking the bar that holds the stored selection again refreshes the detail
					// panel and the highlight with the new data.
					ClickBar( m_BarList[index].gameObject );
					isSelectExist = true;
				}
			}
			else if( listIndex != 0 )
			{
				// listIndex is 0 only on page 1 with an empty list. That case shows bar 0 as an
				// empty, unselectable bar and hides the detail, while other empty slots are
				// hidden.
				this.m_BarList[ index ].gameObject.SetActive( false );
			}
			else
			{
				//表示するアイテムがない場合は空のバーを表示して詳細画面を隠す
				this.m_BarList[ index ].gameObject.SetActive( true );
				this.m_BarList[ index ].SetOffMode();
				m_Detail.gameObject.SetActive( false );
				isDetailHidden = true;
				m_BarList[ index ].ChangeColor( false );
			}
		}

		//最終ページでは、表示しきれないアイテムがあることを示すバーを表示する
		bool isRestBarVisible = false;
		// The "more items" bar is checked against the ALL count even when another category is
		// shown, and only on the last page.
		if( m_BarPageCtrl.NowPage == m_BarPageCtrl.MaxPage )
		{
			int allCount = m_ItemDic[ ItemKind.ALL ].Count;
			if( allCount > MAX_BAR_COUNT * MAX_PAGE_COUNT )
			{
				isRestBarVisible = true;
			}
			else if( m_isRestExist )
			{
				isRestBarVisible = true;
			}
		}

		if( isRestBarVisible )
		{
			m_BarList[ MAX_BAR_COUNT ].gameObject.SetActive( true );
		}
		else
		{
			m_BarList[ MAX_BAR_COUNT ].gameObject.SetActive( false );
		}

		//選択中のアイテムが見つからない場合は１番上のバーを選択
		if( m_SelectItemInfo.HasValue && !isSelectExist && m_BarList[ 0 ].gameObject.activeInHierarchy )
		{
			// When a selection existed but is not on this page, the top bar is selected so the
			// detail panel still shows something.
			ClickBar( m_BarList[ 0 ].gameObject );
		}

		m_ScrollBarPanel.ScrollReset();

		// Focus links depend on which bars ended up active, so they are rebuilt after every
		// refresh.
		update_button_link( isDetailHidden );
	}

	private void ClickBar( GameObject obj )
	{
		ShopBoxItemBar component = null;

		if( obj == null )
			return;

		// The old highlight is cleared first. A click on an object without ShopBoxItemBar then
		// leaves nothing highlighted while m_SelectBar keeps the old bar.
		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor( false );
		}

		component = obj.GetComponent< ShopBoxItemBar >();

		if( component != null )
		{
			m_SelectBar = component;
			ShopBoxItemInfo info = component.ShopItemInfo;
			m_Detail.SetInfo( info );
			m_SelectItemInfo = info;

			// Off-mode bars (the empty bar and the notice bar) still pass their info to the detail
			// panel but are not highlighted.
			if( !component.IsOffMode )
			{
				m_SelectBar.ChangeColor( true );
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;

		if( name == null )
			return;

		// Ignored while data is loading or the detail panel is receiving. Otherwise it starts the
		// same closing coroutine as the back key.
		if( name == "ReceiveAllButton" )
		{
			if( isUpdatingInfo )
				return;

			if( m_Detail.isReceiving )
				return;
			
			CommonUtil.StartCoroutine( UpdateRelease() );
		}
		//マニュアルボタンが押されたか
		else if( name == "UseManual" )
		{
			if( isUpdatingInfo )
				return;

			if( m_Detail.isReceiving )
				return;

			OnClickHelpBook();
		}
	}

	// 使用品マニュアルクリック
	void OnClickHelpBook()
	{
		if( helpBookElement == null )
			return;

		//詳細非表示
		var lastVisible = m_Detail.gameObject.activeSelf;
		m_Detail.gameObject.SetActive( false );
		gameObject.SetActive( false );

		HelpContentExec helpBookDlg = HelpContentExec.Create( (bool res) => {
			//詳細表示 
			m_Detail.gameObject.SetActive( lastVisible );
			gameObject.SetActive( true );
		}, helpBookElement);
	}

	public override void OnBackKey()
	{
		// Back is ignored while an overlay panel exists.
		if( OverlayUiPanelControl.isExist )
			return;

		//ウィンドウを閉じる
		CommonUtil.StartCoroutine( UpdateRelease() );
	}

	//ウィンドウを閉じる
	public IEnumerator UpdateRelease()
	{
		isUpdatingInfo = true;

		DestroyImmediate( m_Detail.gameObject );
		gameObject.SetActive( false );

		//閉じる前にボイスリストとエモーションリストを取っておく
		var constParam = GlobalResources.GLOBAL_RESOURCES.constData.Find( "USE_ACCOUNTVOICELIST_ON_EMOTION_SETTING" );
		bool doChacheSend = false;
		if( constParam != null )
		{
			// The refresh runs only when the constant is exactly 1. Missing means no refresh, and
			// a non-integer value makes int.Parse throw.
			doChacheSend = int.Parse( constParam.value[0] ) == 1;
		}

		if( doChacheSend )
		{
			CommonUtil.CreateConnectDialog();

			if( VoiceSoundManager.GetInstance().IS_USE_VOICEACCOUNTLIST )
			{
				yield return CommonApi.AccountVoiceList( ( int[] voiceid ) =>
				{
					GlobalResources.GLOBAL_RESOURCES.voiceData.IsReleaseCheck( ref voiceid );
				} );
			}

			yield return CommonApi.AccountEmotionListRequestPacket( ( int[] emotionId ) =>
			{
				GlobalResources.GLOBAL_RESOURCES.emotionData.IsReleaseCheck( emotionId );
			} );

			CommonUtil.DeleteConnectDialog();
		}

		isUpdatingInfo = false;

		UIManager.MainUIVisible = true;

		// The window object is destroyed only after the optional requests finish and the main UI
		// is shown again.
		DestroyImmediate( gameObject );
	}

	public void SortFilterClick()
	{
		this.gameObject.SetActive( false );
		m_Detail.gameObject.SetActive( false );

		// The current settings are passed in so the window opens with them. Both panels stay
		// hidden until it returns a result.
		ItemSortFilterWindow.Create( ( ItemSortFilterWindow.SortFilterSettings ret ) =>
		{
			this.gameObject.SetActive( true );
			m_Detail.gameObject.SetActive( true );

			ChangeSortFilter( ret );
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.ShopBox );
	}

	/// <summary>
	/// Needs GetFocusObjList to have filled focusList, the bar index range, pageCtrlList and
	/// detailList. update_button_link depends on those and returns early until m_FocusCom exists.
	/// </summary>
	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		this.m_FocusCom.SetCancelButtonChange (this.m_CloseButtonLabel.transform.parent.gameObject);
		this.m_FocusCom.disableDefaultLRMove = true;

		this.m_FocusCom.defaultMoveIgnoreCond = _selobj =>
		{
			var item_index = this.focusList.IndexOf(_selobj);
			// Default movement is allowed only between bars. Any other object, or one not in the
			// list (IndexOf gives -1), relies on the explicit links from update_button_link.
			return ( this.bar_list_count_start > item_index || this.bar_list_count_end <= item_index);
		};

		this.m_FocusCom.onSubmitKeyAction = ( _submit_obj ) =>
		{
			var item_index = this.focusList.IndexOf(_submit_obj);
			// The last index in the bar range is the "more items" bar, so it is excluded. If the
			// pull-down gives 2 objects, bars span 2 to 12 and submitting on bars 2 to 11 jumps to
			// the receipt button when it is shown.
			if(_submit_obj != null && this.bar_list_count_start <= item_index && ( item_index < (this.bar_list_count_end - 1) ))
			{
				if(this.receipt_button != null && this.receipt_button.activeInHierarchy)
				{
					this.m_FocusCom.SelectObjectWithCheck( this.receipt_button );
				}
			}
		};
	}

	private void update_button_link( bool _b_dis_detail )
	{
		if( this.m_FocusCom == null )
			return;

		this.m_FocusCom.ResetItemLinkElem();
		
		// The first and last active bars, in list order. They may be the same bar, and the last
		// may be the "more items" bar.
		GameObject bar_tag_first = null;
		GameObject bar_tag_last = null;
		foreach(var item in m_BarList)
		{
			if(item == null)
				continue;
			if(item.gameObject == null)
				continue;
			if(!item.gameObject.activeInHierarchy)
				continue;
			if(bar_tag_first == null)
			{
				bar_tag_first = bar_tag_last = item.gameObject;
			}
			else
			{
				bar_tag_last = item.gameObject;
			}
		}

		GameObject close_button = this.m_CloseButtonLabel.transform.parent.gameObject;
		// These links use pageCtrlList entries 0 to 2, so the page control must provide at least
		// three focus objects. focusList[0] is the pull-down's first object.
		this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(this.pageCtrlList[1], bar_tag_last, close_button, this.pageCtrlList[2], this.pageCtrlList[0] ) );
		this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(this.pageCtrlList[2], bar_tag_first, close_button, null, this.pageCtrlList[1] ) );
		this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(close_button, this.pageCtrlList[0], this.focusList[0], this.receipt_button, null ) );
		this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(this.focusList[0], close_button, bar_tag_first, this.receipt_button, null ) );

		// With one active bar, a single link gives it both of its neighbours. Otherwise the first
		// and last bars each get one end link.
		if( bar_tag_last == bar_tag_first )
		{
			this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(bar_tag_first, this.focusList[0], this.pageCtrlList[0], null, null ) );
		}
		else
		{
			this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(bar_tag_first, this.focusList[0], null, null, null ) );
			this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(bar_tag_last, null, this.pageCtrlList[0], null, null ) );
		}

		this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(this.pageCtrlList[0], bar_tag_last, close_button, this.pageCtrlList[1], null ) );

		// The detail panel's last focus object is taken as the receipt button, and entries 1 to 3
		// as the name, i and explain buttons, so detailList needs at least four entries.
		this.receipt_button = detailList[ detailList.Count - 1 ];
		GameObject item_name = detailList[1];
		GameObject i_button = detailList[2];
		GameObject explain_button = detailList[3];

		if( this.receipt_button != null )
		{
			if( item_name != null )
			{
				this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(item_name, null, this.receipt_button, i_button, null ) );
				this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(i_button, null, this.receipt_button, explain_button, item_name ) );
				this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(explain_button, null, this.receipt_button, null, i_button ) );
			}

			// The receipt button gets a link only while it is shown, matching the
			// onSubmitKeyAction check in SetFocus.
			if( this.receipt_button.activeInHierarchy )
			{
				this.m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem(this.receipt_button, i_button, null, null, close_button ) );
			}
		}

		// With the detail hidden no bar holds an item, so focus moves to the pull-down's first
		// object.
		if( _b_dis_detail )
		{
			this.m_FocusCom.SelectObjectWithCheck( this.focusList[0] );
		}
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> tmp_list = new List<GameObject>();
		tmp_list.AddRange( m_PullDownButton.GetFocusObjList() );
		// Focus order is pull-down, bars, page controls, close button, detail objects. The bar
		// range recorded here is what the SetFocus lambdas test against.
		this.bar_list_count_start = tmp_list.Count;
		foreach(var item in m_BarList)
		{
			tmp_list.Add(item.gameObject);
		}
		this.bar_list_count_end = tmp_list.Count;
		this.pageCtrlList = this.m_BarPageCtrl.GetFocusObjList();
		tmp_list.AddRange( this.pageCtrlList );
		// focusList is the same list object as tmp_list, so the close button and detail objects
		// added after this line are also in it.
		this.focusList = tmp_list;
		tmp_list.Add( this.m_CloseButtonLabel.transform.parent.gameObject );

		this.detailList = m_Detail.GetFocusObjList();
		tmp_list.AddRange( this.detailList );

		return tmp_list;
	}
}
