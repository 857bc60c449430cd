/*
 * Shows the player's bag as a paged, category-filtered list of item bars so a single item can be
 * picked and destroyed. Init downloads the equipment list and the inventory, then sorts each
 * destroyable bag entry into per-category lists. For weapons and armor it also waits for per-item
 * detail fetches to finish. CreateExec builds up to ten bars for the current page and category.
 * Selecting a bar fills the detail window. destroySelect sends the dump request and then either
 * closes the window with an OK result or reloads everything through Init.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

// 個別アイテム破棄のバッグウィンドウ
public class IndividualItemDestroyBagWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;           // タイトルラベル
	[SerializeField] private UILabel m_CategoryButtonLabel;  // カテゴリーボタンのラベル
	[SerializeField] private UILabel m_BackButtonLabel;      // 戻るボタンのラベル
	[SerializeField] private UILabel m_WeightLabel;          // 重量ラベル
	[SerializeField] private UILabel m_WeightTextLabel;      // 重量のTextラベル
	[SerializeField] private UILabel m_FrameLabel;           // フレームラベル
	[SerializeField] private UILabel m_FrameTextLabel;       // フレームのTextラベル
	[SerializeField] private UILabel m_CategoryTextLabel;    // カテゴリーのTextラベル
	[SerializeField] private UILabel m_PageLabel;            // ページラベル

	[SerializeField] private UIGrid m_BarGrid;               // バーを配置するグリッド;

	[SerializeField] private UIDraggablePanel m_DraggablePanel;	// ドラッグパネル

	/// <summary>
	/// Bars currently parented to m_BarGrid; DeleteBar destroys them and empties this list before
	/// each rebuild.
	/// </summary>
	List<ItemInfoBar> m_BarList = null;                                 // バーリスト
	private GameObject m_BarPrefab = null;                              // バーのプレファブ
	/// <summary>
	/// One list per category index: 0 all, 1 consumable, 2 weapon, 3 armor, 4 attachment, 5 other,
	/// 6 vehicle. The indices match m_CategoryNames and ItemCategory. Awake allocates MAX_BAR_COUNT
	/// lists, so indices 0 to 6 are filled and the rest stay empty.
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList = null;  // アイテム情報リスト
	/// <summary>
	/// Total weight of every bag entry with a known item definition, including locked and equipped
	/// ones, because Init adds weight before filtering.
	/// </summary>
	private int m_Wight = 0;                                            // 現在の重量値
	private int m_Frame = 0;                                            // 現在のフレーム数
	/// <summary>
	/// Free bag slots exist while m_Frame is below this; destroySelect uses that to decide whether
	/// to close.
	/// </summary>
	private int m_FrameMaxCount = 0;                                    // 最大フレーム数

	[SerializeField] private UIInput m_PageInput;            // ページ指定インプット
	private int m_PageMax = 1;                               // 最大ページ表示
	/// <summary>
	/// One-based page number; CreateExec clamps it down to m_PageMax and PageUpdate clamps it into
	/// 1..m_PageMax.
	/// </summary>
	private int m_NumPage = 1;                               // 現在表示しているページ番号
	const int MAX_BAR_COUNT = 10;                            // バーの最大数

	private readonly string SELECT_METHOD_NAME = "OnBarClick";  // 選択時呼ばれるメソッド名
	private readonly string EVENT_METHOD_NAME = "EventMethodName";  // カテゴリー選択時呼ばれるメソッド名

	[SerializeField] private UIGrid m_CategoryGrid;                // カテゴリーバーを配置するグリッド
	[SerializeField] private TweenScale m_TweenScale;              // カテゴリーウィンドウのトゥイーン用
	[SerializeField] private UnityEngine.BoxCollider m_FullCollider;       // 画面全体を覆うコライダー
	private string[] m_CategoryNames =
	{
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_ALL),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_CONSUME),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_WEAPON),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_ARMOR),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_ATTACHMENT),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_ITEM),
		StringTable.GetStringTable(StringTable.TableData.ID_POLICE_DESTROY_CATEGORY_VEHICLE)
	};
	/// <summary>
	/// Cast to int to index m_ItemInfoList, so the category enum order must match the list indices
	/// Init fills.
	/// </summary>
	private ItemBagUIManager.ItemCategory m_CategoryIndex;       // 現在表示しているカテゴリー
	private CategoryBar[] m_CategoryBarArray;                    // カテゴリーバーリスト

	/// <summary>
	/// Keyed by itemUniqueNo; CreateExec reads these by key, so every weapon on a page must already
	/// have an entry.
	/// </summary>
	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList = null;
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList = null;

	private EquipListResponsePacket m_EQListPacket = null;       // 装備リスト

	/// <summary>
	/// Tracked by itemUniqueNo across reloads; Init swaps in the fresh bag copy so counts stay
	/// current.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_SelectBag;   // 現在選択しているバッグ

	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);       // ドラッグパネルのデフォルトポジション
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 400f);	// デフォルトのクリップレンジ

	IndividualItemDestroyDetailWindow m_DetailWindow;       // 詳細ウィンドウ
	ItemElement m_RevivalItemEle = null;                    // 復活チケットのアイテムエレメント
	/// <summary>
	/// Called with Close on cancel or back, and with OK after a successful destroy that closes the
	/// window.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result = null;  // リザルトデリゲート

	UIFocusableComponent m_FocusCom;        // フォーカスコンポーネント
	UIFocusableComponent m_CatFocusCom;     // カテゴリーバーフォーカスコンポーネント

	public static IndividualItemDestroyBagWindow Create(System.Action<GameConstants.WindowResult> result)
	{
		// Instantiates the window prefab and stores the callback before the caller gets the
		// component back.
		IndividualItemDestroyBagWindow obj = CommonApiBase.CreateUi("IndividualItemDestroy", "IndividualItemDestroyBagWindow.prefab").GetComponent<IndividualItemDestroyBagWindow>();
		obj.m_Result = result;
		return obj;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<ItemInfoBar>();
		// Sized to the whole UI root and left disabled; CategoryOpen turns it on while the
		// category list is open, and its state doubles as the open/closed flag.
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		m_FullCollider.enabled = false;
		// The detail window is created here, so GetFocusObjList can include its parts from
		// SetFocus onward.
		m_DetailWindow = IndividualItemDestroyDetailWindow.Create( this );
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_OK);
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_TITLE );
		m_WeightTextLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_WEIGHT );
		m_FrameTextLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_FRAME );
		m_CategoryTextLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CATEGORY );

		m_BarPrefab = (GameObject)Resources.Load("IndividualItemDestroy/ItemInfoBar");
		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		for( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
			m_ItemInfoList.Add( new List<InventoryListResponsePacket.Bag>() );
		}

		// The revival ticket's definition is only looked up if the constant exists; destroySelect
		// reads its weight.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.REVIVAL_ITEM_NO );
		if( constElement != null ) {
			int rivivalNo = int.Parse( constElement.value[0] );
			m_RevivalItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find( rivivalNo );
		}

		// Slots stay null until CategoryBarCreate runs in Start, so SetFocus gives the category
		// focus component an empty list at first.
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		SetFocus();
	}

	/// <summary>
	/// Category bars must exist before Init so focus lists are complete. Afterwards the category
	/// window is hidden and its tween rewound to the closed state.
	/// </summary>
	IEnumerator Start()
	{
		CategoryBarCreate();

		yield return Init();

		CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject, false );
		m_TweenScale.Reset( false );
		m_TweenScale.enabled = false;
		m_FullCollider.enabled = false;
	}

	/// <summary>
	/// Clears only the seven category lists in use plus both detail caches, so a reload through
	/// Init starts from empty data.
	/// </summary>
	void AllListClear()
	{
		for( int i = 0; i < m_CategoryNames.Length; i++ )
		{
			m_ItemInfoList[i].Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// Can run again after a failed or partial destroy. Totals are reset first, and the connect
	/// dialog stays up until all data has arrived.
	/// </summary>
	public IEnumerator Init()
	{
		m_Wight = 0;
		m_Frame = 0;
		m_FrameMaxCount = 0;

		AllListClear();
		DraggablePanelReset();
		CommonUtilBase.CreateConnectDialog();

		// 装備リストを取得
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>( ( EquipListResponsePacket obj ) =>
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket() );

		// インベントリリストを取得
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart( ( InventoryListResponsePacket obj ) =>
		{
			bags = obj.inBag;
			m_Frame = obj.inBagItemCount;
			m_FrameMaxCount = obj.inBagFrameCount;
			m_FrameLabel.text = m_Frame + StringTable.GetStringTable( StringTable.TableData.COMMON_SLASH ) + m_FrameMaxCount;
		} );
		// With at most one bag entry there may be nothing to show, so the detail window starts
		// hidden; CreateExec shows it again when bars exist.
		if( bags.Length <= 1 ) {
			m_DetailWindow.gameObject.SetActive( false );
		}

		// データ作成
		ItemElement item;
		foreach( var bag in bags )
		{
			item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			if( item == null )continue;
			// Weight is summed before the equipped and locked filters, so the label shows the full
			// bag load.
			m_Wight += item.weight * bag.itemCount;

			// 装備品は削除対象外
			if( item.itemKind == 2 || item.itemKind == 3 ) {
				if( System.Array.FindIndex( m_EQListPacket.inEquipItemList, ( id ) => bag.itemUniqueNo == id ) >= 0 ) continue;
			}
			else if( item.itemKind == 6 || item.itemKind == 7 ) {
				if( System.Array.FindIndex( m_EQListPacket.avatarItemList, ( id ) => bag.itemUniqueNo == id ) >= 0 ) continue;
			}
			if( bag.locked ) continue;

			// Every kept bag goes into the all list; kinds not listed in the switch, such as 5,
			// appear only there.
			m_ItemInfoList[0].Add( bag ); //	全て
			switch( item.itemKind ) {
			case 1:
				m_ItemInfoList[1].Add( bag ); //	消費アイテム
				break;
			case 2:
				m_ItemInfoList[2].Add( bag ); //	武器
				// Detail fetches run in parallel as separate coroutines; each adds its result to
				// the cache keyed by unique number.
				StartCoroutine( CommonUtil.GetWeaponUniqueInfo( bag,
					( CommonUtilBase.WeaponUniqueInfos weapon ) =>
					{
						m_WeaponUniqueInfoList.Add( weapon.wepPacket.inUniqueNo, weapon );
					}
				) );
				break;
			case 3:
				m_ItemInfoList[3].Add( bag ); //	防具
				StartCoroutine( CommonUtil.GetClothUniqueInfo( bag,
					( CommonUtilBase.ClothUniqueInfos cloth ) =>
					{
						m_ClothUniqueInfoList.Add( cloth.clothPacket.inUniqueNo, cloth );
					}
				) );
				break;
			case 4:
				m_ItemInfoList[6].Add( bag ); //	車
				break;
			case 6:
				m_ItemInfoList[4].Add( bag ); //	アタッチメント
				break;
			case 7:
				m_ItemInfoList[5].Add( bag ); //	その他
				break;
			}
		}
		m_WeightLabel.GetComponent<UILabel>().text = m_Wight + StringTable.GetStringTable( StringTable.TableData.COMMON_SLASH ) + PlayerController.inst.playerStatus.maxWeight;

		// Waits frame by frame until one detail entry exists for every weapon and armor entry.
		// Example: 3 weapons and 2 armors need 5 cache entries before bars are built.
		int loopValue = m_ItemInfoList[2].Count + m_ItemInfoList[3].Count;
		while( loopValue != m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count )
		{
			yield return null;
		}
		CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
		// Keeps the previous selection after a reload if that unique item is still in the current
		// category; otherwise the selection is dropped and the detail window hidden.
		if( m_SelectBag.HasValue ) {
			int selIndex = m_ItemInfoList[(int)m_CategoryIndex].FindIndex( ( b ) => b.itemUniqueNo == m_SelectBag.Value.itemUniqueNo );
			if( selIndex >= 0 ) {
				m_SelectBag = m_ItemInfoList[(int)m_CategoryIndex][selIndex];
				m_DetailWindow.SetInfo( m_SelectBag.Value );
			}
			else {
				m_SelectBag = null;
				m_DetailWindow.gameObject.SetActive( false );
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		// Rebuilds the focus list, since bars were recreated.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	/// <summary>
	/// Builds the bars for page m_NumPage of the given list and refreshes page count, label and
	/// focus. Calling it removes all existing bars first.
	/// </summary>
	void CreateExec( List<InventoryListResponsePacket.Bag> items )
	{
		int init = 0;
		int numPage = 0;
		int numItems = 0;

		DeleteBar();

		// Ceiling division with a minimum of one page. Example: 23 items give 23/10 = 2, remainder
		// 3 adds a page, so 3 pages; 0 items give 1 page.
		m_PageMax = items.Count / MAX_BAR_COUNT;
		if( items.Count % MAX_BAR_COUNT > 0 ) {
			m_PageMax++;
		}
		if( m_PageMax == 0 ) {
			m_PageMax++;
		}
		if( m_NumPage > m_PageMax ) {
			m_NumPage = m_PageMax;
		}
		PageLabelUpdate();

		// An empty category still gets one bar in off mode, so the grid is not blank.
		if( items.Count <= 0 ) {
			// アイテムが無い場合は空のバーを表示
			GameObject emptyObj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			ItemInfoBar emptyBar = emptyObj.GetComponent<ItemInfoBar>();
			emptyBar.SetOffMode();
			m_BarList.Add( emptyBar );
			m_BarGrid.Reposition();
			m_DetailWindow.gameObject.SetActive( false );
			return;
		}

		if( !m_DetailWindow.gameObject.activeInHierarchy ) {
			m_DetailWindow.gameObject.SetActive( true );
		}

		// Example: page 3 of 23 items gives init 20, numItems 3, so bars for items 20 to 22 are
		// built.
		init = (m_NumPage - 1) * MAX_BAR_COUNT;
		numItems = items.Count - init;
		if( numItems > MAX_BAR_COUNT ) {
			numPage = MAX_BAR_COUNT;
		}else {
			numPage = numItems;
		}

		for( int i = init; i < init + numPage; i++ ) {
			GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );	// ItemInfoBarを生成する
			if( obj == null ) continue;

			// Lets dragging on a bar scroll the shared draggable panel.
			UIDragPanelContents cont = obj.AddComponent<UIDragPanelContents>();
			cont.draggablePanel = m_DraggablePanel;
			ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();

			ItemData eleData = GlobalResources.GLOBAL_RESOURCES.itemData;

			InventoryListResponsePacket.Bag bag = items[i];
			ItemElement ele = eleData.find( bag.itemNo );
			bar.WindowHalfSize = 200f;
			bar.SetBag( bag );
			bar.SetEventReceiver( gameObject, SELECT_METHOD_NAME );

			// Weapons and armor show stats from the caches filled in Init. The equip mark is set
			// from the same equipment list Init used for filtering.
			if( ele.itemKind == 2 || ele.itemKind == 3 ) {
				bool isEq = System.Array.FindIndex( m_EQListPacket.inEquipItemList, ( id ) => bag.itemUniqueNo == id ) >= 0;
				bar.IsEquip = isEq;
				bar.SetEquipMark( isEq, StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_EQUIP_WEAPON ), new Color32( 255, 0, 0, 255 ), new Color32( 0, 0, 0, 255 ) );
				if( ele.itemKind == 2 ) {
					bar.SetWeaponInfo( m_WeaponUniqueInfoList[bag.itemUniqueNo], true );
				}
				else {
					bar.SetArmorInfo( m_ClothUniqueInfoList[bag.itemUniqueNo], true );
				}
			}
			else if( ele.itemKind == 6 || ele.itemKind == 7 ) {
				bar.SetLabel( ele.jpName, string.Empty );
				bool isAvEq = System.Array.FindIndex( m_EQListPacket.avatarItemList, ( id ) => bag.itemUniqueNo == id ) >= 0;
				bar.SetEquipMark( isAvEq, StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_EQUIP_CLOTHING ), new Color32( 255, 0, 0, 255 ), new Color32( 0, 0, 0, 255 ) );
			}
			else if( ele.itemKind == 1 && ele.isShortCut > 0 ) {
				Shortcut shortcut = ShortCutManager.m_inst.myCharaShortcut;
				bool isShortCut = shortcut.IsShortCut(bag.itemUniqueNo);
				bar.SetLabel( ele.jpName, string.Empty );
				bar.SetEquipMark( isShortCut, StringTable.GetStringTable( StringTable.TableData.ID_SHORTCUT_NUMBER_SHORT ), new Color32( 0, 200, 255, 255 ), new Color32( 0, 0, 255, 255 ) );
			}
			else{
				bar.SetLabel( ele.jpName, string.Empty );
				bar.SetEquipMark( false, string.Empty, Color.white, Color.white );
			}
			m_BarList.Add( bar );

			// Restores the highlight and detail view when the selected item lands on this page.
			if( m_SelectBag.HasValue && m_SelectBag.Value.itemUniqueNo == bag.itemUniqueNo ) {
				SelectExec( bag );
			}
		}
		m_BarGrid.Reposition();

		m_FocusCom.SetParts( GetFocusObjList(), false );
	}

	void DeleteBar()
	{
		if( m_BarList != null ) {
			for( var i = 0; i < m_BarList.Count; ++i ) {
				// DestroyImmediate removes bars at once, unlike Destroy, which waits until the end
				// of the frame. The Reposition later in the same frame then lays out only the new
				// bars.
				DestroyImmediate( m_BarList[i].gameObject ); // バー解除
			}
			m_BarList.Clear();
		}
	}

	/// <summary>
	/// Records the bag as selected, fills the detail window and lets each bar update its background
	/// for the chosen unique number.
	/// </summary>
	void SelectExec( InventoryListResponsePacket.Bag bag )
	{
		m_SelectBag = bag;
		// A reload whose selected item was gone hid the detail window; a new choice shows it again.
		if( !m_DetailWindow.gameObject.activeInHierarchy ) {
			m_DetailWindow.gameObject.SetActive( true );
		}
		m_DetailWindow.SetInfo( bag );	//アイテム詳細ウィンドウを表示
		foreach( ItemInfoBar barInfo in m_BarList )
		{
			barInfo.BackColorCheck( bag.itemUniqueNo );
		}
	}

	/// <summary>
	/// Does nothing with a single page. Otherwise clamps the request, e.g. 0 becomes 1 and 5 of 3
	/// becomes 3. It then resets scrolling, clears the selection and rebuilds.
	/// </summary>
	void PageUpdate( int in_page )
	{
		int page = 0;

		if( m_PageMax <= 1 ) {
			return;
		}

		page = in_page;
		if( page < 1 ) {
			page = 1;
		}
		else if( page > m_PageMax ){
			page = m_PageMax;
		}
		m_NumPage = page;

		DraggablePanelReset();
		m_SelectBag = null;
		CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
	}

	void PageLabelUpdate()
	{
		// Shows the prefix string, current page, slash and page count, and mirrors the page number
		// into the input field.
		m_PageLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_SYSTEM_178 ) + m_NumPage + StringTable.GetStringTable( StringTable.TableData.COMMON_SLASH ) + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}

	/// <summary>
	/// Puts the scroll panel back at its default position and clip window.
	/// </summary>
	public void DraggablePanelReset()
	{
		m_DraggablePanel.ResetPosition();
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// Scrolls so the selected bar is near the top. The shift is 100 units per bar index, capped at
	/// index 6. Example: index 8 becomes 6, the panel moves up 600 and the clip centre moves down
	/// 600, so the clip stays over the same screen area.
	/// </summary>
	public void DraggablePanelSet()
	{
		if( !m_SelectBag.HasValue ) {
			DraggablePanelReset();
			return;
		}

		// 選択中のアイテムのバーを探す
		int compBagNo = -1;
		for( int i = 0; i < m_BarList.Count; i++ ) {
			var bag = m_BarList[i].Bag;
			if( bag.itemUniqueNo == m_SelectBag.Value.itemUniqueNo ) {
				compBagNo = i;
				break;
			}
		}
		if( compBagNo >= 0 ) {
			if( compBagNo > MAX_BAR_COUNT - 4 ) {
				compBagNo = MAX_BAR_COUNT - 4;
			}
			m_DraggablePanel.transform.localPosition = new Vector3( DEFAULT_PANEL_POS.x, DEFAULT_PANEL_POS.y + ( compBagNo * 100 ), 0f );
			m_DraggablePanel.panel.clipRange = new Vector4( DEFAULT_PANEL_CLIPRANGE.x, DEFAULT_PANEL_CLIPRANGE.y - ( compBagNo * 100 ), DEFAULT_PANEL_CLIPRANGE.z, DEFAULT_PANEL_CLIPRANGE.w );
		}
		else {
			DraggablePanelReset();
		}
	}

	/// <summary>
	/// Creates one bar per category name. The index stored in CategoryNo is what CategorySort later
	/// casts to a category and uses as a list index.
	/// </summary>
	public void CategoryBarCreate()
	{
		GameObject barPrefab = (GameObject)Resources.Load("IndividualItemDestroy/CategoryBar");

		for( int i = 0; i < m_CategoryBarArray.Length; i++ ) {
			m_CategoryBarArray[i] = CommonApiBase.CreatePreUI( barPrefab, m_CategoryGrid.transform ).GetComponent<CategoryBar>();
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
			m_CategoryBarArray[i].eventReceiver = gameObject;
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;	//BarShortの座標移動を元に戻す
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;	//くっつけてからBarShortの拡大縮小を戻す
		}

		m_CategoryGrid.Reposition();

		// フォーカス処理
		m_CatFocusCom.SetParts( GetCatFocusObjList(), true );
	}

	/// <summary>
	/// Switches category: updates the button text, goes back to page 1, rebuilds bars, toggles the
	/// category window and resets scrolling. The selection is cleared only after the rebuild, so a
	/// bar selected during that rebuild does not stay selected.
	/// </summary>
	private void CategorySort(CategoryBar bar)
	{
		m_CategoryButtonLabel.text = bar.CategoryName;
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;
		m_NumPage = 1;
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);

		CategoryOpen();
		DraggablePanelReset();

		m_SelectBag = null;
	}

	/// <summary>
	/// Toggles the category window. The full-screen collider flips with it, and category focus
	/// follows the collider's state.
	/// </summary>
	public void CategoryOpen()
	{
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
		m_TweenScale.Toggle();
		if( m_FullCollider.enabled ) {
			m_FullCollider.enabled = false;
		}
		else {
			m_FullCollider.enabled = true;
		}

		// フォーカス処理
		m_CatFocusCom.enabled = m_FullCollider.enabled;
	}

	/// <summary>
	/// Once toggled closed (collider off), deactivates every category bar.
	/// </summary>
	public void CategotyTweenEnd()
	{
		if( m_FullCollider.enabled == false ) {
			foreach( CategoryBar bar in m_CategoryBarArray ) {
				CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
			}
		}
	}

	//ボタンが押されたときに反応Event InspecterにD&D可能
	public override void OnChildClick(GameObject component)
	{
		// Dispatches on the child object's name. Page01 and ButtonMidTones both toggle the
		// category window.
		string name = component.name;

		if( name == "ButtonCancel" ) {
			// The callback runs before the detail window and this window are destroyed.
			m_Result( GameConstants.WindowResult.Close );
			DestroyImmediate( m_DetailWindow.gameObject );
			DestroyImmediate( gameObject );
		}
		else if( name == "Page01" ) {
			CategoryOpen();
		}
		else if( name == "PageMinus" ) {
			PageUpdate( m_NumPage - 1 );
		}
		else if( name == "PagePlus" ) {
			PageUpdate( m_NumPage + 1 );
		}
		else if( name == "ButtonMidTones" ) {
			CategoryOpen();
		}
	}

	public override void OnChildSubmit( GameObject component )
	{
		if( component.name == "InputSearch" ) {
			// The typed text is converted within 1..m_PageMax, then PageUpdate rebuilds that page.
			m_NumPage = CommonUtilBase.StringToInt( 1, m_PageMax, m_PageInput.text );
			PageUpdate( m_NumPage );
			m_PageInput.text = m_NumPage.ToString();
		}
	}

	/// <summary>
	/// Same close path as the cancel button.
	/// </summary>
	public override void OnBackKey()
	{
		m_Result( GameConstants.WindowResult.Close );
		DestroyImmediate( m_DetailWindow.gameObject );
		DestroyImmediate( gameObject );
	}

	/// <summary>
	/// Starts the destroy request coroutine on this component and returns its handle so callers can
	/// wait on it.
	/// </summary>
	public Coroutine DestroySelect( InventoryListResponsePacket.Bag bag, int selectNum )
	{
		return StartCoroutine( destroySelect( bag, selectNum ) );
	}

	/// <summary>
	/// Sends the dump request for selectNum units of one unique item. On any NG result it shows a
	/// message and reloads through Init after the player confirms.
	/// </summary>
	public IEnumerator destroySelect( InventoryListResponsePacket.Bag bag, int selectNum )
	{
		CommonUtilBase.CreateConnectDialog();
		InventoryDumpResponsePacket inventoryDumpResPacket = null;
		//アイテム削除
		yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>( ( InventoryDumpResponsePacket dst ) =>
		{
			inventoryDumpResPacket = dst;
		}, new InventoryDumpRequestPacket( bag.itemUniqueNo, (short)selectNum ) );
		CommonUtilBase.DeleteConnectDialog();

		switch( inventoryDumpResPacket.inResult ) {
		case InventoryDumpResponsePacket.Result.NG:
			OkWindowExec.Create( ( res ) => { 
				StartCoroutine( Init() );
			}, StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM ), StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM0 ));
			break;
		case InventoryDumpResponsePacket.Result.NG_NON:
			OkWindowExec.Create( ( res ) => { 
				StartCoroutine( Init() );
			}, StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM ), StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM1 ));
			break;
		case InventoryDumpResponsePacket.Result.NG_EQUIP:
			// エラー
			OkWindowExec.Create( ( res ) => { 
				StartCoroutine( Init() );
			}, StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM ), StringTable.GetStringTable( StringTable.TableData.ID_POLICE_DESTROY_CONFIRM2 ));
			break;
		case InventoryDumpResponsePacket.Result.OK:
			bool isClose = false;
			ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			// 復活チケットを受け取れる重量・枠があるか
			if( m_Wight - ( ele.weight * selectNum ) <= m_Wight - m_RevivalItemEle.weight ) {
				if( m_Frame < m_FrameMaxCount ) {
					isClose = true;
				}
				else if( bag.itemCount - selectNum <= 0 ) {
					isClose = true;
				}
			}

			// If the ticket can be received, the window closes with OK; otherwise it stays open
			// and reloads the inventory.
			if( isClose ) {
				m_Result( GameConstants.WindowResult.OK );
				DestroyImmediate( m_DetailWindow.gameObject );
				DestroyImmediate( gameObject );
			}
			else {
				StartCoroutine( Init() );
			}
			break;
		}

		yield return null;
	}

	/// <summary>
	/// Sets up two focus groups. The main one covers list and buttons. The category one starts
	/// disabled, is enabled by submitting on BtnSearchRight, and turns itself off on any submit.
	/// </summary>
	private void SetFocus()
	{
		// フォーカス処理
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		m_FocusCom.onSubmitKeyAction = ( GameObject obj ) =>
		{
			if( obj != null ) {
				if( obj.name == "BtnSearchRight" ) {
					// 決定処理を起動する(他と操作が違うのでメソッドじゃないです)
					m_CatFocusCom.enabled = true;
				}
			}
			return;
		};
		m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus( GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		m_CatFocusCom.onSubmitKeyAction = ( GameObject obj ) =>
		{
			m_CatFocusCom.enabled = false;
			return;
		};
		m_CatFocusCom.enabled = false;	// となりのカテゴリーは最初はフォーカスをきっておく
	}

	/// <summary>
	/// The order of additions is the order handed to the focus component: category button, bars,
	/// page minus, detail window parts, page plus, back button, page input.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.Add( m_CategoryButtonLabel.transform.parent.gameObject );
		foreach( ItemInfoBar item in m_BarList ){
			objList.Add( item.gameObject );
		}
		objList.Add( this.transform.Find( "PageMinus" ).gameObject );
		if( m_DetailWindow != null ) {
			objList.AddRange( m_DetailWindow.GetFocusObjList() );
		}
		objList.Add( this.transform.Find( "PagePlus" ).gameObject );
		objList.Add( m_BackButtonLabel.transform.parent.gameObject );
		objList.Add( m_PageInput.gameObject );

		return objList;
	}

	/// <summary>
	/// Skips null slots, so it returns an empty list before CategoryBarCreate has run.
	/// </summary>
	private List<GameObject> GetCatFocusObjList()
	{
		CategoryBar bar = null;

		List<GameObject> objList = new List<GameObject>();

		for( int i = 0; i < m_CategoryBarArray.Length; i++ ) {
			bar = m_CategoryBarArray[i];
			if( bar != null ) {
				objList.Add( bar.gameObject );
			}
		}

		return objList;
	}
}
