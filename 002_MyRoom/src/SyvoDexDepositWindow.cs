/*
 * Lists inventory bags in a paged, sortable popup and lets the player pick one and deposit it
 * through SyvoDexUIManager. Create instantiates the window and hands it the manager and a result
 * callback. Awake labels the UI and pre-builds a fixed pool of bars. Start restores the saved sort
 * kind, builds the pull-downs and runs Init to load the list. Every later change (category, sort,
 * filter, page, deposit, inventory switch) rebuilds m_SelectList, clears the selection and calls
 * UpdateBar, which fills the pooled bars for the current page and re-selects a bar. Button clicks
 * go through OnChildClick into the OnClickTask coroutine, and Close saves the sort kind, reports
 * Cancel and destroys the window.
 */
using System.Collections; // IEnumerator
using System.Collections.Generic; // List<>
using UnityEngine; // MonoBehaviour

public class SyvoDexDepositWindow : UiPanelControl
{
	/// <summary>
	/// Both the size of the bar pool and the page size: page N shows m_SelectList indices (N-1)*10
	/// through (N-1)*10+9.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// The bars are draggable only when at least this many items remain from the page's first
	/// index. For example, a last page holding 3 items disables dragging, and UpdateBar then resets
	/// the scroll.
	/// </summary>
	readonly int DRAGGABLE_BAR_COUNT = 4;
	readonly int NON_TRADE_BAN_LEVEL = 4;

	/// <summary>
	/// PlayerPrefs key for the sort kind. Start reads it and Close writes it, so a sort change is
	/// remembered only when the window is left through Close.
	/// </summary>
	readonly string SORT_SETTING_KEY = "SyvoDexDepositWindow_SortKind";

	/// <summary>
	/// These strings are handed to each CategoryBar as callWhenSelected, with this object as
	/// eventReceiver. They have to keep matching the method names SelectSortBar and CategoryRefine.
	/// </summary>
	readonly string SORT_BAR_EVENT_METHOD_NAME = "SelectSortBar";
	readonly string EVENT_METHOD_NAME = "CategoryRefine";
	readonly string CREATE_BAR_PREFAB_NAME = "CommonPrefab/ItemInfoBarContents";
	private SyvoDexUIManager manager;

	[SerializeField] private UILabel m_LeftTitleLabel = null;
	[SerializeField] private UILabel m_CategoryButtonLabel = null;
	[SerializeField] private UILabel m_CloseButtonLabel = null;
	[SerializeField] private UILabel m_InventoryChageTextLabel = null;
	[SerializeField] private UILabel m_InventoryChageButtonLabel = null;
	[SerializeField] private UILabel m_CategoryTextLabel = null;
	[SerializeField] private GameObject m_CategoryButtonObj = null;
	[SerializeField] private UISprite m_CategoryButtonBack = null;
	[SerializeField] private UILabel m_SortButtonLabel = null;
	[SerializeField] private UILabel m_SortTextLabel = null;
	[SerializeField] private GameObject m_SortButtonObj = null;
	[SerializeField] private UILabel m_TitleLabel = null;
	[SerializeField] private UILabel m_SendButtonLabel = null;
	[SerializeField] private GameObject m_SendButtonObj = null;
	[SerializeField] private GameObject m_CloseButtonObj = null;
	[SerializeField] private BarPageControl m_BarPageCtrl = null;
	[SerializeField] private ItemDescPanel m_ItemDescPanel = null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;
	[SerializeField] private Camera m_BarScrollCamera = null;
	[SerializeField] private UICamera m_BarScrollUICamera = null;
	[SerializeField] private UIViewport m_DraggableCamera = null;
	/// <summary>
	/// A fixed pool of MAX_BAR_COUNT bars made once in CreateBar. UpdateBar refills them for each
	/// page and never creates or destroys bars.
	/// </summary>
	private List<ItemInfoBar> m_BarList = null;
	private GameObject m_BarPrefab = null;
	/// <summary>
	/// The current ordered list that pages index into. Every refresh replaces it, and it is never
	/// edited item by item.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectList = null;
	[SerializeField] private UIGrid m_CategoryGrid = null;
	[SerializeField] private TweenScale m_TweenScale = null;
	[SerializeField] private BoxCollider m_CategoryFullCollider = null;
	/// <summary>
	/// Sized to m_CategoryNames. When the new filter sort is off, CategoryBarCreate leaves the last
	/// slot null.
	/// </summary>
	private CategoryBar[] m_CategoryBarArray = null;
	[SerializeField] private UIGrid m_SortGrid = null;
	[SerializeField] private TweenScale m_SortTweenScale = null;
	[SerializeField] private BoxCollider m_SortFullCollider = null;
	private CategoryBar[] m_SortBarArray = null;
	/// <summary>
	/// Flipped by ChangeInventory and passed to manager.DepositInit. It also decides which text the
	/// inventory switch button shows.
	/// </summary>
	bool m_dispInventoryIsBag = true;

