/*
 * Runs the shop sell screen: the player moves items from a paged bag or garage list on the left
 * into a scrolling sell list on the right, and the screen then hands that list to a confirmation
 * window. Each change to the selection rebuilds the left list through ItemList_Create and then
 * BagItemBar_ChangePage. Each change also recomputes the total with SellItemList_SellMoneyUpdate,
 * and the total is checked against a per-sale ceiling and a ceiling on money held. Count and
 * confirmation dialogs are child windows created in Boot and destroyed in End. While one is open,
 * m_Exec records which dialog is open and Update polls it until it ends. SetManager must run
 * before Start or Boot, because both read the manager's texts and lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class ShopSellSelectWindow : UiPanelControl
{
	/// <summary>
	/// Bars on one left-hand page. CreateItemBar makes this many bars, and BagItemBar_ChangePage
	/// indexes m_BarList from 0 to PAGE_MAX_BAR - 1, so the pool must hold at least this many.
	/// </summary>
	public readonly int PAGE_MAX_BAR = 10;
	public readonly string BAG_BAR_NAME = "BagItemBar";
	private static readonly float ITEM_BAR_SIZE_Y = 100;
	private const string ShopItemBarPrefabPath = "ui/ShopWindow/SwitchingShopItemBar";
	private const string BagItemBarName = "BagItemBar";
	private const string SellItemBarName = "SellItemBar";
	/// <summary>
	/// Sort used by ItemList_Create outside sort-filter mode. The sort pull-down falls back to
	/// CATEGORY when the picked label matches no entry.
	/// </summary>
	private SortFilterUtil.SortKind m_SelectSort = SortFilterUtil.SortKind.CATEGORY;
	/// <summary>
	/// Ceiling on the value of one sale, checked by CheckTransaction before each addition. SetText
	/// sets it from a guild-point constant or a money constant.
	/// </summary>
	private long MaxTransactionValue;
	/// <summary>
	/// Ceiling on money or guild points held after the sale, checked by ExeSell and used to
	/// highlight the total.
	/// </summary>
	private long MaxMoneyValue;
	/// <summary>
	/// Limit on distinct entries in the sell list, parsed from a constant in both Start and Boot.
	/// It is 0 when the constant is missing or not a number, and then ClickBagBar refuses every
	/// click, because the count is always at least 0.
	/// </summary>
	private int MaxSellItem;
	/// <summary>
	/// Result of the screen: Invalid while it is open, Cancel once back is pressed.
	/// </summary>
	public enum eSelect
	{
		Invalid,
		Cancel
	}

	/// <summary>
	/// The child dialog that Update is waiting on. Main and SortFilter need no polling, because the
	/// sort-filter window reports back through a callback.
	/// </summary>
	public enum eExec
	{
		Main,
		InputCount,
		Confirm,
		SortFilter
	}
	/// <summary>
	/// Declaration order matches the order of the rows that Awake adds to m_CategoryConvert, which
	/// Start then addresses by position (0 to 8).
	/// </summary>
	private enum CATEGORY
	{
		ALL,
		USE,
		WEAPON,
		ARMOR,
		COLLECTION,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		UNIQUE,
		SORT_FILTER,
		MAX
	}
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_BagNameLabel;
	[SerializeField]
	private UILabel m_SortNameLabel;
	[SerializeField]
	private UILabel m_CategoryNameLabel;
	[SerializeField]
	private UILabel m_BagButtonLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_SellMoneyNameLabel;
	[SerializeField]
	private UILabel m_SellMoneyLabel;
	[SerializeField]
	private UILabel m_MyMoneyNameLabel;
	[SerializeField]
	private UILabel m_MyMoneyLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_SellItemCountLabel;
	[SerializeField]
	private UIButton m_OKButton;
	[SerializeField]
	private GameObject m_BackButton;
	[SerializeField]
	private GameObject m_BagButton;
	[SerializeField]
	private UISprite m_OKButtonSprite;
	[SerializeField]
	private BoxCollider m_OKButtonCollision;
	[SerializeField]
	private BoxCollider m_CategorySelectCollision;

	// 左バーのパネル関係
	[SerializeField]
	private ScrollBarPanel_lambda m_BagBar;
	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	// 右バーのパネル関係
	[SerializeField]
	private ScrollBarPanelInfo m_SellBarPanel;
	/// <summary>
	/// Right-hand list. It can hold fewer bars than m_SellItemInfoList has entries; the bars are
	/// then reused as a sliding view that starts at topIndex and is repainted by UpdateViewBar.
	/// </summary>
	private ScrollBarList<ShopItemBar> sellItemBarList;
	private ShopItemBar nonSelectItemBar;

	[SerializeField]
	private PullDownListButton m_PullDownButton;
	[SerializeField]
	private PullDownListButton m_SortButton;

	private ShopWindowManager m_Manager;
	private eSelect m_Select;
	private eExec m_Exec;
	/// <summary>
	/// Fixed pool of left-hand bars, filled by the callback in CreateItemBar and refilled per page
	/// rather than recreated.
	/// </summary>
	private List<ShopItemBar> m_BarList;
	private bool m_CategorySelectEnable;
	private CATEGORY m_SelectCategory;
	/// <summary>
	/// The selection itself, with one entry per unique number. Bars on either side only display it,
	/// and the shown counts are derived from it.
	/// </summary>
	private List<SellItemInfo> m_SellItemInfoList;
	/// <summary>
	/// The "nothing selected" placeholder in the right list. While it is non-null, the right list
	/// shows only it, so the right-bar click, the view refresh and Update's bar refresh all skip
	/// work.
	/// </summary>
	private ShopItemBar m_NonSellItemBar;
	private long m_SellMoney = 0;
	/// <summary>
	/// Filtered and sorted rows of the current source, rebuilt in full by ItemList_Create; stacks
	/// that are already fully selected are left out.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList;
	/// <summary>
	/// True when the left list shows the bag, false when it shows the garage. It also chooses which
	/// sort-filter settings apply.
	/// </summary>
	private bool m_ItemListBagFlag;
	private bool m_ItemInfoStatusFlag = false;
	private GameObject m_shopSellConfirmWindow;
	private ShopSellConfirmWindow m_shopSellConfirmCom;
	/// <summary>
	/// The bar and the count window (plain or detail) used by the current InputCount step, read
	/// back in Update when the window ends.
	/// </summary>
	private ShopItemBar m_SelectSellCountItemBar;
	private ShopSellItemCountWindow m_SellCountCommonCom;
	private GameObject m_shopSellCountWindow;
	private ShopSellItemCountWindow m_shopSellCountCom;
	private GameObject m_shopSellDetailCountWindow;
	private ShopSellItemCountWindow m_shopSellDetailCountCom;
	private UIFocusableComponent m_MainFocusCom;
	/// <summary>
	/// Bar indexes from which UpdateFocus restores focus after a rebuild; -1 means none. The right
	/// index is used first when both are set.
	/// </summary>
	private int rightSelectBarIdx = -1;
	private int leftSelectBarIdx = -1;

	//ソート＆フィルター
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

	// カテゴリー文字列
	class CategoryConvert
	{
		public CATEGORY category;
		public ItemElementBase.NewItemKind itemElemKind;
		public string cateName;
		public CategoryConvert( CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind )
		{
			category = _category;
			itemElemKind = _itemElemKind;
			cateName = string.Empty;
		}
	}
	private List<CategoryConvert> m_CategoryConvert = new List<CategoryConvert>();

	/// <summary>
	/// One sell entry. SellItemList_SellMoneyUpdate reads bag.Value, so each entry is expected to
	/// carry the stack it came from.
	/// </summary>
	private struct SellItemInfo
	{
		public InventoryListResponsePacket.Bag ?bag;
		public int itemNo;
		public long UniqueNo;
		public int count;
		public int releaseCharaNo;
		public int type;
	}

	/// <summary>
	/// Sort labels for the sort pull-down, whose callback maps a chosen label back to its kind by
	/// comparing values.
	/// </summary>
	CompactDictionary<SortFilterUtil.SortKind, string> m_SortNameDic = new CompactDictionary<SortFilterUtil.SortKind, string>();

	/// <summary>
	/// Becomes true once m_Select leaves Invalid, after which OnChildClick ignores all clicks.
	/// </summary>
	public bool IsEnd
	{
		get { return m_Select != eSelect.Invalid; }
	}

	public eSelect SelectKind
	{
		get { return m_Select; }
	}

	//==============================================================================
	// MonoBehaviour関連
	//==============================================================================
	protected override void Awake()
	{
		base.Awake();

		sellItemBarList = new ScrollBarList<ShopItemBar>();
		sellItemBarList.Initialize( m_SellBarPanel );

		m_SortNameDic.Add( SortFilterUtil.SortKind.OLDER, StringTable.GetStringTable( StringTable.TableData.OLDER ) );
		m_SortNameDic.Add( SortFilterUtil.SortKind.ALPHABET_ASC, StringTable.GetStringTable( StringTable.TableData.NAME ) );

		m_BarList = new List<ShopItemBar>();
		m_SellItemInfoList = new List<SellItemInfo>();

		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.ALL, ItemElementBase.NewItemKind.ALL ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.USE, ItemElementBase.NewItemKind.USE ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.WEAPON, ItemElementBase.NewItemKind.WEAPON ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.ARMOR, ItemElementBase.NewItemKind.ARMOR ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.COLLECTION, ItemElementBase.NewItemKind.COLLECT ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.AVATAR_WEAPON, ItemElementBase.NewItemKind.AVA_WEAPON ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.AVATAR_ARMOR, ItemElementBase.NewItemKind.AVA_ARMOR ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.UNIQUE, ItemElementBase.NewItemKind.ALL ) );

		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.ALL ) );
		m_SortNameDic.Add( SortFilterUtil.SortKind.CATEGORY, StringTable.GetStringTable( StringTable.TableData.CATEGORY ) );

		m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();

		SetFocus();
	}

	//==============================================================================
	private void Start()
	{
		// Sets the texts and limits, wires the bar callbacks, names the categories and builds both
		// pull-downs, then makes the left bar pool.
		SetText();

		UpdateMyMoney();

		// 最大所持制限
		ConstElement SELECT_ITEM = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.SELECT_ITEM_MAX );
		// Reads the same constant as Boot, so the limit is right whichever of the two runs last.
		int MaxSellItem = 0;
		if( SELECT_ITEM != null )
		{
			if( int.TryParse( SELECT_ITEM.value[0], out MaxSellItem ) == false )
			{
				MaxSellItem = 0;
			}
		}
		this.MaxSellItem = MaxSellItem;

		m_SellItemCountLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.SELL_ITEM_COUNT ) , m_SellItemInfoList.Count , MaxSellItem );

		// 右のバー
		sellItemBarList.BarClickFunc = ( GameObject bar ) => { ClickSellItemBar( bar ); };

		// バーページコントロールのコールバックをセット
		m_BarPageCtrl.UpdateFunc = ( int page ) =>
		{
			// Page changes scroll the left list back to the top before filling the new page.
			m_BagBar.ScrollReset();
			BagItemBar_ChangePage( page );
		};

		// バーページコントロールの変更
		m_BarPageCtrl.NowPage = 1;

		// 左のバー
		m_BagBar.BarClickFunc = ( GameObject bar ) => { StartCoroutine( ClickBagBar( bar ) ); };
		// 左右のバーのスクロール
		m_SellBarPanel.BarScrollFunc = UpdateViewBar;

		// OK＆もどるボタン
		m_OKButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButton.AddComponent<UiComponentControl>().panelControll = this;
		m_BagButton.AddComponent<UiComponentControl>().panelControll = this;

		m_BagBar.ScrollReset();

		// カテゴリ
		m_CategoryConvert[0].cateName = m_Manager.m_TextDict[20];
		m_CategoryConvert[1].cateName = m_Manager.m_TextDict[21];
		m_CategoryConvert[2].cateName = m_Manager.m_TextDict[29];
		m_CategoryConvert[3].cateName = m_Manager.m_TextDict[30];
		m_CategoryConvert[4].cateName = m_Manager.m_TextDict[23];
		m_CategoryConvert[5].cateName = m_Manager.m_TextDict[57];
		m_CategoryConvert[6].cateName = m_Manager.m_TextDict[58];
		m_CategoryConvert[7].cateName = StringTable.GetStringTable( StringTable.TableData.UNIQUE_ITEM );

		// Without the new sort-filter, row 8 is dropped, so the pull-down offers no sort-filter
		// entry and SORT_FILTER is never chosen from it.
		if( m_Manager.IsUseNewFilterSort )
			m_CategoryConvert[8].cateName = StringTable.GetStringTable( StringTable.TableData.SORT_FILTER );
		else
			m_CategoryConvert.RemoveAt( 8 );

		List<string> list = new List<string>();
		foreach( CategoryConvert cateConvert in m_CategoryConvert )
			list.Add( cateConvert.cateName );

		if( m_PullDownButton != null )
		{
			// Maps the chosen label to a category, falling back to ALL, and restarts at page 1.
			// The sort-filter entry opens its own window and hides the plain sort controls,
			// because that window supplies its own sort mode.
			m_PullDownButton.Init( list , ( string str ) =>
			{
				m_SelectCategory = CATEGORY.ALL;
				foreach( CategoryConvert cateConvert in m_CategoryConvert )
				{
					if( cateConvert.cateName == str )
					{
						m_SelectCategory = cateConvert.category;
						break;
					}
				}
				m_BarPageCtrl.NowPage = 1;
				m_BagBar.ScrollReset();

				if( m_Manager.IsUseNewFilterSort && m_SelectCategory == CATEGORY.SORT_FILTER )
				{
					SortFilterClick();
					m_SortButton.gameObject.SetActive( false );
					m_SortNameLabel.gameObject.SetActive( false );
				}
				else
				{
					ItemList_Create( m_SelectCategory , 1 );
					m_SortButton.gameObject.SetActive( true );
					m_SortNameLabel.gameObject.SetActive( true );
				}
			} );
			// Lets the same entry be picked again, so that the sort-filter window can be reopened
			// while it is already the selected entry.
			m_PullDownButton.PermitSameSelect = m_Manager.IsUseNewFilterSort;
		}

		list.Clear();
		foreach( var sortName in m_SortNameDic )
			list.Add( sortName.Value );

		if( null != m_SortButton )
		{
			// Same as the category callback: match the label to a sort kind, return to page 1, and
			// rebuild the list with the current category.
			m_SortButton.Init( list , ( string str ) =>
			{
				m_SelectSort = SortFilterUtil.SortKind.CATEGORY;
				foreach( var sortName in m_SortNameDic )
				{
					if( sortName.Value == str )
					{
						m_SelectSort = sortName.Key;
						break;
					}
				}
				m_BarPageCtrl.NowPage = 1;
				m_BagBar.ScrollReset();
				ItemList_Create( m_SelectCategory , 1 );
			} );
			m_SortButton.PermitSameSelect = m_Manager.IsUseNewFilterSort;
		}

		// Does nothing if Boot has already made the bars.
		this.CreateItemBar();
	}

	//==============================================================================
	private void Update()
	{
		// Only InputCount and Confirm need polling. Each case waits for its dialog to end,
		// restores this window's children, applies the result, and returns focus and m_Exec to
		// Main.
		eExec now_step = m_Exec;

		switch( now_step )
		{
			//==========================================================================
			case eExec.InputCount:
				{
					if( !m_SellCountCommonCom.IsEnd ) break;

					CommonUtilBase.SetChildActiveRecursively( gameObject , true );
					ShopSellItemCountWindow.eSelect active_shop_sell_select = m_SellCountCommonCom.SelectKind;

					if( active_shop_sell_select == ShopSellItemCountWindow.eSelect.Ok )
					{
						// Number already selected from this stack. The entry stores a total, so
						// the new amount is added to it: with 3 already selected and 2 entered,
						// the entry becomes 5. CheckTransaction tests only the 2 added, because
						// m_SellMoney already includes the 3.
						int cnt = SellItem_GetCount( m_SelectSellCountItemBar.m_UniqueNo );

						if( CheckTransaction( m_SellCountCommonCom.ItemCount,
							m_Manager.IsGuildPointGet ? m_SelectSellCountItemBar.Payment : m_SelectSellCountItemBar.Price ) )
						{
							// 売却金額超過ダイアログ
							StartCoroutine( CreateOverTransactionWindow() );
						}
						else
						{
							//売却取引品を追加
							SellItemList_Add( m_SelectSellCountItemBar , cnt + m_SellCountCommonCom.ItemCount );
							BagItemBar_Update();
						}
					}
					else
					{
						// Left by Cancel or the back key, the page is rebuilt as after OK, so that the bars
						// shown again above are only the items' bars.
						BagItemBar_Update();
					}

					// 右バーの情報を更新
					// Sell count window: with nothing listed the right list holds only the
					// "none" bar, which has no item to refresh (as the confirmation's cancel skips it).
					for( int index = 0 ; m_NonSellItemBar == null && index < sellItemBarList.list.Count ; index++ )
					{
						sellItemBarList.list[index].SetItemInfo( sellItemBarList.list[index].m_ItemStack , 
																 sellItemBarList.list[index].m_ItemNo , 
																 sellItemBarList.list[index].m_UniqueNo , 
																 sellItemBarList.list[index].m_Count , 
																 m_Manager.IsUsingGuildStyleMerchant , 
																 m_Manager.UseGuildStyleEffect1 ,
																 sellItemBarList.list[index].m_ReleaseCharaNo, 
																 sellItemBarList.list[index].m_Type );
						SetItemBarEquipInfo( sellItemBarList.list[index] );
						sellItemBarList.list[index].SwitchStatusDetail( m_ItemInfoStatusFlag );
					}

					m_SellCountCommonCom.End();
					UpdateMyMoney();

					// If nothing ends up selected, the right list is switched back to the
					// placeholder.
					if( m_SellItemInfoList.Count <= 0 )
					{
						CreateNonItemBar();
						sellItemBarList.RemoveBarSpace();
					}

					// 戻る
					UIFocusManager.RequestFocus( m_MainFocusCom );
					m_Exec = eExec.Main;
				}
				break;

			//==========================================================================
			case eExec.Confirm:
				{
					if( !m_shopSellConfirmCom.IsEnd ) break;

					CommonUtilBase.SetChildActiveRecursively( gameObject , true );
					ShopSellConfirmWindow.eSelect confirm_select = m_shopSellConfirmCom.SelectKind;

					// After a confirmed sale the selection is emptied and the left list is rebuilt
					// from the manager's lists.
					if( confirm_select == ShopSellConfirmWindow.eSelect.Ok )
					{
						// 決定
						SellItemList_Clear();
						BagItemBar_Update();
					}
					else
					{
						// On cancel the selection is kept; the left list is rebuilt and the right
						// bars are repainted so their detail mode matches.
						ItemList_Create( m_SelectCategory , m_BarPageCtrl.NowPage );

						if( m_NonSellItemBar == null )
						{
							for( int index = 0 ; index < sellItemBarList.list.Count ; index++ )
							{
								sellItemBarList.list[index].SetItemInfo( sellItemBarList.list[index].m_ItemStack , 
																		 sellItemBarList.list[index].m_ItemNo , 
																		 sellItemBarList.list[index].m_UniqueNo , 
																		 sellItemBarList.list[index].m_Count , 
																		 m_Manager.IsUsingGuildStyleMerchant , 
																		 m_Manager.UseGuildStyleEffect1 ,
																		 sellItemBarList.list[index].m_ReleaseCharaNo, 
																		 sellItemBarList.list[index].m_Type );
								SetItemBarEquipInfo( sellItemBarList.list[index] );
								sellItemBarList.list[index].SwitchStatusDetail( m_ItemInfoStatusFlag );
							}
						}
					}

					m_shopSellConfirmCom.End();
					UpdateMyMoney();

					// 戻る
					UIFocusManager.RequestFocus( m_MainFocusCom );
					m_Exec = eExec.Main;
				}
				break;
		}
	}

	//==============================================================================
	private void OnEnable()
	{
		// The full-screen category collider starts out disabled each time the window is shown.
		EnableCategorySelect( false );
	}

	//==============================================================================
	private void OnDestroy()
	{
		DestroyChildWindow();
	}

	/// <summary>
	/// Hides this window while an OK dialog is up. The dialog's click reactivates the window and
	/// repaints the current left page, and the coroutine finishes once the dialog object is
	/// inactive, so callers that yield on it resume after it is dismissed.
	/// </summary>
	private IEnumerator CreateOKFrameWindow( string title , string message , string frameMessage )
	{
		OKWindowWithFrame select_count_ok_frame_com = OKWindowWithFrame.Create( false );
		select_count_ok_frame_com.SetModal();

		select_count_ok_frame_com.SetMsg( title , message , frameMessage );
		select_count_ok_frame_com.ClickAction = () =>
		{
			gameObject.SetActive( true );
			this.BagItemBar_ChangePage( m_BarPageCtrl.NowPage );
		};

		gameObject.SetActive( false );

		while( select_count_ok_frame_com.gameObject.activeSelf )
		{
			yield return null;
		}
	}

	private void EnableCategorySelect(bool _enable)
	{
		m_CategorySelectCollision.enabled = _enable;
	}

	/// <summary>
	/// Returns the first category whose element kind equals _kind, or null for a kind that has no
	/// row. ALL comes before UNIQUE and SORT_FILTER, which share its element kind, so those two are
	/// never returned. A null result never equals a chosen category, so ItemList_Create drops such
	/// items.
	/// </summary>
	private int? GetCategoryFromItemElementKind( byte _kind )
	{
		// itemElementからCategoryを割り出して返す
		for( int i = 0; i < m_CategoryConvert.Count; ++i )
		{
			if( (int)m_CategoryConvert[i].itemElemKind != _kind ) continue;

			return (int)m_CategoryConvert[i].category;
		}

		return null;
	}

	//==============================================================================
	private bool EquipItem_Check( long _itemUniqueNo )
	{
		EquipListResponsePacket equip_packet = m_Manager.EquipListPacket;

		for( int i = 0 ; i < equip_packet.inEquipItemList.Length ; i++ )
		{
			if( equip_packet.inEquipItemList[i] == _itemUniqueNo ) return true;
		}

		for( int i = 0 ; i < equip_packet.avatarItemList.Length ; i++ )
		{
			if( equip_packet.avatarItemList[i] == _itemUniqueNo ) return true;
		}
		return false;
	}

	//==============================================================================
	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.BAG_ITEM_LIST );
		m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SELL_ITEM_LIST );
		m_OKButtonLabel.text = m_Manager.m_TextDict[15];
		m_BackButtonLabel.text = m_Manager.m_TextDict[14];
		m_BagNameLabel.text = m_Manager.m_TextDict[68];
		m_SortNameLabel.text = StringTable.GetStringTable( StringTable.TableData.SORT );

		if( m_Manager.IsGuildPointGet )
		{
			m_LeftTitleLabel.text = m_Manager.m_TextDict[81];
			m_RightTitleLabel.text = m_Manager.m_TextDict[82];
			m_MyMoneyNameLabel.text = m_Manager.m_TextDict[84];
			m_SellMoneyNameLabel.text = m_Manager.m_TextDict[85];

			MaxMoneyValue = long.Parse( GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.GUILD_POINT_MAX ).value[0] );
			MaxTransactionValue = long.Parse( GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.GUILD_POINT_SALE_MAX ).value[0] );
		}
		else
		{
			m_SellMoneyNameLabel.text = m_Manager.m_TextDict[31];
			m_MyMoneyNameLabel.text = m_Manager.m_TextDict[16];

			MaxMoneyValue = GameConstants.MONEY_MAX;
			MaxTransactionValue = long.Parse( GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.MONEY_SALE_MAX ).value[0] );
		}
		m_CategoryNameLabel.text = m_Manager.m_TextDict[17];
	}

	//==============================================================================
	private void DestroyChildWindow()
	{
		m_shopSellConfirmCom = null;
		Destroy( m_shopSellConfirmWindow );

		m_shopSellCountCom = null;
		Destroy( m_shopSellCountWindow );

		m_shopSellDetailCountCom = null;
		Destroy( m_shopSellDetailCountWindow );

		m_SellCountCommonCom = null;
	}

	//==============================================================================
	public void SetManager( ShopWindowManager _manager )
	{
		m_Manager = _manager;
	}

	//==============================================================================
	public void Boot()
	{
		// 最大所持制限
		ConstElement SELECT_ITEM = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.SELECT_ITEM_MAX );
		int MaxSellItem = 0;
		if( SELECT_ITEM != null )
		{
			if( int.TryParse( SELECT_ITEM.value[0], out MaxSellItem ) == false )
			{
				MaxSellItem = 0;
			}
		}
		this.MaxSellItem = MaxSellItem;
		
		gameObject.SetActive( true );

		m_Select = eSelect.Invalid;

		// Sizes the category collider at 1.5 times the UI root and places it at z -8, so that when
		// enabled it covers the whole screen in front of the other controls. It stays disabled
		// here.
		m_CategorySelectCollision.size = new Vector3( GameSystemBase.UIRootWidth * 1.5f , GameSystemBase.UIRootHeight * 1.5f , 1.0f );
		m_CategorySelectCollision.center = new Vector3( 0f , 0f , -8f );
		m_CategorySelectCollision.enabled = false;

		ItemList_ChangeType( true );

		m_PullDownButton.ButtonLabel.text = m_Manager.m_TextDict[20];
		m_SortButton.ButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CATEGORY );
		m_BagBar.ScrollReset();

		m_shopSellConfirmWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , Module.gxp<string>( 3761669561u ) );
		m_shopSellConfirmCom = m_shopSellConfirmWindow.GetComponent<ShopSellConfirmWindow>();
		m_shopSellConfirmCom.SetManager( m_Manager );
		m_shopSellConfirmCom.End();

		m_shopSellCountWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , Module.gxp<string>( 4015347159u ) );
		m_shopSellCountCom = m_shopSellCountWindow.GetComponent<ShopSellItemCountWindow>();
		m_shopSellCountCom.SetManager( m_Manager );
		m_shopSellCountCom.End();

		m_shopSellDetailCountWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , Module.gxo<string>( 1520115203u ) );
		m_shopSellDetailCountCom = m_shopSellDetailCountWindow.GetComponent<ShopSellItemCountWindow>();
		m_shopSellDetailCountCom.SetManager( m_Manager );
		m_shopSellDetailCountCom.End();

		m_Exec = eExec.Main;
		UIFocusManager.RequestFocus( m_MainFocusCom );

		// The window is ended on creation, before its Start makes the bag's bars, which the list
		// below fills.
		this.CreateItemBar();
		SellItemList_Clear();
		ItemList_Create( CATEGORY.ALL , 1 );
		UpdateMyMoney();

		if( m_Manager.IsUseNewFilterSort )
		{
			m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.Bag );
			m_bagSortFilterSettings.SetFilterAllON();
			m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.GarageDrawer );
			m_garageSortFilterSettings.SetFilterAllON();
		}

		this.CreateItemBar();
		this.m_BagBar.ScrollReset();
	}

	//==============================================================================
	public void End()
	{
		gameObject.SetActive( false );

		DestroyChildWindow();
	}

	//==============================================================================
	private void ChangeSortFilter( ItemSortFilterWindow.SortFilterSettings settings )
	{
		if( m_ItemListBagFlag )
			m_bagSortFilterSettings = settings;
		else
			m_garageSortFilterSettings = settings;

		ItemList_Create( CATEGORY.SORT_FILTER, 1 );
	}

	//==============================================================================
	private IEnumerator ExeSell()
	{
		long money = 0;
		if( m_Manager.IsGuildPointGet )
			money = m_Manager.MyGP + m_SellMoney;
		else
			money = m_Manager.MyMoney + m_SellMoney;

		if( MaxMoneyValue < money )
		{
			// 所持数を超過した時
			if( m_Manager.IsGuildPointGet )
			{
				yield return CreateOKFrameWindow( StringTable.GetStringTable( StringTable.TableData.SELL_GP_OVER ) , StringTable.GetStringTable( StringTable.TableData.SELL_GP_ERROR ) , StringTable.GetStringTable( StringTable.TableData.SELL_GP_OVER_ERROR ) +
					string.Format( Module.gxn<string>( 3445068246u ) , MaxMoneyValue ) );
			}
			else
			{
				yield return CreateOKFrameWindow( StringTable.GetStringTable( StringTable.TableData.SELL_MONEY_OVER ) , StringTable.GetStringTable( StringTable.TableData.SELL_MONEY_ERROR ) , StringTable.GetStringTable( StringTable.TableData.SELL_MONEY_OVER_ERROR ) +
					string.Format( Module.gxn<string>( 3445068246u ) , MaxMoneyValue ) );
			}
			yield break;
		}

		// 転送中
		CommonUtilBase.SetChildActiveRecursively( gameObject , false );
		m_Exec = eExec.Confirm;

		m_Manager.SellItemInfoList.Clear();
		for( int i = 0; i < m_SellItemInfoList.Count; i++ )
		{
			m_Manager.SellItemInfoList.Add( new ShopWindowManager.SellItemInfo( m_SellItemInfoList[i].itemNo ,
																				m_SellItemInfoList[i].UniqueNo ,
																				m_SellItemInfoList[i].count ,
																				m_SellItemInfoList[i].releaseCharaNo != 0 ) );
		}

		m_shopSellConfirmCom.Boot();
	}

	//==============================================================================
	public override void OnChildClick( GameObject _component )
	{
		if( IsEnd ) return;

		switch( m_Exec )
		{
			//==========================================================================
			case eExec.Main:
				string name = _component.name;
				if( name != null )
				{
					if( name == Module.gxo<string>( 2154264422u ) )
					{
						ClickBackButton();
					}
					else if( name == Module.gxl<string>( 2411640883u ) )
					{
						ClickBagButton();
					}
					else if( name == Module.gxp<string>( 2797785010u ) )
					{
						StartCoroutine( ExeSell() );
					}
					else if( name == Module.gxp<string>( 3936397603u ) )
					{
						ClickInfoButton();
					}
				}
				break;
		}
	}

	//==============================================================================
	private void ClickBackButton()
	{
		m_Select = eSelect.Cancel;
		m_Manager.SellItemInfoList.Clear();

		RemoveNonItemBar();
	}

	//==============================================================================
	private void ClickBagButton()
	{
		m_BarPageCtrl.NowPage = 1;

		rightSelectBarIdx = leftSelectBarIdx = -1;
		ItemList_ChangeType( !m_ItemListBagFlag );
		BagItemBar_Update();

		m_BagBar.ScrollReset();
	}

	//==============================================================================
	private void ClickInfoButton()
	{
		SwitchItemInfoDetail();

		leftSelectBarIdx = rightSelectBarIdx = -1;
	}

	/// <summary>
	/// Hides this window while the sort-filter window is open. Its callback shows the window again,
	/// returns to Main and applies the returned settings.
	/// </summary>
	private void SortFilterClick()
	{
		m_Exec = eExec.SortFilter;
		gameObject.SetActive( false );

		Action<ItemSortFilterWindow.SortFilterSettings> act_item_sort = ( ret ) =>
		{
			gameObject.SetActive( true );

			m_Exec = eExec.Main;

			ChangeSortFilter( ret );
		};

		ItemSortFilterWindow.Create( act_item_sort , m_ItemListBagFlag ? m_bagSortFilterSettings : m_garageSortFilterSettings , SortFilterUtil.ItemSortFilterUI.None );
		leftSelectBarIdx = rightSelectBarIdx = -1;
	}

	//==============================================================================
	public override void OnBackKey()
	{
		switch( m_Exec )
		{
			case eExec.Main:
				m_Select = eSelect.Cancel;
				m_Manager.SellItemInfoList.Clear();
				break;
			case eExec.InputCount:
				break;
			case eExec.Confirm:
				break;
		}
	}

	//==============================================================================
	private void SetItemBarEquipInfo( ShopItemBar _itemBar )
	{
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( _itemBar.m_ItemNo );

		bool equip_flag = false;
		byte type = (byte)element.itemKind;
		if( type == 2 )
		{
			// 武器情報
			long unique_no = _itemBar.m_UniqueNo;
			if( m_Manager.m_WeaponIndividualInfo.ContainsKey( unique_no ) )
			{
				ItemInfoWeaponResponsePacket w = m_Manager.m_WeaponIndividualInfo[unique_no];
				_itemBar.SetWeaponUniqueInfo( element , w );
			}
		}
		else if( type == 3 )
		{
			// 防具情報
			long unique_no = _itemBar.m_UniqueNo;
			if( m_Manager.m_ArmorIndividualInfo.ContainsKey( unique_no ) )
			{
				ItemInfoClothingResponsePacket w = m_Manager.m_ArmorIndividualInfo[unique_no];
				_itemBar.SetClothingUniqueInfo( element , w );
			}
		}

		_itemBar.IsEquip = equip_flag;
		_itemBar.IsEquipMark();
	}

	//==============================================================================
	private void UpdateViewBar( int startIndex )
	{
		if( m_NonSellItemBar != null ) return;

		if( startIndex < 0 )
			startIndex = 0;

		// 末尾を超えないように
		if( m_SellItemInfoList.Count <= startIndex + sellItemBarList.listCount )
			startIndex = m_SellItemInfoList.Count - sellItemBarList.listCount;

		// バーの個数分
		for( int i = 0 ; i < sellItemBarList.listCount ; i++ )
		{
			sellItemBarList.list[i].Clear();
			sellItemBarList.list[i].SetItemInfo( m_SellItemInfoList[startIndex].bag ,
												 m_SellItemInfoList[startIndex].itemNo ,
												 m_SellItemInfoList[startIndex].UniqueNo ,
												 m_SellItemInfoList[startIndex].count ,
												 m_Manager.IsUsingGuildStyleMerchant ,
												 m_Manager.UseGuildStyleEffect1 ,
												 m_SellItemInfoList[startIndex].releaseCharaNo, 
												 m_SellItemInfoList[startIndex].type );

			SetItemBarEquipInfo( sellItemBarList.list[i] );
			sellItemBarList.list[i].SwitchStatusDetail( m_ItemInfoStatusFlag );
			startIndex++;
		}
	}

	//==============================================================================
	private IEnumerator ClickBagBar( GameObject bar )
	{
		// 売却数の上限
		if( m_SellItemInfoList.Count >= MaxSellItem ) yield break;
		// m_ItemList is empty while the left list shows only its "none" bar, so that bar cannot be
		// selected.
		if( m_ItemList.Count <= 0 ) yield break;

		ShopItemBar barInfo = bar.GetComponent<ShopItemBar>();
		if( barInfo == null ) yield break;

		rightSelectBarIdx = -1;
		leftSelectBarIdx = m_BarList.FindIndex( ( ShopItemBar check ) => { return check == barInfo; } );

		if( !m_Manager.IsNoDetailCheck )
		{
			// 詳細確認
			CommonUtilBase.SetChildActiveRecursively( gameObject , false );
			m_Exec = eExec.InputCount;
			m_SelectSellCountItemBar = barInfo;
			m_SellCountCommonCom = m_shopSellDetailCountCom;
			m_SellCountCommonCom.Boot( barInfo.m_ItemNo , barInfo.m_UniqueNo , barInfo.m_Count , 
									   barInfo.m_ReleaseCharaNo , barInfo.m_Type, barInfo.m_ItemStack );
			UpdateFocus();
			yield break;
		}

		if( m_Manager.IsCntCheck && barInfo.m_Count != 1 )
		{
			// 個数入力
			CommonUtilBase.SetChildActiveRecursively( gameObject , false );
			m_Exec = eExec.InputCount;
			m_SelectSellCountItemBar = barInfo;
			m_SellCountCommonCom = m_shopSellCountCom;
			m_SellCountCommonCom.Boot( barInfo.m_ItemNo , barInfo.m_UniqueNo , barInfo.m_Count , 
									   barInfo.m_ReleaseCharaNo , barInfo.m_Type, barInfo.m_ItemStack );
			UpdateFocus();
			yield break;
		}

		// The bar shows the stack minus what is already selected, so the shown count plus cnt is
		// the whole stack. With 10 in the stack and 4 selected, the bar shows 6, and the entry
		// becomes 10.
		int cnt = SellItem_GetCount( barInfo.m_UniqueNo );

		if( CheckTransaction( barInfo.m_Count , m_Manager.IsGuildPointGet ? barInfo.Payment : barInfo.Price ) )
		{
			// 売却金額超過ダイアログ
			yield return CreateOverTransactionWindow();
			yield break;
		}

		SellItemList_Add( barInfo , barInfo.m_Count + cnt );
		// Removes the now fully selected stack from the left rows and repaints the page.
		BagItemRemove( barInfo );

		if( !m_Manager.IsCntCheck )
			BagItemBar_Update();

		UpdateFocus();
	}

	//==============================================================================
	private void ClickSellItemBar( GameObject bar )
	{
		if( m_NonSellItemBar != null ) return;

		ShopItemBar barInfo;
		barInfo = bar.GetComponent<ShopItemBar>();

		if( barInfo != null )
		{
			rightSelectBarIdx = sellItemBarList.FindIndex( barInfo );
			leftSelectBarIdx = -1;

			SellItemList_Remove( barInfo );
			BagItemBar_Update();
		}
	}

	//==============================================================================
	private void CreateNonItemBar()
	{
		sellItemBarList.AllBarDestroy();

		if( m_NonSellItemBar == null )
		{
			m_NonSellItemBar = CommonApiBase.CreateUi( sellItemBarList.BarRoot.gameObject , sellItemBarList.BarRoot.name , Module.gxo<string>( 1119501660u ) , true ).GetComponent<ShopItemBar>();
			m_NonSellItemBar.gameObject.name = Module.gxo<string>( 2063262071u );
			m_NonSellItemBar.transform.SetLocalPosZ( 0f );

			sellItemBarList.AddBar( m_NonSellItemBar );
		}

		m_NonSellItemBar.SetNone( StringTable.GetStringTable( StringTable.TableData.SELECT_NONE ) );

		m_NonSellItemBar.gameObject.SetActive( m_SellItemInfoList.Count <= 0 );

		// 表示をリセットして・・・
		sellItemBarList.ScrollReset();
	}

	//==============================================================================
	private void RemoveNonItemBar()
	{
		if( m_NonSellItemBar != null )
		{
			sellItemBarList.DestroyBar( m_NonSellItemBar );
			m_NonSellItemBar = null;
		}
	}

	//==============================================================================
	private void CreateItemBar()
	{
		if( 0 < m_BarList.Count )
		{
			return;
		}

		// 下のスクロールバー生成
		m_BagBar.CreateAndSetBar<ShopItemBar>(
			( ShopItemBar bar , int index ) =>
			{
				bar.name = Module.gxp<string>( 2000970835u ) + index;
				bar.gameObject.SetActive( false );
			} ,
			( List<ShopItemBar> list ) =>
			{
				m_BarList = list;
			} , 
			PAGE_MAX_BAR,
			Module.gxo<string>( 1119501660u ) );

		this.UpdateFocus();
	}

	//==============================================================================
	private void BagItemRemove( ShopItemBar removeItemBar )
	{
		if( removeItemBar.m_ItemStack.HasValue == false )
		{
			return;
		}

		m_ItemList.Remove( removeItemBar.m_ItemStack.Value );
		BagItemBar_ChangePage( m_BarPageCtrl.NowPage );
	}

	//==============================================================================
	private void ItemList_ChangeType( bool _isBag )
	{
		m_ItemListBagFlag = _isBag;

		if( m_ItemListBagFlag )
		{
			// ボタン相当
			m_BagButtonLabel.text = m_Manager.m_TextDict[73];
		}
		else
		{
			// ボタン相当
			m_BagButtonLabel.text = m_Manager.m_TextDict[74];
		}
	}

	/// <summary>
	/// Rebuilds m_ItemList from the current source. A row is skipped if it is locked, outside the
	/// chosen category or filter, not sellable in this mode, equipped, upgraded or rare (each when
	/// the manager asks for that check), awakened, or already fully selected. The rows are then
	/// sorted and _page is shown.
	/// </summary>
	private void ItemList_Create( CATEGORY _category , int _page )
	{
		ItemSortFilterWindow.SortFilterSettings current_sort_filter_settings;
		if( m_ItemListBagFlag )
			current_sort_filter_settings = m_bagSortFilterSettings;
		else
			current_sort_filter_settings = m_garageSortFilterSettings;

		
		List<InventoryListResponsePacket.Bag> bag;
		if( m_ItemListBagFlag )
		{
			bag = m_Manager.m_MyItemList;
		}
		else
		{
			bag = m_Manager.m_GarageItemList;

		}

		if( m_ItemList == null )
			m_ItemList = new List<InventoryListResponsePacket.Bag>();

		m_ItemList.Clear();

		// Sort-filter mode puts the settings' summary on the category button and turns detailed
		// status off.
		bool use_sort_filter = m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER;
		if( use_sort_filter )
		{
			m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText( current_sort_filter_settings );
			SwitchItemInfoDetail( false );
		}

		for( int i = 0; i < bag.Count; ++i )
		{
			InventoryListResponsePacket.Bag item = bag[i];

			//ロック状態なら売却しない
			if( item.locked )
			{
				continue;
			}

			// アイテム情報からアイテムステータスを取得
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );

			if( use_sort_filter )
			{
				//アイテムのKindでフィルタ
				if( !current_sort_filter_settings.isEnableItemKindFilter( itemElement ) ) continue;
			}
			else if( _category != CATEGORY.ALL && _category != CATEGORY.SORT_FILTER )
			{
				// 指定のカテゴリ以外は除外していく
				int? kind;
				// A weapon or armor counts as unique when it has an element number above 0 or any
				// slot item above 0. Items of other kinds get -1, which never matches, so they are
				// left out.
				if( _category == CATEGORY.UNIQUE )
				{
					bool is_unique = false;
					if( itemElement.itemKind == 2 )
					{
						ItemInfoWeaponResponsePacket weapon_info = m_Manager.m_WeaponIndividualInfo[item.itemUniqueNo];
						is_unique = weapon_info.element_no > 0;
						for( int slot = 0 ; slot < weapon_info.slot_item_no.Length ; slot++ )
						{
							if( weapon_info.slot_item_no[slot] > 0 ) is_unique = true;
						}
					}
					else if( itemElement.itemKind == 3 )
					{
						ItemInfoClothingResponsePacket armor_info = m_Manager.m_ArmorIndividualInfo[item.itemUniqueNo];
						is_unique = armor_info.element_no > 0;
						for( int slot = 0 ; slot < armor_info.slot_item_no.Length ; slot++ )
						{
							if( armor_info.slot_item_no[slot] > 0 ) is_unique = true;
						}
					}
					kind = is_unique ? (int)CATEGORY.UNIQUE : -1;
				}
				else
				{
					kind = GetCategoryFromItemElementKind( (byte)itemElement.itemKind );
				}

				//Kindが指定の物で無かったらcontinue
				if( kind != (int)_category )
				{
					continue;
				}
			}

			//売却可能品
			if( m_Manager.IsGuildPointGet ? !itemElement.isGpExcahngeItem : !itemElement.isSellItem )
			{
				continue;
			}

			//装備一致チェック
			if( EquipItem_Check( item.itemUniqueNo ) == true )
				continue;

			//強化したアイテムは売却しない
			if( m_Manager.IsNoUpgradeItemCheck )
			{
				// An item counts as upgraded when it has any experience or an upgrade count other
				// than 1.
				if( 2 == itemElement.itemKind )
				{
					ItemInfoWeaponResponsePacket info = m_Manager.m_WeaponIndividualInfo[item.itemUniqueNo];
					if( info.Exp != 0 || info.inUpgradeCount != 1 ) continue;
				}
				else if( 3 == itemElement.itemKind )
				{
					ItemInfoClothingResponsePacket info = m_Manager.m_ArmorIndividualInfo[item.itemUniqueNo];
					if( info.Exp != 0 || info.inUpgradeCount != 1 ) continue;
				}
			}

			//レアアイテムは売却しない
			if( m_Manager.IsNoRareItemCheck && itemElement.rare >= 3 )
			{
				continue;
			}

			// Stacks without an awakening count are left out when they have a monster type; stacks
			// with one are left out when it is above 0.
			if( item.arousal_count.HasValue )
			{
				//覚醒していたら売却しない
				if( item.arousal_count.Value > 0 )
				{
					continue;
				}
			}
			else if( item.monster_type > 0 )
			{
				//モンスター装備でないならarousalCountはnullのはず。
				continue;
			}

			// Stacks already fully in the sell list are hidden, while partly selected ones stay
			// with a reduced count.
			int itemCnt = SellItem_GetCount( item.itemUniqueNo );
			if( itemCnt == item.itemCount ) continue;

			m_ItemList.Add( item );
		}

		if( use_sort_filter )
		{
			// Wraps each row so that the sort-filter sort can order it, then unwraps the sorted
			// rows through metaData; entries that do not hold a bag row are dropped.
			List<SortFilterUtil.SortItemInfo> sort_list = new List<SortFilterUtil.SortItemInfo>();
			foreach( InventoryListResponsePacket.Bag item in m_ItemList )
				sort_list.Add( new SortFilterUtil.SortItemInfo( item.index , item.itemElement , item ) );

			SortFilterUtil.ExecItemSort( ref sort_list , current_sort_filter_settings.SortMode );

			m_ItemList.Clear();
			foreach( SortFilterUtil.SortItemInfo sort_info in sort_list )
			{
				InventoryListResponsePacket.Bag? bag_item = sort_info.metaData as InventoryListResponsePacket.Bag?;
				if( bag_item.HasValue )
					m_ItemList.Add( bag_item.Value );
			}
		}
		else
		{
			SortFilterUtil.ExecSortItem( ref m_ItemList , m_SelectSort );
		}

		BagItemBar_ChangePage( _page );
	}

	/// <summary>
	/// Rebuilds the left list on the current page with the current category, then restores focus.
	/// </summary>
	private void BagItemBar_Update()
	{
		ItemList_Create( m_SelectCategory , m_BarPageCtrl.NowPage );
		UpdateFocus();
	}

	//==============================================================================
	private void BagItemBar_ChangePage( int _page )
	{
		m_BarPageCtrl.CalcMaxPage( m_ItemList.Count , PAGE_MAX_BAR );
		int max_page = m_BarPageCtrl.MaxPage;

		if( _page < 0 )
		{
			_page = max_page;
		}

		if( _page > max_page )
		{
			_page = max_page;
		}

		m_BarPageCtrl.NowPage = _page;

		// With nothing to list, the first bar becomes a "none" message and the rest are hidden.
		if( m_ItemList.Count == 0 )
		{
			m_BarList[0].Clear();
			m_BarList[0].SetNone( StringTable.GetStringTable( StringTable.TableData.SALE_ITEM_NONE ) );
			m_BarList[0].gameObject.SetActive( true );

			// 他のバーにも表示しない
			for( int index = 1 ; index < PAGE_MAX_BAR ; index++ )
			{
				m_BarList[index].gameObject.SetActive( false );
				m_BarList[index].Clear();
			}

			return;
		}
		
		int startIdx = m_BarPageCtrl.NowPageAsIdx * PAGE_MAX_BAR;
		int viewIndex = 0;
		// 指定された場所
		bool disable_flag = ( m_SellItemInfoList.Count >= MaxSellItem );
		for( int index = startIdx ; index < startIdx + PAGE_MAX_BAR ; index++ )
		{
			ShopItemBar barInfo = m_BarList[viewIndex];
			barInfo.Clear();

			// 残りの表示目が無いバーは無効に
			if( index >= m_ItemList.Count )
			{
				barInfo.gameObject.SetActive( false );
				viewIndex++;
				continue;
			}

			// 交換で無くなった所持数分表示上で減らす
			InventoryListResponsePacket.Bag item = m_ItemList[index];
			int cnt = SellItem_GetCount( item.itemUniqueNo );

			barInfo.SetItemInfo( item , 
								 item.itemNo , 
								 item.itemUniqueNo , 
								 item.itemCount - cnt , 
								 m_Manager.IsUsingGuildStyleMerchant , 
								 m_Manager.UseGuildStyleEffect1 , 
								 item.released_character_no , 
								 item.uneven_reduce );
			SetItemBarEquipInfo( barInfo );
			barInfo.GuildPointGet = m_Manager.IsGuildPointGet;
			barInfo.SwitchStatusDetail( m_ItemInfoStatusFlag );
			if( disable_flag )
			{
				barInfo.DisableSelect( StringTable.GetStringTable( StringTable.TableData.MY_ITEM_OVER ) );
			}
			else
			{
				barInfo.EnableSelect();
			}
			barInfo.gameObject.SetActive( true );
			viewIndex++;
		}
	}

	//==============================================================================
	private void SellItemList_Add( ShopItemBar _itemBar , int _sellCount )
	{
		if( _sellCount <= 0 )
		{
			return;
		}

		RemoveNonItemBar();

		for( int i = 0 ; i < m_SellItemInfoList.Count ; i++ )
		{
			SellItemInfo info = m_SellItemInfoList[i];
			if( info.UniqueNo == _itemBar.m_UniqueNo )
			{
				// 売却アイテム追加
				info.count = _sellCount;
				m_SellItemInfoList[i] = info;
				// 情報更新
				for( int j = 0 ; j < sellItemBarList.list.Count ; j++ )
				{
					if( sellItemBarList.list[j].m_UniqueNo == _itemBar.m_UniqueNo )
					{
						// 更新
						sellItemBarList.list[j].SetItemInfo( sellItemBarList.list[j].m_ItemStack , 
															 sellItemBarList.list[j].m_ItemNo , 
															 sellItemBarList.list[j].m_UniqueNo , 
															 _sellCount , 
															 m_Manager.IsUsingGuildStyleMerchant , 
															 m_Manager.UseGuildStyleEffect1 ,
															 sellItemBarList.list[j].m_ReleaseCharaNo, 
															 sellItemBarList.list[j].m_Type );
						break;
					}
				}

				SellItemList_SellMoneyUpdate();
				return;
			}
		}

		SellItemInfo sellItemInfo = new SellItemInfo();
		sellItemInfo.bag = _itemBar.m_ItemStack;
		sellItemInfo.itemNo = _itemBar.m_ItemNo;
		sellItemInfo.UniqueNo = _itemBar.m_UniqueNo;
		sellItemInfo.count = _sellCount;
		sellItemInfo.releaseCharaNo = _itemBar.m_ReleaseCharaNo;
		sellItemInfo.type = _itemBar.m_Type;

		m_SellItemInfoList.Add( sellItemInfo );

		if( sellItemBarList.listCount < sellItemBarList.ViewMax )
		{
			ShopItemBar addBar = sellItemBarList.CreateAddBar( Module.gxl<string>( 4101524987u ) );
			addBar.SetItemInfo( _itemBar.m_ItemStack , 
								_itemBar.m_ItemNo , 
								_itemBar.m_UniqueNo , 
								_sellCount , 
								m_Manager.IsUsingGuildStyleMerchant , 
								m_Manager.UseGuildStyleEffect1 ,
								_itemBar.m_ReleaseCharaNo, 
								_itemBar.m_Type );

			addBar.GuildPointGet = m_Manager.IsGuildPointGet;
			SetItemBarEquipInfo( addBar );
			addBar.SwitchStatusDetail( m_ItemInfoStatusFlag );

			sellItemBarList.RepositionBottom();
		}
		else
		{
			// バーがあふれるため空きだけ追加
			sellItemBarList.AddBar( null );
		}

		m_SellBarPanel.RepositionBottom();
		UpdateSellItemScroll();

		UpdateViewBar( sellItemBarList.topIndex );

		SellItemList_SellMoneyUpdate();
	}

	//==============================================================================
	private void EnableOKButton( bool enable )
	{
		m_OKButtonCollision.enabled = enable;

		Color color;
		if( enable ) color = Color.white;
		else color = Color.gray;

		m_OKButtonLabel.color = color;
		m_OKButtonSprite.color = color;

		m_OKButton.defaultColor = Color.white;
	}

	//==============================================================================
	private void UpdateSellItemScroll()
	{
		float scrollValue = sellItemBarList.ScrollBar.scrollValue;
		sellItemBarList.ScrollReset();

		if( scrollValue >= 1f || scrollValue < 0f || sellItemBarList.ScrollBar.barSize >= 1f )
			sellItemBarList.ScrollBar.scrollValue = sellItemBarList.draggablePanel.shouldMoveVertically ? 1f : 0f;
		else
			sellItemBarList.ScrollBar.scrollValue = scrollValue;

		sellItemBarList.BarRoot.Reposition();
	}

	//==============================================================================
	private void SellItemList_Clear()
	{
		if( sellItemBarList.list == null )
		{
			return;
		}

		sellItemBarList.AllBarDestroy();
		m_SellItemInfoList.Clear();
		CreateNonItemBar();
		sellItemBarList.ScrollReset();

		SellItemList_SellMoneyUpdate();
	}

	//==============================================================================
	private int SellItem_GetCount( long _itemUniqueNo )
	{
		for( int i = 0 ; i < m_SellItemInfoList.Count ; i++ )
		{
			SellItemInfo info = m_SellItemInfoList[i];
			if( _itemUniqueNo == m_SellItemInfoList[i].UniqueNo )
			{
				return info.count;
			}
		}

		return 0;
	}

	//==============================================================================
	private void SellItemList_Remove( ShopItemBar _itemBar )
	{
		for( int i = 0 ; i < m_SellItemInfoList.Count ; i++ )
		{
			if( _itemBar.m_UniqueNo == m_SellItemInfoList[i].UniqueNo )
			{
				m_SellItemInfoList.Remove( m_SellItemInfoList[i] );

				if( m_SellItemInfoList.Count >= sellItemBarList.ViewMax )
				{
					// バーは残して表示をずらす
					sellItemBarList.RemoveBarSpace();
					UpdateViewBar( sellItemBarList.topIndex );
					UpdateSellItemScroll();
				}
				else
				{
					sellItemBarList.DestroyBar( _itemBar );
				}

				SellItemList_SellMoneyUpdate();
				break;
			}
		}

		if( sellItemBarList.listCount <= 0 )
		{
			CreateNonItemBar();
		}

		sellItemBarList.RepositionHoldScroll();
	}

	//==============================================================================
	/// <summary>
	/// ItemInfoの状態を反転させる
	/// </summary>
	private void SwitchItemInfoDetail()
	{
		SwitchItemInfoDetail( !m_ItemInfoStatusFlag );
	}

	/// <summary>
	/// ItemInfoの状態を変更する
	/// </summary>
	private void SwitchItemInfoDetail( bool flag )
	{
		m_ItemInfoStatusFlag = flag;

		for( int i = 0 ; i < m_BarList.Count ; i++ )
			m_BarList[i].SwitchStatusDetail( m_ItemInfoStatusFlag );

		for( int i = 0 ; i < sellItemBarList.listCount ; i++ )
			sellItemBarList.list[i].SwitchStatusDetail( m_ItemInfoStatusFlag );
	}

	//==============================================================================
	private void UpdateMyMoney()
	{
		string name = m_Manager.IsGuildPointGet ? Module.gxp<string>( 2789765874u ) : Module.gxp<string>( 2505818621u );

		if( m_Manager.IsGuildPointGet )
			m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Manager.MyGP , false ) + name;
		else
			m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Manager.MyMoney , false ) + name;
	}

	//==============================================================================
	private void SellItemList_SellMoneyUpdate()
	{
		m_SellMoney = 0;

		for( int i = 0 ; i < m_SellItemInfoList.Count ; i++ )
		{
			SellItemInfo info = m_SellItemInfoList[i];
			InventoryListResponsePacket.Bag item = info.bag.Value;

			if( m_Manager.IsGuildPointGet )
			{
				m_SellMoney += (long)info.count * item.itemElement.paymentValue;
			}
			else
			{
				int price;
				if( m_Manager.IsUsingGuildStyleMerchant )
					price = ShopUtil.CalcUsingStyleSellPrice( m_Manager.UseGuildStyleEffect1 , item.itemElement.sellPrice , info.count );
				else
					price = info.count * item.itemElement.sellPrice;

				m_SellMoney += price;
			}
		}

		EnableOKButton( m_SellItemInfoList.Count > 0 );

		// The prefix marks the count once the limit is reached.
		m_SellItemCountLabel.text = ( m_SellItemInfoList.Count >= MaxSellItem ? Module.gxn<string>( 3448141265u ) : Module.gxn<string>( 2294942150u ) ) + 
									string.Format( StringTable.GetStringTable( StringTable.TableData.SELL_ITEM_COUNT ) , m_SellItemInfoList.Count , MaxSellItem );

		long money_count = m_SellMoney + ( m_Manager.IsGuildPointGet ? m_Manager.MyGP : m_Manager.MyMoney );
		m_SellMoneyLabel.text = (money_count > MaxMoneyValue && MaxMoneyValue > 0 ? Module.gxp<string>( 1936026628u ) : Module.gxp<string>( 4097301031u )) + CommonUtil.GetTextOfMoneyAmount( m_SellMoney , false ) + (m_Manager.IsGuildPointGet ? Module.gxm<string>( 337179475u ) : Module.gxp<string>( 2505818621u ));
	}

	//==============================================================================
	/// <summary>
	/// 取引金の算出
	/// </summary>
	/// <param name="itemCnt">アイテムの合計</param>
	/// <param name="itemTransactionValue">アイテム一つの値段</param>
	private bool CheckTransaction( int itemCnt , int itemTransactionValue )
	{
		long money = 0;

		money = m_SellMoney + (long) itemCnt * (long) itemTransactionValue;

		return MaxTransactionValue < money;
	}

	//==============================================================================
	private IEnumerator CreateOverTransactionWindow()
	{
		if( m_Manager.IsGuildPointGet )
		{
			yield return CreateOKFrameWindow( StringTable.GetStringTable( StringTable.TableData.SELL_GP_OVER ) , StringTable.GetStringTable( StringTable.TableData.SELL_GP_TRANSACTION_ERROR ) ,
				StringTable.GetStringTable( StringTable.TableData.SELL_GP_TRANSACTION_OVER_ERROR ) +
				string.Format( Module.gxn<string>( 3882757642u ) , MaxTransactionValue ) );
		}
		else
		{
			yield return CreateOKFrameWindow( StringTable.GetStringTable( StringTable.TableData.SELL_MONEY_OVER ) , StringTable.GetStringTable( StringTable.TableData.SYOUKYAKU_YOKUSEI_ERROR_HEADER ) ,
				StringTable.GetStringTable( StringTable.TableData.SERVER_ERROR_DETAIL1 ) +
				string.Format( Module.gxp<string>( 232749879u ) , MaxTransactionValue ) );
		}
	}

	/// <summary>
	/// Creates the focus component over the current focus targets and lets the right list move
	/// focus through it.
	/// </summary>
	private void SetFocus()
	{
		m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus( GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		sellItemBarList.SetFocusMoveAction( m_MainFocusCom );
	}

	/// <summary>
	/// Focus order: left bars, page controls, category and sort pull-downs, source button, right
	/// bars, then OK and back.
	/// </summary>
	private List<GameObject> GetMainFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		for( int i = 0; i < m_BarList.Count; ++i )
			list.Add( m_BarList[i].gameObject );
		list.AddRange( m_BarPageCtrl.GetFocusObjList() );
		list.AddRange( m_PullDownButton.GetFocusObjList() );
		list.AddRange( m_SortButton.GetFocusObjList() );
		list.Add( m_BagButton );

		list.AddRange( sellItemBarList.GetFocusList() );

		list.Add( m_OKButton.gameObject );
		list.Add( m_BackButton );

		return list;
	}

	/// <summary>
	/// Works out which object gets focus after a rebuild. The placeholder is never focused. A
	/// remembered right index is clamped to the bars that remain, and a left index walks back to
	/// the nearest active bar: index 7 on a page that shows 5 bars lands on 4. With no index, the
	/// current focus is kept.
	/// </summary>
	private void UpdateFocus()
	{
		GameObject focusedObj = m_MainFocusCom.selectedObject;
		if( focusedObj != null && focusedObj == m_NonSellItemBar )
		{
			focusedObj = null;
		}

		//元のバーって何処だ？
		if( rightSelectBarIdx >= sellItemBarList.listCount )
		{
			rightSelectBarIdx = sellItemBarList.listCount - 1;
		}
		if( rightSelectBarIdx >= 0 )
		{
			focusedObj = sellItemBarList.GetBarObject( rightSelectBarIdx );
		}
		else
		{
			//左
			if( leftSelectBarIdx >= 0 )
			{
				for( int idx = leftSelectBarIdx; idx >= 0; --idx )
				{
					GameObject newBar = m_BarList[idx].gameObject;

					if( newBar.activeSelf )
					{
						focusedObj = newBar;
						break;
					}
				}
			}
		}

		m_MainFocusCom.SetParts( GetMainFocusObjList(), true );
		m_MainFocusCom.SelectObject( focusedObj, false );

		UpdateFocusLink();
	}

	/// <summary>
	/// Rebuilds the focus links, with the right list's links pointing to the back button.
	/// </summary>
	private void UpdateFocusLink()
	{
		m_MainFocusCom.ResetItemLinkElem();
		sellItemBarList.SetFocusLink( m_MainFocusCom, m_BackButton, m_BackButton );
	}
}