	/// <summary>
	/// The full focus order from the last GetFocusObjList call. defaultMoveIgnoreCond looks up
	/// positions in it.
	/// </summary>
	private List<GameObject> focusList = null;
	private List<GameObject> item_detail_list = null;
	/// <summary>
	/// The page controls from m_BarPageCtrl. update_button_link reads entries 0 and 1, so it needs
	/// at least two.
	/// </summary>
	private GameObject[] a_page_ctrl = null;

	/// <summary>
	/// Bounds of the bar range inside focusList. GetFocusObjList sets start to 0 and end to 2 plus
	/// the bar count, which is 12 with ten bars.
	/// </summary>
	private int bar_list_count_start = -1;
	private int bar_list_count_end = -1;

	private ItemInfoBar m_SelectBar = null;
	private InventoryListResponsePacket.Bag? m_SelectBag = null;
	/// <summary>
	/// Absolute m_SelectList index of the last clicked bar. Clearing the selection does not reset
	/// it, so UpdateBar uses it to re-select the same slot after a refresh.
	/// </summary>
	private int m_SelectBagPegeNum;
	/// <summary>
	/// The array index becomes CategoryBar.CategoryNo, and CategoryRefine casts that number
	/// straight to ItemKind. The order must therefore follow the ItemKind values, and the last
	/// entry is shown only when the new filter sort is on.
	/// </summary>
	private string[] m_CategoryNames = new string[]
	{
		StringTable.GetStringTable((StringTable.TableData)(200)),
		StringTable.GetStringTable((StringTable.TableData)(201)),
		StringTable.GetStringTable((StringTable.TableData)(202)),
		StringTable.GetStringTable((StringTable.TableData)(203)),
		StringTable.GetStringTable((StringTable.TableData)(204)),
		StringTable.GetStringTable((StringTable.TableData)(205)),
		StringTable.GetStringTable((StringTable.TableData)(206)),
		StringTable.GetStringTable((StringTable.TableData)(4618)),
	};
	/// <summary>
	/// The index is cast to SortKind in SelectSortBar. Start uses the saved PlayerPrefs value
	/// directly as an index into this array.
	/// </summary>
	private string[] m_SortNames = new string[]
	{
		StringTable.GetStringTable((StringTable.TableData)(4624)),
		StringTable.GetStringTable((StringTable.TableData)(4625)),
		StringTable.GetStringTable((StringTable.TableData)(4626)),
	};

	/// <summary>
	/// 現在表示しているカテゴリ
	/// </summary>
	private SyvoDexUIManager.ItemKind m_NowDispKind;

	private SortFilterUtil.SortKind m_NowSortKind;

	/// <summary>
	/// The callback supplied to Create. Close invokes it with Cancel before the window is
	/// destroyed.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result = null;

	/// <summary>
	/// Focus groups: m_FocusCom is the main layout, m_PullDownFocusCom and m_SortPullDownForcusCom
	/// are the two pull-downs, and m_DetailFocusCom is entered by submitting on a bar.
	/// </summary>
	private UIFocusableComponent m_FocusCom = null;
	private UIFocusableComponent m_PullDownFocusCom = null;
	private UIFocusableComponent m_DetailFocusCom = null;
	private UIFocusableComponent m_SortPullDownForcusCom = null;

	/// <summary>
	/// Set in Awake. When true, the SORT_FILTER category exists and list rebuilds go through
	/// CreateFilterList.
	/// </summary>
	bool m_useNewFilterSort = false;
	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings = null;
	/// <summary>
	/// True while Init is fetching data. During that time bar clicks from the scroll panel are
	/// dropped.
	/// </summary>
	bool m_isUpdateInfo = false;

	/// <summary>
	/// Set by OnChildClick and cleared when OnClickTask finishes. While set, further child clicks
	/// and bar clicks are ignored.
	/// </summary>
	bool isTaskRun = false;

	/// <summary>
	/// manager and m_Result are assigned after CreateUi returns, so Awake, which can run during
	/// instantiation, must not use them. Start and Init run later and can.
	/// </summary>
	public static SyvoDexDepositWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		SyvoDexDepositWindow win = CommonApiBase.CreateUi("PopUpWindow", "SyvoDexDepositWindow").GetComponent<SyvoDexDepositWindow>();
		win.manager = SyvoDexUIManager.inst;
		win.m_Result = res;
		CommonApiBase.AddDeleteUIObject(win.gameObject);

		return win;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)(5988));

		m_CategoryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(200));
		m_InventoryChageTextLabel.text = StringTable.GetStringTable((StringTable.TableData)(1626));
		m_InventoryChageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(1624));
		m_SortTextLabel.text = StringTable.GetStringTable((StringTable.TableData)(214));
		m_ItemDescPanel.SetDescText(StringTable.GetStringTable((StringTable.TableData)(5989)));

		// スクロール用カメラが存在する際はそちらを使用する
		GameObject photo_prize_base_obj = GameObject.Find( "TownOverlapUI/UIPanelObject/PhotoPrizeBase" );

		// If that scene object and child exist, the drag viewport follows its camera. fullSize is
		// orthographicSize divided by the viewport rect height; for example, size 1 with rect
		// height 0.5 gives 2.
		if( photo_prize_base_obj != null )
		{
			Transform obj_transform = photo_prize_base_obj.transform.Find( "Window/OperateButtonFoot" );

			if( obj_transform != null )
			{
				Camera source_camera = obj_transform.gameObject.GetComponent<Camera>();
				m_DraggableCamera.sourceCamera = source_camera;
				m_DraggableCamera.fullSize = source_camera.orthographicSize / source_camera.rect.height;
			}
		}

		m_SortBarArray = new CategoryBar[m_SortNames.Length];
		// A full-screen collider that is enabled only while the sort pull-down is open. SortOpen
		// treats its enabled state as the open flag.
		m_SortFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

		m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)(5987));
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(2));

		m_CategoryTextLabel.text = StringTable.GetStringTable((StringTable.TableData)(199));

		m_SendButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(5977));
		m_BarList = new List<ItemInfoBar>();

		m_BarPrefab = (GameObject)Resources.Load(CREATE_BAR_PREFAB_NAME);

		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		m_CategoryFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

		// Ignored while Init is refreshing, because the bars may still show stale bags at that
		// point.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { if (m_isUpdateInfo) return; ClickBar(bar); };

		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort( GameConstants.USE_NEW_SORT_FILTER_BAG );

		if( m_useNewFilterSort )
		{
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.Bag );
		}

		// The pool must exist before UpdateFunc or Init call UpdateBar, since UpdateBar indexes
		// m_BarList directly.
		CreateBar();

		// On a page change the old highlight is dropped and the bars are redrawn. UpdateBar then
		// auto-selects a bar on the new page.
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			if( m_SelectBar != null )
			{
				m_SelectBar.ChangeColor( false );
			}

			m_SelectBar = null;
			m_SelectBag = null;
			UpdateBar();
		};
	}

	IEnumerator Start()
	{
		// The saved value is used without bounds checks, both as the SortKind and as an index into
		// m_SortNames. The default is 0.
		int selectSortKind = PlayerPrefs.GetInt( SORT_SETTING_KEY, 0 );

		m_NowSortKind = (SortFilterUtil.SortKind)selectSortKind;

		m_SortButtonLabel.text = m_SortNames[selectSortKind];

		CategoryBarCreate();

		m_CategoryButtonBack.transform.parent.gameObject.GetComponent<UIButton>().UpdateColor( true, true );

		// Init must finish before SetFocus. Init's UpdateBar skips focus linking while m_FocusCom
		// is still null, and SetFocus does that linking afterwards.
		yield return Init();

		//フォーカス更新
		SetFocus();

		// The detail focus group starts off. It is switched on only by submitting on a bar and
		// switched off again by cancel.
		if( m_DetailFocusCom != null )
		{
			m_DetailFocusCom.enabled = false;
		}

		// The pull-downs start closed. CategoryOpen and SortOpen read the disabled colliders as
		// the closed state.
		m_TweenScale.enabled = false;
		m_TweenScale.Reset( false );
		m_CategoryFullCollider.enabled = false;

		CreateSortBar();

		m_SortTweenScale.enabled = false;
		m_SortTweenScale.Reset( false );
		m_SortFullCollider.enabled = false;

		m_TweenScale.gameObject.SetActive( false );

		if( NetManager.inst.banTradeLostHour != 0 ) // 取引停止制約中は出品させない
		{
			m_SendButtonObj.SetActive( false );
		}
	}

	/// <summary>
	/// Init disables the category button and sets m_isUpdateInfo while it works, so no category
	/// change or bar click can interleave with the request. It shows the connect dialog and waits
	/// for the status packet. Then it rebuilds the list for the current category or filter, clamps
	/// the page, clears the selection, and redraws while keeping the scroll position.
	/// </summary>
	public IEnumerator Init()
	{
		m_CategoryButtonObj.GetComponent<Collider>().enabled = false;

		if( m_DetailFocusCom != null )
		{
			m_DetailFocusCom.enabled = false;
		}

		m_isUpdateInfo = true;

		CommonUtilBase.CreateConnectDialog();

		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( ( ChrStatResponsePacket obj ) =>
		{
			PlayerController.inst.playerStatus.UpdateStatus( obj );
		}, new ChrStatRequestPacket() );

		//指定カテゴリの持ち物だけ抽出する
		if( m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER )
		{
			CreateFilterList();
			m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText( m_sortFilterSettings );
		}
		else
		{
			m_SelectList = manager.GetItemBagInfos( m_NowDispKind );
			SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );
		}

		m_BarPageCtrl.CalcMaxPage( m_SelectList.Count, MAX_BAR_COUNT );

		// Clamps the page after the list shrinks. For example, if page 3 was shown and only 15
		// items remain, MaxPage becomes 2 and NowPage drops to 2.
		if( m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage )
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}

		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor( false );
		}

		m_SelectBar = null;
		m_SelectBag = null;

		UpdateBar( true );

		m_CategoryButtonObj.GetComponent<Collider>().enabled = true;
		m_isUpdateInfo = false;

		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateBar()
	{
		ItemInfoBar bar = null;
		UIDragPanelContents draggable_bar = null;

		for ( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
			bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<ItemInfoBar>();

			// This name matters: SetFocus's submit handler recognises bars by it.
			bar.gameObject.name = "ItemInfoBarContents";

			// Each bar gets a drag component bound to the panel's draggable panel. UpdateBar
			// toggles that component per page.
			draggable_bar = bar.gameObject.AddComponent<UIDragPanelContents>();
			draggable_bar.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar( bar.gameObject );
			bar.gameObject.SetActive( false );

			m_BarList.Add( bar );
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// UpdateBar fills the pooled bars for the current page, then re-selects a bar and sets the
	/// scroll. Example with 23 items: page 2 starts at index 10 with 13 items left, so the bars are
	/// draggable and show items 10–19. Page 3 starts at 20 with 3 left, so it is not draggable,
	/// bars 0–2 are shown and bars 3–9 are hidden.
	/// </summary>
	private void UpdateBar(bool scrollHold = false)
	{
		int page_top_index = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;
		bool draggable = m_SelectList.Count - page_top_index >= DRAGGABLE_BAR_COUNT;

		m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);

		for ( int bar_index = 0; bar_index < MAX_BAR_COUNT; bar_index++ )
		{
			int select_list_index = page_top_index + bar_index;

			m_BarList[ bar_index ].GetComponent<UIDragPanelContents>().enabled = draggable;

			if( select_list_index < m_SelectList.Count )
			{
				m_BarList[ bar_index ].gameObject.SetActive( true );

				ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_SelectList[select_list_index].itemNo );

				// An item number missing from itemData skips filling this bar.
				if( item_element == null )
				{
					continue;
				}

				m_BarList[ bar_index ].SetBag( m_SelectList[ select_list_index ] );
				m_BarList[ bar_index ].SetLabel( item_element.JpNameWithColor, string.Empty );

				// For kinds 2 and 3, the mark is shown only if the item allows shortcuts and its
				// unique number is registered in the character's shortcut. IsEquip is always
				// cleared for these kinds. Kind 1 uses the same registration check, and every
				// other kind gets the mark cleared.
				if ( item_element.itemKind == 2 || item_element.itemKind == 3 )
				{
					Shortcut shortcut = ShortCutManager.m_inst.myCharaShortcut;
					bool is_equip = ( item_element.isShortCut > 0 ) ? shortcut.IsShortCut( m_SelectList[select_list_index].itemUniqueNo ) : false;

					m_BarList[ bar_index ].IsEquip = false;
					m_BarList[ bar_index ].BuffEffectLayer = TorrelixLayerMask.inst.UI_EFFECT;

					m_BarList[ bar_index ].SetEquipMark( is_equip, "EquipIcon_red_Small", new Color32( 0, 200, 255, 255 ), new Color32( 0, 0, 255, 255 ) );
				}
				else if ( item_element.itemKind == 1 && item_element.isShortCut > 0 )
				{
					Shortcut shortcut = ShortCutManager.m_inst.myCharaShortcut;
					InventoryListResponsePacket.Bag bag = m_SelectList[select_list_index];
					bool flag = shortcut.IsShortCut( bag.itemUniqueNo );
					m_BarList[ bar_index ].SetEquipMark( flag, "EquipIcon_red_Small", new Color32( 0, 200, 255, 255 ), new Color32( 0, 0, 255, 255 ) );
				}
				else
				{
					m_BarList[ bar_index ].SetEquipMark( false, string.Empty, Color.white, Color.white );
				}
			}
			else if( select_list_index == 0 )
			{
				// 一件も無い時は先頭のバーだけ無効状態で残す
				m_BarList[ bar_index ].gameObject.SetActive( true );
				m_BarList[ bar_index ].SetOffMode();
			}
			else
			{
				m_BarList[ bar_index ].gameObject.SetActive( false );
			}
		}

		// The set of active bars has changed, so the focus links are rebuilt.
		update_button_link();

		float scroll_value = m_ScrollBarPanel.ScrollBar.scrollValue;

		// The scroll position is kept only when the caller asked to hold it and the page is
		// draggable. Otherwise it goes to the top value 0.001.
		if ( scrollHold == false || draggable == false )
		{
			scroll_value = 0.001f;
		}

		int num = 0;

		// The bar re-selected is at the same slot (the stored index modulo 10) on the current
		// page. If that index has fallen off the list, the last bar on the page is chosen instead.
		// Example: the stored index is 10, the list shrinks to 10 and the page is clamped to 1.
		// Then 9 < 10 gives num 0, so the scroll goes to 1, and num becomes min(10, 10) - 1 = 9,
		// the last bar.
		if( m_SelectList.Count > 0 )
		{
			num = m_SelectBagPegeNum % MAX_BAR_COUNT;

			// 選択していたアイテムが無くなった場合、ページの最後のアイテムを選択
			if( m_SelectList.Count - 1 < m_SelectBagPegeNum || m_SelectList.Count - 1 < page_top_index + num )
			{
				if( num == 0 )
				{
					scroll_value = 1f;
				}

				num = Mathf.Clamp( m_SelectList.Count - page_top_index, 0, MAX_BAR_COUNT ) - 1;
			}

			ClickBar(m_BarList[num].gameObject);
		}

		// ScrollReset runs first, so the value set next is not overwritten.
		m_ScrollBarPanel.ScrollReset();
		m_ScrollBarPanel.ScrollBar.scrollValue = scroll_value;
	}

	/// <summary>
	/// The bar list is refetched for the new kind and sorted, and the view always returns to page
	/// 1. UpdateBar recalculates MaxPage again from the fetched list.
	/// </summary>
	private void ChangeCategory(SyvoDexUIManager.ItemKind kind)
	{
		m_NowDispKind = kind;
		m_BarPageCtrl.CalcMaxPage(manager.GetItemBagInfosCount(m_NowDispKind), MAX_BAR_COUNT);

		m_SelectList = manager.GetItemBagInfos( m_NowDispKind );
		SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );

		m_BarPageCtrl.NowPage = 1;

		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor( false );
		}

		m_SelectBar = null;
		m_SelectBag = null;
		UpdateBar();
	}

	/// <summary>
	/// Choosing the current kind does nothing. Otherwise the existing list is re-sorted in place,
	/// so a filtered list keeps its filter.
	/// </summary>
	private void ChangeSort(SortFilterUtil.SortKind kind)
	{
		if( m_NowSortKind == kind ) return;

		m_NowSortKind = kind;

		SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );

		m_BarPageCtrl.CalcMaxPage( m_SelectList.Count, MAX_BAR_COUNT );

		m_BarPageCtrl.NowPage = 1;

		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor( false );
		}

		m_SelectBar = null;
		m_SelectBag = null;
		UpdateBar();
	}

	/// <summary>
	/// ClickBar rejects the click while the manager is waiting or a task is running. It also
	/// rejects objects without ItemInfoBar, bags unknown to itemData and off-mode bars. Otherwise
	/// it moves the highlight and records the bar's absolute list index from the page and the slot.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		if (manager.IsWait == true)
		{
			return;
		}

		if ( isTaskRun )
		{
			return;
		}

		var bar = obj.GetComponent<ItemInfoBar>();

		if ( bar == null )
		{
			return;
		}

		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.Bag.itemNo);

		if ( itemElement == null )
		{
			return;
		}

		if ( bar.IsOffMode == true )
		{
			return;
		}

		manager.IsWait = true;

		if ( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor( false );
		}

		bar.ChangeColor( true );
		m_SelectBag = bar.Bag;
		m_SelectBar = bar;

		for ( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
			if (m_BarList[i] == bar)
			{
				// For example, slot 4 on page 3 gives 2*10+4 = 24.
				m_SelectBagPegeNum = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT + i;
				break;
			}
		}

		manager.IsWait = false;
	}

	/// <summary>
	/// Switches the deposit source, waits for the manager to reload it, then reloads the current
	/// category on page 1 and relabels the switch button.
	/// </summary>
	public IEnumerator ChangeInventory()
	{
		m_dispInventoryIsBag = !m_dispInventoryIsBag;

		yield return manager.DepositInit( m_dispInventoryIsBag );

		ChangeCategory( m_NowDispKind );

		if ( m_dispInventoryIsBag )
		{
			m_InventoryChageButtonLabel.text = StringTable.GetStringTable( ( StringTable.TableData )1624 );
		}
		else
		{
			m_InventoryChageButtonLabel.text = StringTable.GetStringTable( ( StringTable.TableData )1625 );
		}
	}

	/// <summary>
	/// カテゴリ作るよ
	/// </summary>
	public void CategoryBarCreate()
	{
		List<GameObject> focus_list = new List<GameObject>();

		GameObject p = (GameObject)Resources.Load( "CommonPrefab/CategoryButtonProportional200_100" );

		int count = m_CategoryBarArray.Length;

		// 新しいソートフィルターが使えない時は最後のカテゴリを出さない
		if( m_useNewFilterSort == false )
		{
			count--;
		}

		for ( int i = 0; i < count; i++ )
		{
			m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(p, m_CategoryGrid.transform).GetComponent<CategoryBar>();
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
			m_CategoryBarArray[i].eventReceiver = gameObject;

			focus_list.Add( m_CategoryBarArray[ i ].gameObject );
		}

		m_PullDownFocusCom = UIFocusableComponent.CreateAndSetFocus( focus_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		m_CategoryGrid.Reposition();
	}

	/// <summary>
	/// Invoked by name from a category bar. CategoryOpen is called first to toggle the pull-down
	/// shut. SORT_FILTER opens the filter window instead of loading a category directly.
	/// </summary>
	private void CategoryRefine(CategoryBar bar)
	{
		m_CategoryButtonLabel.text = bar.CategoryName;

		CategoryOpen();

		if ( m_useNewFilterSort && bar.CategoryNo == (int)SyvoDexUIManager.ItemKind.SORT_FILTER )
		{
			m_NowDispKind = SyvoDexUIManager.ItemKind.SORT_FILTER;
			SortFilterClick();
		}
		else
		{
			ChangeCategory( (SyvoDexUIManager.ItemKind)bar.CategoryNo );
		}
	}

	private void InventoryChenge(CategoryBar bar)
	{
		manager.DepositInit(true);
		ChangeCategory(m_NowDispKind);
	}

	/// <summary>
	/// Builds the sort pull-down the same way as the categories. CategoryNo equals the index in
	/// m_SortNames.
	/// </summary>
	public void CreateSortBar()
	{
		List<GameObject> focus_list = new List<GameObject>();

		GameObject p = (GameObject)Resources.Load( "CommonPrefab/SortPopupBar" );

		int count = m_SortBarArray.Length;
		for ( int i = 0; i < count; i++ )
		{
			m_SortBarArray[i] = CommonApiBase.CreatePreUI(p, m_SortGrid.transform).GetComponent<CategoryBar>();
			m_SortBarArray[i].CategoryNo = i;
			m_SortBarArray[i].CategoryName = m_SortNames[i];
			m_SortBarArray[i].transform.parent = m_SortGrid.transform;
			m_SortBarArray[i].transform.localPosition = Vector3.zero;
			m_SortBarArray[i].transform.localScale = Vector3.one;
			m_SortBarArray[i].callWhenSelected = SORT_BAR_EVENT_METHOD_NAME;
			m_SortBarArray[i].eventReceiver = gameObject;

			focus_list.Add( m_SortBarArray[ i ].gameObject );
		}

		m_SortPullDownForcusCom = UIFocusableComponent.CreateAndSetFocus( focus_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		m_SortGrid.Reposition();
	}

	/// <summary>
	/// Closes the sort pull-down through the toggle, then applies the chosen kind.
	/// </summary>
	private void SelectSortBar( CategoryBar bar )
	{
		m_SortButtonLabel.text = bar.CategoryName;

		SortOpen();
		ChangeSort((SortFilterUtil.SortKind)bar.CategoryNo);
	}

	/// <summary>
	/// The window is hidden while the filter window is open. Its callback shows the window again
	/// and applies the returned settings.
	/// </summary>
	public void SortFilterClick()
	{
		gameObject.SetActive( false );

		ItemSortFilterWindow.CreateNameSearch(( ret )=>{
			gameObject.SetActive( true );
			ChangeSortFilter( ret );
		},
		m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.Bag);
	}

	/// <summary>
	/// The new settings are stored, so Init and the refresh after a deposit reuse them. The list is
	/// then rebuilt from scratch on page 1.
	/// </summary>
	void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;

		m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText( m_sortFilterSettings );

		CreateFilterList(); //リストの情報更新

		m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);

		m_BarPageCtrl.NowPage = 1;

		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeColor(false);
		}

		m_SelectBar = null;
		m_SelectBag = null;

		UpdateBar();
	}

	/// <summary>
	/// カテゴリ画面を開閉する
	/// </summary>
	public void CategoryOpen()
	{
		m_TweenScale.gameObject.SetActive( true );
		m_TweenScale.Toggle();

		if( m_CategoryFullCollider.enabled )
		{
			m_PullDownFocusCom.gameObject.SetActive( false );
			m_CategoryFullCollider.enabled = false;

			if( m_SortFullCollider.enabled == false )
			{
				m_BarScrollCamera.depth = 5;
				m_BarScrollUICamera.eventReceiverMask = 1 << TorrelixLayerMask.inst.UI;
			}
		}
		else
		{
			m_PullDownFocusCom.gameObject.SetActive( true );
			UIFocusManager.RequestFocus( m_PullDownFocusCom );

			m_CategoryFullCollider.enabled = true;
			m_BarScrollCamera.depth = 0;

			m_BarScrollUICamera.eventReceiverMask = 1;
		}
	}

	/// <summary>
	/// Mirrors CategoryOpen for the sort pull-down. The bar camera is restored only when the
	/// category pull-down is closed too.
	/// </summary>
	public void SortOpen()
	{
		m_SortTweenScale.gameObject.SetActive( true );
		m_SortTweenScale.Toggle();

		if( m_SortFullCollider.enabled )
		{
			m_SortPullDownForcusCom.gameObject.SetActive( false );
			m_SortFullCollider.enabled = false;

			if( m_CategoryFullCollider.enabled == false )
			{
				m_BarScrollCamera.depth = 5;
				m_BarScrollUICamera.eventReceiverMask = 1 << TorrelixLayerMask.inst.UI;
			}
		}
		else
		{
			m_SortPullDownForcusCom.gameObject.SetActive( true );
			UIFocusManager.RequestFocus( m_SortPullDownForcusCom );

			m_SortFullCollider.enabled = true;
			m_BarScrollCamera.depth = 0;

			m_BarScrollUICamera.eventReceiverMask = 1;
		}
	}

	/// <summary>
	/// Clicks on objects whose collider is disabled are ignored, which is how Init blocks the
	/// category button. The flag is cleared through the callback when OnClickTask ends.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if ( isTaskRun || manager.IsWait )
		{
			return;
		}

		if ( component.GetComponent<Collider>().enabled == false )
		{
			return;
		}

		isTaskRun = true;

		StartCoroutine( OnClickTask( ( bool result ) => {
			isTaskRun = result;
		}, component ) );
	}

	/// <summary>
	/// OnClickTask dispatches on the clicked object's name. The deposit is started as a separate
	/// coroutine and not awaited, so result(false) clears isTaskRun while the deposit is still
	/// running.
	/// </summary>
	IEnumerator OnClickTask(System.Action<bool> result, GameObject component)
	{
		switch ( component.name )
		{
		case "GuestWindow_Destroy":
			if ( m_SelectBag.HasValue )
			{
				// After the deposit, the same list rebuild as Init runs (filter or category), then
				// the page clamp. UpdateBar then re-selects a neighbouring item through
				// m_SelectBagPegeNum.
				StartCoroutine( manager.ItemDepositTask( m_SelectBag.Value, () => {
					if( m_useNewFilterSort && m_NowDispKind == SyvoDexUIManager.ItemKind.SORT_FILTER )
					{
						CreateFilterList();
					}
					else
					{
						m_SelectList = manager.GetItemBagInfos( m_NowDispKind );
						SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );
					}

					m_BarPageCtrl.CalcMaxPage( m_SelectList.Count, MAX_BAR_COUNT );

					if( m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage )
					{
						m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
					}

					UpdateBar();
				} ) );
			}
			break;
		case "GuestWindow":
			Close();
			break;
		case "SyvoDexWindow":
			yield return ChangeInventory();
			break;
		// The next two cases both toggle the category pull-down. One requires the sort pull-down
		// to be closed, and the other requires m_TweenScale to be disabled; the two sort cases
		// below follow the same pattern.
		case "EquipWindow":
			if( m_SortFullCollider.enabled == false )
			{
				CategoryOpen();
			}
			break;
		case "BagTownWindow":
			if( m_TweenScale.enabled == false )
			{
				CategoryOpen();
			}
			break;
		case "StatusWindow":
			if( m_CategoryFullCollider.enabled == false )
			{
				SortOpen();
			}
			break;
		case "SyvoDexBuyWindow":
			if( m_SortTweenScale.enabled == false )
			{
				SortOpen();
			}
			break;
		}

		// Clears isTaskRun through OnChildClick's callback.
		result( false );
	}

	/// <summary>
	/// Starts from every bag of kind ALL and wraps each one as SortItemInfo with the bag as
	/// metaData. It filters and sorts by m_sortFilterSettings, then unwraps the bags, skipping any
	/// metaData that is not a Bag. A final ExecSortItem means m_NowSortKind decides the final
	/// order.
	/// </summary>
	void CreateFilterList()
	{
		List<InventoryListResponsePacket.Bag> total_list = new List<InventoryListResponsePacket.Bag>();
		total_list.AddRange( manager.GetItemBagInfos( SyvoDexUIManager.ItemKind.ALL ) );

		List<SortFilterUtil.SortItemInfo> sort_info = new List<SortFilterUtil.SortItemInfo>();

		foreach( InventoryListResponsePacket.Bag bag in total_list )
		{
			sort_info.Add( new SortFilterUtil.SortItemInfo( bag.index, bag.itemElement, bag ) );
		}

		// フィルター、ソート処理
		SortFilterUtil.ExecFilterSort( ref sort_info, m_sortFilterSettings );

		// 新しいのを作る
		m_SelectList = new List<InventoryListResponsePacket.Bag>();

		foreach( SortFilterUtil.SortItemInfo info in sort_info )
		{
			InventoryListResponsePacket.Bag? struc = info.metaData as InventoryListResponsePacket.Bag?;

			if( struc.HasValue )
			{
				m_SelectList.Add( struc.Value );
			}
		}

		SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );
	}

	/// <summary>
	/// The callback runs before DestroyImmediate, so the window still exists while it runs.
	/// </summary>
	private void Close()
	{
		CommonUtilBase.DeleteConnectDialog();
		PlayerPrefs.SetInt( SORT_SETTING_KEY, (int)m_NowSortKind );

		CommonApi.ActionInspectionNotifyStart();

		m_Result(GameConstants.WindowResult.Cancel);
		GameObject.DestroyImmediate(gameObject);
	}

	public override void OnBackKey()
	{
		Close();
	}

	/// <summary>
	/// A submit on a bar hands focus to the detail group at item_detail_list[1].
	/// defaultMoveIgnoreCond returns true for every object from index bar_list_count_end onward
	/// (close button, description panel, send and page controls), which rely on the explicit links.
	/// Given GetFocusObjList's order, item_detail_list[0] and [1] are the category and sort
	/// buttons, and the two detail links point them at each other.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );

		//リストにコールバックを登録
		m_FocusCom.onSubmitKeyAction = ( GameObject obj ) =>
		{
			//もし、Barだったら
			if ( obj != null && obj.name == "ItemInfoBarContents" )
			{
				m_DetailFocusCom.SelectObjectWithCheck( item_detail_list[1] );
				m_DetailFocusCom.enabled = true;
				m_DetailFocusCom.SelectReset();
			}
		};

		m_FocusCom.disableDefaultLRMove = true;

		m_FocusCom.SetCancelButtonChange( m_CloseButtonObj );

		m_FocusCom.defaultMoveIgnoreCond = ( xselectObj ) =>
		{
			int currentIndex = focusList.IndexOf(xselectObj);

			return bar_list_count_end <= currentIndex;
		};

		update_button_link();

		// This second GetFocusObjList call again overwrites focusList, a_page_ctrl and the bar
		// bounds with an identically ordered list.
		m_DetailFocusCom = UIFocusableComponent.CreateAndSetFocus( GetDetailFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );

		//escが押された際
		m_DetailFocusCom.onCancelKeyAction = () =>
		{
			m_DetailFocusCom.enabled = false;
		};

		m_DetailFocusCom.disableDefaultMove = true;
		m_DetailFocusCom.enableDisabledColMove = true;

		m_DetailFocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( item_detail_list[0], item_detail_list[1], item_detail_list[1], item_detail_list[1], item_detail_list[1] ) );
		m_DetailFocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( item_detail_list[1], item_detail_list[0], item_detail_list[0], item_detail_list[0], item_detail_list[0] ) );
	}

	/// <summary>
	/// フォーカスボタンの設定
	/// </summary>
	private void update_button_link()
	{
		if ( m_FocusCom == null ) return;

		m_FocusCom.ResetItemLinkElem();

		GameObject fCheck = null; //表示中の先頭のバー

		GameObject fLeft = null; //表示中の最後のバー

		foreach ( ItemInfoBar bar in m_BarList )
		{
			if ( bar == null || bar.gameObject == null )
			{
				continue;
			}

			if ( bar.gameObject.activeInHierarchy == false )
			{
				continue;
			}

			if ( fCheck == null )
			{
				fCheck = fLeft = bar.gameObject;
			}
			else
			{
				fLeft = bar.gameObject;
			}
		}

		UIFocusableItemLinkUtility.FormatPageCtrl( m_FocusCom, fLeft, m_CategoryButtonObj, a_page_ctrl );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_CategoryButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, m_SortButtonObj, null ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_SortButtonObj, a_page_ctrl[1], m_BarList[0].gameObject, null, m_CategoryButtonObj ) );

		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_CloseButtonObj, a_page_ctrl[1], m_CategoryButtonObj, null, a_page_ctrl[1] ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( a_page_ctrl[1], m_SortButtonObj, m_SortButtonObj, m_SendButtonObj, a_page_ctrl[ 0 ] ) );

		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_SendButtonObj, m_SortButtonObj, a_page_ctrl[1], m_CloseButtonObj, a_page_ctrl[1] ) );
	}

	/// <summary>
	/// フォーカス対象のリストを作る
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		/// フォーカス対象をリストアップ
		List<GameObject> list = new List<GameObject>();

		bar_list_count_start = list.Count;

		//フォーカスの可能性がある物をリスト化していく
		list.Add( m_CategoryButtonObj );

		list.Add( m_SortButtonObj );

		foreach ( ItemInfoBar bar in m_BarList )
		{
			list.Add( bar.gameObject );
		}

		bar_list_count_end = list.Count;

		list.Add(m_CloseButtonObj);
		list.AddRange(m_ItemDescPanel.GetFocusObjList());

		list.Add(m_SendButtonObj);

		//ページ送り
		var page_ctrl_list = m_BarPageCtrl.GetFocusObjList();

		list.AddRange( page_ctrl_list );

		a_page_ctrl = page_ctrl_list.ToArray();

		focusList = list;

		return list;
	}

	/// <summary>
	/// Keeps the GetFocusObjList result in item_detail_list and returns a separate copy of it.
	/// </summary>
	private List<GameObject> GetDetailFocusObjList()
	{
		/// フォーカス対象をリストアップ
		List<GameObject> list = new List<GameObject>();

		//こっちでも使用できるようにする
		item_detail_list = GetFocusObjList();

		list.AddRange( item_detail_list );

		return list;
	}

	private void OnDisable()
	{
		StopCoroutine("CoroutineName");
	}
}
