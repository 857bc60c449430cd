/*
 * Lets the player pick upgrade materials for the target item held by EQUpgradeWindowManager: the
 * left scroll list offers candidate items from the bag or the warehouse, the right list holds the
 * chosen materials, and moving items between them updates the experience, cost and level-cap
 * readouts. CreateCurrentItemList rebuilds the candidates from the manager's inventory lists
 * through category or sort-filter rules, minus counts already chosen. Bar clicks either move items
 * at once through the private MaterialAdd/MaterialRemove or open the manager's count windows.
 * After each change WindowUpdate recomputes totals with CalculateExpAndCost, repaints both lists
 * and rebuilds focus. Awake must run before Init, because Init and WindowUpdate use the lists,
 * constants and focus component it creates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// OnChildClick and OnBackKey are the UiPanelControl hooks through which button clicks and the back
/// key reach this panel.
/// </summary>
public class EQUpgradeItemSelectWindow : UiPanelControl {

    /// <summary>
    /// Hands out the live material list itself, not a copy, so a caller sees every later add or
    /// removal.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> MaterialList => m_MaterialItemList;

    [SerializeField] private UILabel m_LeftTitleLabel	= null;
	[SerializeField] private UILabel m_BagNameLabel		= null;
	[SerializeField] private UILabel m_BagButtonLabel	= null;
	
	/// <summary>
	/// True while the left list shows bag contents, false for the warehouse; ClickBagButton flips
	/// it, which also chooses which saved sort-filter settings apply.
	/// </summary>
	bool isBagList;

	//共通
	public enum CATEGORY{
		/// <summary>
		/// Each value equals the position of its entry in m_CategoryConvert, which Awake relies on
		/// when it names entries by index and GetCategoryFromItemElementKind relies on when it
		/// casts a category to int.
		/// </summary>
		ALL			= 0,
		USE			= 1,
		WEAPON		= 2,
		ARMOR		= 3,
		COLLECT		= 4,
		AVA_WEAPON	= 5,
		AVA_ARMOR	= 6,
		UNIQUE		= 7,
		SORT_FILTER = 8,
	}

	/// <summary>
	/// Links a list category to the item kind it filters on and to its display name; the
	/// constructor leaves the name empty, and Awake fills it in through the array index because a
	/// struct copy would not keep the change.
	/// </summary>
	private struct CategoryConvert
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

	/// <summary>
	/// Order must follow CATEGORY. ALL, UNIQUE and SORT_FILTER carry no item kind of their own, so
	/// a lookup by kind NONE stops at ALL, the first entry.
	/// </summary>
	private CategoryConvert[] m_CategoryConvert =
	{
		new CategoryConvert(CATEGORY.ALL		, ItemElementBase.NewItemKind.NONE		),
		new CategoryConvert(CATEGORY.USE		, ItemElementBase.NewItemKind.USE		),
		new CategoryConvert(CATEGORY.WEAPON		, ItemElementBase.NewItemKind.WEAPON	),
		new CategoryConvert(CATEGORY.ARMOR		, ItemElementBase.NewItemKind.ARMOR		),
		new CategoryConvert(CATEGORY.COLLECT	, ItemElementBase.NewItemKind.COLLECT	),
		new CategoryConvert(CATEGORY.AVA_WEAPON	, ItemElementBase.NewItemKind.AVA_WEAPON),
		new CategoryConvert(CATEGORY.AVA_ARMOR	, ItemElementBase.NewItemKind.AVA_ARMOR	),
		new CategoryConvert(CATEGORY.UNIQUE		, ItemElementBase.NewItemKind.NONE		),
		new CategoryConvert(CATEGORY.SORT_FILTER, ItemElementBase.NewItemKind.NONE		),
	};
	[SerializeField] private UILabel m_CategoryNameLabel		= null;
	[SerializeField] private PullDownListButton m_PullDownListButton = null;
	
	/// <summary>
	/// Active filter of the left list, read by CreateCurrentItemList when rebuilding and by
	/// MaterialRemove when deciding whether a returned item should reappear.
	/// </summary>
	private CATEGORY m_NowCategory;
	
	[SerializeField] private UILabel m_EquipInfoButtonLabel		= null;
	[SerializeField] private UILabel m_EquipInfoNameLabel		= null;

	/// <summary>
	/// When true each bar shows its equipment details; every repaint reapplies it to the bars.
	/// </summary>
	private bool m_EquipInfoStatus = false;
	
	private readonly string RED_COLOR	= "[FF0000]";
	private readonly string WHITE_COLOR	= "[FFFFFF]";
	
	// アイテムバー
	[SerializeField] private ScrollBarPanelInfo m_BagBarScrollPanel = null;
	/// <summary>
	/// UpdateBagPanel assigns items from m_CurrentItemList to these bars in order, starting at the
	/// scroll's top index.
	/// </summary>
	private ScrollBarList<EQUpgradeItemBar> m_BagBarList;
	private List<InventoryListResponsePacket.Bag> m_CurrentItemList;
	/// <summary>
	/// Placeholder shown when no candidate is left; while it is non-null UpdateBagPanel draws
	/// nothing.
	/// </summary>
	private EQUpgradeItemBar			m_NotExistBar;
	
	[SerializeField] private UILabel m_RightTitleLabel			= null;
	[SerializeField] private UILabel m_SelectMaterialLabel		= null;
	[SerializeField] private ScrollBarPanelInfo m_MatBarScrollPanel = null;
	/// <summary>
	/// Same pairing as the left list: bars over m_MaterialItemList, with m_NotSelectedBar as the
	/// placeholder that stops UpdateMaterialPanel while no material is chosen.
	/// </summary>
	private ScrollBarList<EQUpgradeItemBar> m_MaterialBarList;
	private List<InventoryListResponsePacket.Bag> m_MaterialItemList;
	private EQUpgradeItemBar m_NotSelectedBar;
	[SerializeField] private UILabel m_MaterialCountLabel		= null;
	
	
	// 強化アイテムの表示
	[SerializeField] private UILabel m_UpgradeItemLabel			= null;
	[SerializeField] private EQUpgradeDispItemBar m_DispBar		= null;
	
	
	// 経験値表示
	[SerializeField] private UILabel m_ExpLabel					= null;
	/// <summary>
	/// sumExp is the corrected experience of all chosen materials, rebuilt by CalculateExpAndCost;
	/// maxLvExp is what the target still needs for its top level, set in Init and used to trim
	/// counts.
	/// </summary>
	private int sumExp    = 0;
	private int maxLvExp  = 0;
	private int nextLvExp = 0;
	/// <summary>
	/// baseLv is the target's level before any material; compareLv and attachedExp come from the
	/// display bar's callback and feed CalcExpToNext.
	/// </summary>
	private int baseLv    = 0;
	private int compareLv = 0;
	private int attachedExp = 0;

	// 料金表示
	[SerializeField] private UILabel m_CostNameLabel			= null;
	[SerializeField] private UILabel m_CostLabel				= null;
	private int sumPrice = 0;
	
	// お金
	[SerializeField] private UILabel m_HaveMoneyNameLabel		= null;
	[SerializeField] private UILabel m_HaveMoneyLabel			= null;
	
	// ボタン
	[SerializeField] private UIButton m_OKButton						= null;
	[SerializeField] private UILabel m_OKButtonLabel					= null;
	[SerializeField] private BoxCollider m_OKButtonColider				= null;
	[SerializeField] private UISlicedSprite	m_OKButtonSprite			= null;
	[SerializeField] private UILabel m_BackButtonLabel					= null;
	
	/// <summary>
	/// Cleared while the sort-filter window is open so the back key cannot close this panel
	/// underneath it.
	/// </summary>
	bool m_isBackKey = false;

	bool isLvMax;
	/// <summary>
	/// These stay 0 when their constant is missing or does not parse; a zero maxMaterialCount makes
	/// UpdateBagPanel disable every candidate and ClickBagBar return at once.
	/// </summary>
	int maxMaterialCount;
	/// <summary>
	/// Plain upgExp times count over all materials, without kind bonuses or equipment experience;
	/// price checks use this total rather than sumExp.
	/// </summary>
	int nonCorrectionMaterialExp;
	int maxMaterialExp;
	long maxMoneyValue;
	
	//フォーカス移動用変数
	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Bag and warehouse keep separate saved settings; SortFilterClick passes the one for the
	/// current source and ChangeSortFilter stores the edited result back into it.
	/// </summary>
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;
	
	private static string GetTableText( int id )
	{
		return StringTable.GetStringTable( (StringTable.TableData)id );
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_NowCategory = CATEGORY.ALL;
		
		m_CategoryConvert[0].cateName = GetTableText( 200 );
		m_CategoryConvert[1].cateName = GetTableText( 201 );
		m_CategoryConvert[2].cateName = GetTableText( 202 );
		m_CategoryConvert[3].cateName = GetTableText( 203 );
		m_CategoryConvert[4].cateName = GetTableText( 206 );
		m_CategoryConvert[5].cateName = GetTableText( 204 );
		m_CategoryConvert[6].cateName = GetTableText( 205 );
		m_CategoryConvert[7].cateName = GetTableText( 215 );
		m_CategoryConvert[8].cateName = GetTableText( 4618 );
		
		// Each constant reads only its first value; when the row is missing or TryParse fails the
		// field keeps its default of 0.
		ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.EQUIP_UPGRADE_SELECT_ITEM_MAX );
		if( constElem != null )
		{
			int i = 0;
			if( int.TryParse( constElem.value[0], out i ) == true )
			{
				maxMaterialCount = i;
			}
		}
		
		constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.EQUIP_UPGRADE_MATERIAL_MAX_EXP );
		if( constElem != null )
		{
			int i = 0;
			if( int.TryParse( constElem.value[0], out i ) == true )
			{
				maxMaterialExp = i;
			}
		}
		
		constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.EQUIP_UPGRADE_MAX_MONEY );
		if( constElem != null )
		{
			long l = 0;
			if( long.TryParse( constElem.value[0], out l ) == true )
			{
				maxMoneyValue = l;
			}
		}
		
		// The lists must exist before SetFocus below, because GetFocusObjList reads both bar
		// lists.
		m_BagBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_BagBarList.Initialize( m_BagBarScrollPanel );
		m_MaterialBarList = new ScrollBarList<EQUpgradeItemBar>();
		m_MaterialBarList.Initialize( m_MatBarScrollPanel );
		m_MaterialItemList = new List<InventoryListResponsePacket.Bag>();
		m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();
		
		isBagList = true;
		
		m_isBackKey = true;
		
		m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.Bag );
		m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.GarageDrawer );
		
		SetFocus();
	}
	
	void Start()
	{
		// Attaches a UiComponentControl pointing at this panel to the OK button's parent;
		// OnChildClick then picks the action by object name.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//各カテゴリーの名称を連結する。
		List<string> catName = new List<string>();
		// The lambda below captures this same array, so the names set in Awake are what it
		// compares against.
		CategoryConvert[] category = m_CategoryConvert;
		for( int i = 0; i < category.Length; ++i )
		{
			CategoryConvert cate = category[i];
			catName.Add( cate.cateName );
		}
		
		// カテゴリボタン初期化
		if( m_PullDownListButton != null )
		{
			// The pull-down reports a display name, which is mapped back to a category by a linear
			// scan; if two entries shared a name, the first would win.
			m_PullDownListButton.Init( catName, ( string name ) =>
			{
				for( int i = 0; i < category.Length; ++i )
				{
					CategoryConvert cate = category[i];
					if( cate.cateName == name )
					{
						CATEGORY ch = cate.category;
						// With the new sort-filter feature on, the SORT_FILTER entry opens
						// ItemSortFilterWindow instead of filtering directly; the list is rebuilt
						// only after that window returns its settings.
						if( EQUpgradeWindowManager.inst.IsUseNewFilterSort && ch == CATEGORY.SORT_FILTER )
						{
							SortFilterClick();
						}
						else
						{
							ClickCategory( ch );
						}
						break;
					}
				}
			} );
			
			m_PullDownListButton.PermitSameSelect = EQUpgradeWindowManager.inst.IsUseNewFilterSort;
		}
		
		m_BagButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_EquipInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		
		// Scrolling hands each panel its new top index for repainting. Bag clicks run as a
		// coroutine because they may wait on modal message windows; material clicks never wait.
		m_BagBarScrollPanel.BarScrollFunc	= new Action<int>( UpdateBagPanel );
		m_MatBarScrollPanel.BarScrollFunc	= new Action<int>( UpdateMaterialPanel );
		m_BagBarList.BarClickFunc			= ( GameObject bar ) => { StartCoroutine( ClickBagBar( bar ) ); };
		m_MaterialBarList.BarClickFunc		= ( GameObject bar ) => { ClickMatbar( bar ); };
		
		SetText();
		SetFocus();
	}
	
	private void SetText()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		// Only the block inside depends on this label being assigned; the three titles below are
		// set in every case.
		if( m_CategoryNameLabel != null )
		{
			m_CategoryNameLabel.text		= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_CAT_NAME );
			m_BagNameLabel.text				= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_BAG );
			m_HaveMoneyNameLabel.text		= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY );
			m_OKButtonLabel.text			= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_OK );
			m_CostNameLabel.text			= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_COST_NAME );
			
			m_SelectMaterialLabel.text		= GetTableText( 1640 );
			m_UpgradeItemLabel.text			= GetTableText( 1648 );
			m_MaterialCountLabel.text		= string.Format( GetTableText( 1703 ), m_MaterialItemList.Count, maxMaterialCount );
			m_BagButtonLabel.text			= GetTableText( 1624 );
			m_BagNameLabel.text				= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_BAG );
			m_EquipInfoNameLabel.text		= GetTableText( 1700 );
			m_EquipInfoButtonLabel.text		= GetTableText( 1701 );
		}
		
		m_LeftTitleLabel.text			= GetTableText( 1704 );
		m_RightTitleLabel.text			= GetTableText( 4527 );
		m_BackButtonLabel.text			= inst.GetText( EQUpgradeWindowManager.TEXT_KEY.CANCEL );
	}
	
	public void Init()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		m_HaveMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount( inst.HaveMoney, false ) + "Yen";
		
		// Selection is cleared before the candidate list is rebuilt, so SellItem_GetCount
		// subtracts nothing and every stack appears whole.
		m_MaterialBarList.AllBarDestroy();
		m_MaterialItemList.Clear();

		// バッグの一覧に戻す
		if( !isBagList )
		{
			// ClickBagButton toggles, so calling it only when the warehouse is shown returns to
			// the bag; it also rebuilds the list, which the next line repeats.
			ClickBagButton();
		}
		
		CreateCurrentItemList();

		m_BagBarList.ScrollReset();
		
		CreateNoSelectedBar();
		
		// Feeding 0 extra experience puts the bar in the target's present state, so baseLv read
		// next is the level before materials; CalcExpToNext and the Astra level-cap test both
		// count from it.
		inst.SetUpgradeItemInfoDispBar( m_DispBar, 0, null );
		baseLv = m_DispBar.CurrentLv;
		
		// A null arousal count counts as 0 here.
		maxLvExp = inst.CalcExpToMax( inst.upgradeTargetItem.itemNo, ( inst.upgradeTargetItem.arousal_count ?? 0 ), baseLv );
		
		// フォーカスリストの再設定
		m_FocusCom.SetParts( GetFocusObjList(), true );
		
		WindowUpdate();
	}
	
	//次のLvまでの経験値を取得する
	private int CalcExpToNext( int itemNo, byte arousal_count )
	{
		// Returns how much experience is still missing for compareLv. Below the upgrade cap it
		// takes the level-table gap between compareLv and baseLv, scales it by 1.2 to the power of
		// the arousal count, and subtracts attachedExp and sumExp; rows 100 and 250, one arousal,
		// attachedExp 0 and sumExp 60 give (int)(150*1.2)-60 = 120. Past the cap only Astra items
		// go on, against the stock-experience ceiling; a missing level row gives 0.
		ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find( itemNo );
		ItemLevelElement ItemLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( baseLv );
		
		// 比較するLvが決まっていなければ次のLvと比較する
		if( compareLv <= 0 || compareLv == baseLv )
		{
			// compareLv keeps the value left by the display bar callback; when it is unset or
			// equals baseLv the next level is used.
			compareLv = baseLv + 1;
		}
		
		ItemLevelElement ItemLVElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( compareLv );
		
		if( ItemLvElem == null ) return 0; // ItemLvを取得できなかったら次に進む必要無し。
		if( ItemLVElem == null ) return 0; // ItemLVを取得できなかったら次に進む必要無し。
		
		// Within the cap the scaled level gap is used; the multiplier is 1 for items without
		// arousal.
		if( compareLv <= itemElem.upgMaxLv )
		{
	        // アルウセン武器強化の場合はアルウセンのEXP上昇率補正を適用する
	        float coefficient = arousal_count > 0
	                ? Mathf.Pow( 1.2f, arousal_count )
	                : 1.0f;

			// ExpToNextを返す
			return (int)( ( ItemLVElem.exp - ItemLvElem.exp ) * coefficient ) - attachedExp - sumExp;
		}
		
		// Non-Astra items stop at the cap with nothing left to show.
		if( !itemElem.isAstra ) return 0; // 規定値に達していたら次に進む必要無し。
		
		// アストラスの拡張Expを取得
		ItemAstraStockExpElement itemAstelaStockExp = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.find( itemElem.itemLv );
		ItemLevelElement itemLVElemMax = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( itemElem.upgMaxLv );
		
		// At the cap level the remaining stock is the ceiling minus the bar's current experience
		// and the materials' experience, floored at 0.
		if( baseLv == itemElem.upgMaxLv )
		{
			return Mathf.Max( itemAstelaStockExp.exp_max - m_DispBar.Exp - sumExp, 0 );
		}
		
		// 素材で付けた上昇経験値分を足して余ったExpを算出する
		int fixedExp = Mathf.Max( itemLVElemMax.exp - itemLVElemMax.needExp - ItemLvElem.exp, 0 );
		return Mathf.Max( itemAstelaStockExp.exp_max - ( sumExp - fixedExp - ( itemLVElemMax.needExp - m_DispBar.Exp ) ), 0 );
	}
	
	private void UpdateMaterialPanel( int startIndex )
	{
		// まだ選択されてなかったらなんもしない。
		if( m_NotSelectedBar != null ) return;
		
		// 素材に入ってるアイテムを描く
		foreach( EQUpgradeItemBar bar in m_MaterialBarList.list )
		{
			// Each bar takes the next consecutive material from startIndex, so there must be no
			// more bars than items from startIndex onward.
			bar.Item = m_MaterialItemList[startIndex];
			bar.SwitchStatusDetail( m_EquipInfoStatus );
			startIndex++;
		}
	}
	
	// 外から呼ぶ用に変更しました。
	public void UpdateBagPanel( int startIndex )
	{
		// 表示するアイテムが無ければなんもしない。
		if( m_NotExistBar != null ) return;
		
		// アイテムインデックスを取得したら、後はバーに値を入れていくだけの単純な処理。
		foreach( EQUpgradeItemBar bar in m_BagBarList.list )
		{
			// Each bar takes the next candidate from startIndex, and its select state is
			// recomputed on every repaint.
			bar.Item = m_CurrentItemList[startIndex];
			bar.SwitchStatusDetail( m_EquipInfoStatus );

			// The count cap is tested before the level cap, so when both hold the bar shows the
			// count-cap message.
			if( m_MaterialItemList.Count >= maxMaterialCount )
			{
				bar.DisableSelect( GetTableText( 343 ) );
			}
			else if( isLvMax )
			{
				bar.DisableSelect( GetTableText( 1643 ) );
			}
			else
			{
				bar.EnableSelect();
			}
			
			startIndex++;
		}
	}
	
	/// <summary>
	/// Handles a tap on a candidate: after the guards it trims the count to what the target can
	/// still absorb, then opens a count window or adds the bar's item directly, ending with
	/// WindowUpdate unless a count window took over.
	/// </summary>
	private IEnumerator ClickBagBar( GameObject obj )
	{
		// Lvが上限、素材が上限なら何もしない
		if( isLvMax ) yield break;
		// Returns once the summed experience already exceeds the material cap.
		if( maxMaterialExp < sumExp ) yield break;
		if( maxMaterialCount <= m_MaterialItemList.Count ) yield break;
		
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		EQUpgradeItemBar bar = obj.GetComponent<EQUpgradeItemBar>();
		
		// 装備品で捕捉されていたら弾く
		if( bar.IsEquip ==true ){
			yield return CreateOKWindow( inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE ), inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_EQUIP_MSG ) );
			
			yield break;
		}
		
		// 素材にならないアイテムは弾く
		if( !bar.IsUpg )
		{
			// Each refusal hides this panel until the message window closes; CreateOKWindow shows
			// it again.
			yield return CreateOKWindow( inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MATD_TITLE ), inst.GetText( EQUpgradeWindowManager.TEXT_KEY.MAT_NOT_USE ) );
			
			yield break;
		}
		
		// count is only used for the checks and count windows below; the direct MaterialAdd path
		// derives its own amount from bar.Item.
		int count = bar.Count;
		
		// 残りExpで最大の素材数を選択する。
		int remainExp = maxLvExp - sumExp;
		// Trimming example: remainExp 250, upgExp 100 and count 5 need 500, so count becomes
		// ceil(2.5) = 3, letting the last item pass the top level rather than stop short.
		if( remainExp < count * bar.Item.itemElement.upgExp )
		{
			count = Mathf.CeilToInt( (float)remainExp / bar.Item.itemElement.upgExp );
		}
		
		if( !inst.isDetCheck )
		{
			// Without isDetCheck every add opens the count window; with isCntCheck only stacks
			// larger than one open the count-only window.
			inst.ChangeCountWindow( bar, count, EQUpgradeCountWindow.WINDOW_MODE.ADD );
			yield break;
		}
		
		if( inst.isCntCheck && 1 < bar.Item.itemCount )
		{
			inst.ChangeCountOnlyWindow( bar, count, EQUpgradeCountOnlyWindow.WINDOW_MODE.ADD );
			yield break;
		}
		
		// オーバー境界
		if( maxMaterialExp < sumExp + inst.CalcurateUpgradeExp( bar.Item ) * count )
		{
			// Overflow uses the manager's CalcurateUpgradeExp for the new item; the frame window's
			// click action reactivates this panel, and WindowUpdate redraws afterward.
			yield return CreateOKFrameWindow( () => { gameObject.SetActive( true ); }, GetTableText( 1641 ), string.Format( GetTableText( 1642 ), maxMaterialExp ) );
			
			WindowUpdate();
			yield break;
		}
		
		// 値段オーバー。
		if( maxMoneyValue < EQUpgradeWindowManager.inst.PriceCalc( nonCorrectionMaterialExp + bar.Item.itemElement.upgExp * count ) )
		{
			// The price test uses the uncorrected total plus the new item's plain experience,
			// matching how sumPrice is computed.
			yield return CreateOKFrameWindow( () => { gameObject.SetActive( true ); }, GetTableText( 1644 ), string.Format( GetTableText( 1645 ), maxMoneyValue ) );
			
			WindowUpdate();
			yield break;
		}
		
		// 素材に追加
		MaterialAdd( bar );
		
		WindowUpdate();
	}
	
	/// <summary>
	/// Mirrors ClickBagBar for the material list, with no cap checks because removing can only
	/// lower the totals.
	/// </summary>
	private void ClickMatbar( GameObject component )
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		EQUpgradeItemBar bar = component.GetComponent<EQUpgradeItemBar>();
		if( bar == null ) return;
		
		if( !inst.isDetCheck )
		{
			inst.ChangeCountWindow( bar, bar.Count, EQUpgradeCountWindow.WINDOW_MODE.DEL );
			return;
		}
		
		if( inst.isCntCheck && 1 < bar.Item.itemCount )
		{
			inst.ChangeCountOnlyWindow( bar, bar.Count, EQUpgradeCountOnlyWindow.WINDOW_MODE.DEL );
			return;
		}
		
		MaterialRemove( bar );
		
		WindowUpdate();
	}
	
	//外から呼ぶのでちょっと変更。(入れ替え処理がいらない)
	public void MaterialAdd(InventoryListResponsePacket.Bag item)
	{
		// The item's itemCount is the amount to move; the matching bag bar is found by unique
		// number and given this item, so the private overload moves that amount.
		EQUpgradeItemBar bar = m_BagBarList.Find( ( _it ) => { return _it.Item.itemUniqueNo == item.itemUniqueNo; } );
		bar.Item = item;
		
		MaterialAdd( bar );
	}
	
	/// <summary>
	/// Moves bar.Item into the materials: caps the amount at the stack limit and at the remaining
	/// experience, takes it off the candidate entry, then merges it into an existing material entry
	/// or appends one with a new bar.
	/// </summary>
	private void MaterialAdd( EQUpgradeItemBar bar )
	{
		DestroyNoSelectedBar();
		
		ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find( bar.Item.itemNo );
		// 素材に入れる
		InventoryListResponsePacket.Bag selectItem = bar.Item;
		
		// Bag is a value type, so selectItem is a copy; changing its count here does not touch the
		// bar or either list.
		if( bar.Count > itemElem.maxStack )
		{
			selectItem.itemCount = itemElem.maxStack;
		}
		
		//残りの経験値を超える個数は入れない。
		int remainExp = maxLvExp - sumExp;
		// Same ceiling trim as in ClickBagBar: 250 left at 100 each keeps 3 of 5.
		if( remainExp < selectItem.itemCount * selectItem.itemElement.upgExp )
		{
			selectItem.itemCount = Mathf.CeilToInt( (float)remainExp / (float)selectItem.itemElement.upgExp );
		}

		int index = m_CurrentItemList.FindIndex( ( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } );
		// The candidate entry is read as a copy and written back below; if nothing stays behind,
		// the entry and its bar go away instead.
		InventoryListResponsePacket.Bag curretItem = m_CurrentItemList[index];
		
		int num = curretItem.itemCount - selectItem.itemCount;
		
		if( 0 == num )
		{
			// 全部ABの中に入れる場合はデータから消して、バーから削除する。
			m_CurrentItemList.RemoveAt( index );
			m_BagBarList.DestroyBar( bar );
		}
		else
		{
			curretItem.itemCount = num;
			m_CurrentItemList[index] = curretItem;
		}
		
		// Materials are keyed by unique number, so a second add of the same stack raises the
		// existing count instead of adding a row.
		int itemIndex = m_MaterialItemList.FindIndex( ( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } );
		
		if( 0 <= itemIndex )
		{
			InventoryListResponsePacket.Bag item = m_MaterialItemList[itemIndex];
			item.itemCount += selectItem.itemCount;
			m_MaterialItemList[itemIndex] = item;
		}
		else
		{
			//存在していなかった場合はリストに追加する
			m_MaterialItemList.Add( selectItem );
			// The new bar is blank here; UpdateMaterialPanel fills it during the next
			// WindowUpdate.
			m_MaterialBarList.CreateAddBar( "emptyBar" );
		}
		
		if( m_CurrentItemList.Count <= 0 )
		{
			CreateNotExistBar();
		}

		// The left list keeps its scroll position while the material list moves to its newest
		// entry.
		m_BagBarList.RepositionHoldScroll();
		m_MaterialBarList.RepositionBottom();
	}
	
	public void MaterialRemove( InventoryListResponsePacket.Bag item )
	{
		EQUpgradeItemBar bar = m_MaterialBarList.Find( ( _it ) => { return _it.Item.itemUniqueNo == item.itemUniqueNo; } );
		bar.Item = item;
		
		MaterialRemove( bar );
	}
	
	/// <summary>
	/// Returns material to the candidates: raises an existing candidate entry by bar.Count, or
	/// re-adds the item only when it belongs to the shown source and passes the current filter,
	/// then lowers or removes the material entry.
	/// </summary>
	private void MaterialRemove( EQUpgradeItemBar bar )
	{
		InventoryListResponsePacket.Bag selectItem = bar.Item;
		// Upgに入れる
		int index = m_CurrentItemList.FindIndex( ( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } );
		// materialIndex must be found, because the material entry is read after the branch below.
		int materialIndex = m_MaterialItemList.FindIndex( ( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } );
		if( 0 <= index )
		{
			// すでに一覧に入っていたら
			InventoryListResponsePacket.Bag curretItem = m_CurrentItemList[index];
			
			curretItem.itemCount += bar.Count;
			m_CurrentItemList[index] = curretItem;
		}
		else
		{
			EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;

			// 表示中の一覧に属するアイテムか
			bool exists;
			// An item from the other source is not put into the visible list; it reappears when
			// CreateCurrentItemList rebuilds that source.
			if( isBagList )
			{
				exists = inst.bagList.FindIndex(
						( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } ) >= 0;
			}
			else
			{
				exists = inst.warehouseList.FindIndex(
						( it ) => { return it.itemUniqueNo == selectItem.itemUniqueNo; } ) >= 0;
			}

			if( exists )
			{
				// 今のカテゴリで表示するアイテムか
				bool isAdd = false;
				// Visibility follows the current filter: the saved settings in sort-filter mode,
				// everything for ALL, otherwise the kind-to-category table.
				CATEGORY nowCategory = m_NowCategory;
				if( nowCategory == CATEGORY.SORT_FILTER && inst.IsUseNewFilterSort )
				{
					ItemSortFilterWindow.SortFilterSettings sortFilterSettings = isBagList ? m_bagSortFilterSettings : m_garageSortFilterSettings;
					isAdd = sortFilterSettings.isEnableItemKindFilter( selectItem.itemElement );
				}
				else if( nowCategory == CATEGORY.ALL )
				{
					isAdd = true;
				}
				else
				{
					int? category = GetCategoryFromItemElementKind( selectItem.itemElement.itemKind );
					if( category.HasValue && (int)m_NowCategory == category.Value )
					{
						isAdd = true;
					}
				}

				if( isAdd )
				{
					//一覧に入ってなかったら新規でお客さんだね。
					DestroyNotExistBar();
					// The placeholder goes first; the list is then re-sorted and a blank bar added
					// for UpdateBagPanel to fill.
					m_CurrentItemList.Add( bar.Item );
					SortUpgExp();
					m_BagBarList.CreateAddBar( "emptyBar" );
					m_BagBarList.RepositionHoldScroll();
				}
			}
		}
		
		// Subtracting selectItem.itemCount from the stored count decides between removing the row
		// and keeping the rest.
		InventoryListResponsePacket.Bag material = m_MaterialItemList[materialIndex];
		int num = material.itemCount - selectItem.itemCount;
		
		// 全部出す場合はデータを消して、バーも削除する。
		if( num == 0 )
		{
			// Removing the last material brings back the no-selection placeholder.
			m_MaterialItemList.Remove( bar.Item );
			m_MaterialBarList.DestroyBar( bar );
			
			if( m_MaterialItemList.Count <= 0 )
			{
				CreateNoSelectedBar();
			}
		}
		else
		{
			material.itemCount = num;
			m_MaterialItemList[materialIndex] = material;
			m_MaterialBarList.RepositionHoldScroll();
		}
	}
	
	#region MATERIAL_BAR
	/// <summary>
	/// Clears all bars, then reuses an existing placeholder or creates one under the bag root and
	/// registers it in the bar list.
	/// </summary>
	private void CreateNotExistBar()
	{
		m_BagBarList.AllBarDestroy();
		
		if( m_NotExistBar != null )
		{
			m_NotExistBar.NotExist( GetTableText( 344 ) );
			return;
		}
		
		m_BagBarScrollPanel.ScrollReset();
		
		m_NotExistBar = CommonApiBase.CreateUi( m_BagBarScrollPanel.BarRoot.gameObject, m_BagBarScrollPanel.BarRoot.name, "emptyBar", true ).GetComponent<EQUpgradeItemBar>();
		
		m_NotExistBar.name = "EquToEquFilter";
		
		m_NotExistBar.gameObject.SetActive( m_CurrentItemList.Count <= 0 );

		m_NotExistBar.NotExist( GetTableText( 344 ) );
		m_BagBarList.AddBar( m_NotExistBar );
	}
	
	/// <summary>
	/// Nulling the field lets UpdateBagPanel draw items again.
	/// </summary>
	private void DestroyNotExistBar()
	{
		if( m_NotExistBar != null )
		{
			m_BagBarList.DestroyBar( m_NotExistBar );
			m_NotExistBar = null;
		}
	}
	
	private void CreateNoSelectedBar()
	{
		m_MaterialBarList.AllBarDestroy();
		
		if( m_NotSelectedBar != null )
		{
			m_NotSelectedBar.NotExist( GetTableText( 344 ) );
			return;
		}
		
		m_MatBarScrollPanel.ScrollReset();
		
		// The material placeholder is created under the material panel's root and added to the
		// material bar list.
		m_NotSelectedBar = CommonApiBase.CreateUi( m_MatBarScrollPanel.BarRoot.gameObject, m_MatBarScrollPanel.BarRoot.name, "emptyBar", true ).GetComponent<EQUpgradeItemBar>();
		
		m_NotSelectedBar.name = "EquToEquMatNone";
		
		m_NotSelectedBar.gameObject.SetActive( m_MaterialItemList.Count <= 0 );
		
		m_MaterialBarList.AddBar( m_NotSelectedBar );
		m_NotSelectedBar.NotExist( GetTableText( 344 ) );
	}
	
	/// <summary>
	/// Called first in MaterialAdd, so the first chosen material replaces the placeholder.
	/// </summary>
	private void DestroyNoSelectedBar()
	{
		if( m_NotSelectedBar != null )
		{
			m_MaterialBarList.DestroyBar( m_NotSelectedBar );
			m_NotSelectedBar = null;
		}
	}
	
	#endregion

	/// <summary>
	/// Order matters: CalculateExpAndCost sets isLvMax and the totals that UpdateBagPanel reads,
	/// and UpdateFocus runs last so it sees the bars just created or destroyed.
	/// </summary>
	public void WindowUpdate()
	{
		CalculateExpAndCost();
		
		UpdateBagPanel( m_BagBarList.topIndex );
		UpdateMaterialPanel( m_MaterialBarList.topIndex );
		
		// The count label turns red at the cap, the same point where UpdateBagPanel disables
		// selection.
		string color = m_MaterialItemList.Count >= maxMaterialCount ? RED_COLOR : WHITE_COLOR;
		m_MaterialCountLabel.text = color + string.Format( GetTableText( 1703 ), m_MaterialItemList.Count, maxMaterialCount );
		
		EnableOKButton( m_MaterialItemList.Count > 0 );
		UpdateFocus();
	}
	
	private void EnableOKButton( bool enable )
	{
		// Turning off the collider is what blocks clicks; the gray color only signals it.
		m_OKButtonColider.enabled = enable;
		
		Color color = enable ? Color.white : Color.gray;
		m_OKButtonLabel.color = color;
		m_OKButtonSprite.color = color;
		m_OKButton.defaultColor = Color.white;
	}
	
	/// <summary>
	/// Rebuilds the candidates from scratch: picks the source list, drops unusable items, subtracts
	/// counts already chosen, then sorts and swaps the placeholder in or out.
	/// </summary>
	private void CreateCurrentItemList()
	{
		// The previous count decides later whether the bar space must be resized.
		int prevCount = m_CurrentItemList.Count;
		m_CurrentItemList.Clear();
		
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		List<InventoryListResponsePacket.Bag> sourceList = new List<InventoryListResponsePacket.Bag>();
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings;
		
		if( isBagList )
		{
			foreach( InventoryListResponsePacket.Bag item in inst.bagList )
			{
				// The upgrade target itself is never offered; on the bag side, items in
				// m_EquipAllItemList are matched by unique number and skipped.
				if( item.itemUniqueNo == inst.upgradeTargetItem.itemUniqueNo ) continue;
				if( inst.m_EquipAllItemList.FindIndex( ( check ) => { return check.itemUniqueNo == item.itemUniqueNo; } ) >= 0 ) continue;
				
				sourceList.Add( item );
			}
			sortFilterSettings = m_bagSortFilterSettings;
		}
		else
		{
			foreach( InventoryListResponsePacket.Bag item in inst.warehouseList )
			{
				if( item.itemUniqueNo == inst.upgradeTargetItem.itemUniqueNo ) continue;
				
				sourceList.Add( item );
			}
			sortFilterSettings = m_garageSortFilterSettings;
		}
		
		// Saved settings filter only when the category is SORT_FILTER and the feature is on.
		bool useSortFilter = m_NowCategory == CATEGORY.SORT_FILTER && inst.IsUseNewFilterSort;
		
		for( int i = 0; i < sourceList.Count; i++ )
		{
			InventoryListResponsePacket.Bag item = sourceList[i];
			ItemElement elem = item.itemElement;
			
			// 強化経験値のないアイテムは素材にならない
			if( GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo ).upgExp == 0 ) continue;
			
			// カテゴリの判定
			if( useSortFilter )
			{
				if( !sortFilterSettings.isEnableItemKindFilter( elem ) ) continue;
			}
			else if( m_NowCategory == CATEGORY.UNIQUE )
			{
				// UNIQUE tests the sub-kind instead of the kind table.
				if( elem.itemsubKind != 4 ) continue;
			}
			else if( m_NowCategory != CATEGORY.ALL )
			{
				int? category = GetCategoryFromItemElementKind( elem.itemKind );
				if( !category.HasValue || category.Value != (int)m_NowCategory ) continue;
			}
			
			// Locked items, those with monster_type above 0 or an arousal count above 0, and
			// anything in the equipped list never become candidates.
			if( item.locked ) continue;
			if( item.monster_type > 0 ) continue;
			if( item.arousal_count.HasValue && item.arousal_count.Value > 0 ) continue;
			if( inst.m_EquipAllItemList.Contains( item ) ) continue;
			
			// Enhance stones skip the rarity and upgraded-equipment checks.
			if( !elem.isEnhanceStoneItem )
			{
				// レアアイテムの除外
				if( inst.isRareItemCheck && elem.rare >= 3 ) continue;
				
				// 強化済み装備の除外
				if( inst.isEQItemCheck )
				{
					// With isEQItemCheck a weapon is kept only when untouched: inUpgradeCount
					// exactly 1, Exp 0, no element and every slot empty; the weapon dictionary
					// must hold every kind-2 candidate.
					if( elem.itemKind == 2 )
					{
						ItemInfoWeaponResponsePacket weapon = inst.m_WeaponUniqueDict[item.itemUniqueNo];
						if( weapon.inUpgradeCount != 1 || weapon.Exp != 0 || weapon.element_no > 0 ) continue;
						
						bool hasSlotItem = false;
						for( int s = 0; s < weapon.slot_item_no.Length; s++ )
						{
							if( weapon.slot_item_no[s] > 0 )
							{
								hasSlotItem = true;
								break;
							}
						}
						if( hasSlotItem ) continue;
					}
					else if( elem.itemKind == 3 )
					{
						// Clothing gets the same test from its own dictionary.
						ItemInfoClothingResponsePacket cloth = inst.m_ClothUniqueDict[item.itemUniqueNo];
						if( cloth.inUpgradeCount != 1 || cloth.Exp != 0 || cloth.element_no > 0 ) continue;
						
						bool hasSlotItem = false;
						for( int s = 0; s < cloth.slot_item_no.Length; s++ )
						{
							if( cloth.slot_item_no[s] > 0 )
							{
								hasSlotItem = true;
								break;
							}
						}
						if( hasSlotItem ) continue;
					}
				}
			}
			
			// 素材に入れた分を差し引く
			int selectCount = SellItem_GetCount( item.itemUniqueNo );
			// item is a copy of the inventory entry, so lowering its count leaves the manager's
			// lists intact; with a stack of 10, choosing 4 shows 6 and choosing all 10 drops it.
			if( selectCount == item.itemCount ) continue;
			if( selectCount > 0 )
			{
				item.itemCount -= selectCount;
			}
			
			m_CurrentItemList.Add( item );
		}
		
		// Sort-filter mode wraps each Bag as the metadata of a SortItemInfo, lets ExecFilterSort
		// filter and order them, and unwraps the Bag; a SortMode of 0 falls back to the experience
		// sort, any other shows the settings' label on the pull-down.
		if( useSortFilter )
		{
			List<SortFilterUtil.SortItemInfo> sortList = new List<SortFilterUtil.SortItemInfo>();
			foreach( InventoryListResponsePacket.Bag item in m_CurrentItemList )
			{
				sortList.Add( new SortFilterUtil.SortItemInfo( item.index, item.itemElement, item ) );
			}
			
			SortFilterUtil.ExecFilterSort( ref sortList, sortFilterSettings );
			
			m_CurrentItemList.Clear();
			foreach( SortFilterUtil.SortItemInfo info in sortList )
			{
				// The metadata comes back through a nullable cast; entries that are not Bags are
				// dropped.
				InventoryListResponsePacket.Bag? bag = info.metaData as InventoryListResponsePacket.Bag?;
				if( bag.HasValue )
				{
					m_CurrentItemList.Add( bag.Value );
				}
			}
			
			if( (int)sortFilterSettings.SortMode != 0 )
			{
				m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText( sortFilterSettings );
			}
			else
			{
				SortUpgExp();
			}
		}
		else
		{
			SortUpgExp();
		}
		
		// フィルタの検索中はアイテムが存在しない状態もあり得る
		if( m_CurrentItemList.Count <= 0 )
		{
			// An empty result shows the placeholder; otherwise, when the count changed, the
			// placeholder goes and the bar space is resized to the new count.
			CreateNotExistBar();
		}
		else if( Mathf.Abs( prevCount - m_CurrentItemList.Count ) >= 1 )
		{
			DestroyNotExistBar();
			m_BagBarList.SetBarSpaceSize( "アイテムが０個前後の時のグレー枠\\n（用途不明）", m_CurrentItemList.Count );
		}
	}
	
	/// <summary>
	/// Returns the first category whose kind matches, or null; since ALL comes first, kind NONE
	/// maps to ALL.
	/// </summary>
	private int? GetCategoryFromItemElementKind( int _kind )
	{
		for( int i = 0; i < m_CategoryConvert.Length; i++ )
		{
			if( (int)m_CategoryConvert[i].itemElemKind == _kind )
			{
				return (int)m_CategoryConvert[i].category;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the chosen count for a unique number, or 0 when it is not among the materials.
	/// </summary>
	private int SellItem_GetCount( long _itemUniqueNo )
	{
		int index = m_MaterialItemList.FindIndex( ( item ) => { return item.itemUniqueNo == _itemUniqueNo; } );
		if( index < 0 ) return 0;
		
		return m_MaterialItemList[index].itemCount;
	}

	public void CalculateExpAndCost()
	{
		//素材に入ってるアイテムから計算する。
		InventoryListResponsePacket.Bag upgradeItem = EQUpgradeWindowManager.inst.upgradeTargetItem;
		
		ItemElement itemelem = upgradeItem.itemElement;
		
		// Both totals start from 0 each call, so this can run after any add or removal.
		sumExp = nonCorrectionMaterialExp = 0;
		
		ItemElement itemElem = null;
		
		foreach( InventoryListResponsePacket.Bag item in m_MaterialItemList )
		{
			itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );
			
			int exp = 0;
			
			exp = itemElem.upgExp * item.itemCount;
			nonCorrectionMaterialExp += itemElem.upgExp * item.itemCount;
			
			// Equipment materials earn a kind bonus plus part of their own growth: a weapon with
			// upgExp 40 on a weapon target of the same sub-kind gives 60; with Exp 30 and a level
			// row of 90 it adds floor(120/3) = 40, so 100. Another sub-kind of the same kind gets
			// no bonus, a different kind 1.25.
			if( itemElem.itemKind == 2 )
			{
				if( itemelem.itemKind == itemElem.itemKind )
				{
					if( itemelem.itemsubKind == itemElem.itemsubKind )
					{
						exp = Mathf.FloorToInt( exp * 1.5f );
					}
				}
				else
				{
					exp = Mathf.FloorToInt( exp * 1.25f );
				}
				
				ItemInfoWeaponResponsePacket equip = EQUpgradeWindowManager.inst.m_WeaponUniqueDict[item.itemUniqueNo];
				exp += Mathf.FloorToInt( ( equip.Exp + GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( equip.inUpgradeCount ).exp ) / 3f );
			}
			else if( itemElem.itemKind == 3 )
			{
				if( itemelem.itemKind == itemElem.itemKind )
				{
					if( itemelem.itemsubKind == itemElem.itemsubKind )
					{
						exp = Mathf.FloorToInt( exp * 1.5f );
					}
				}
				else
				{
					exp = Mathf.FloorToInt( exp * 1.25f );
				}
				
				ItemInfoClothingResponsePacket equip = EQUpgradeWindowManager.inst.m_ClothUniqueDict[item.itemUniqueNo];
				exp += Mathf.FloorToInt( ( equip.Exp + GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( equip.inUpgradeCount ).exp ) / 3f );
			}
			else
			{
				exp = itemElem.upgExp * item.itemCount;
			}
			
			sumExp += exp;
		}
		
		// Runs before CalcExpToNext because its callback sets compareLv and attachedExp, which
		// that method reads.
		UpdateEQUpgradeDispBarExp( sumExp );
		
		sumPrice = EQUpgradeWindowManager.inst.PriceCalc( nonCorrectionMaterialExp );
		nextLvExp = CalcExpToNext( upgradeItem.itemNo, upgradeItem.arousal_count ?? 0 );
		
		m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount( sumPrice, false ) + "Yen";
		
		// The amount turns red when funds fall short; ExcecDecide refuses in that case.
		if( sumPrice > EQUpgradeWindowManager.inst.HaveMoney )
		{
			m_CostLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount( sumPrice, false ) + "Yen" + WHITE_COLOR;
		}
		
		m_ExpLabel.text = string.Format( GetTableText( 1646 ), CommonUtil.GetTextOfMoneyAmount( nextLvExp, false ) );
	}
	
	private void UpdateEQUpgradeDispBarExp( long UpgradeExp )
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		int upgradeLv = 0;
		
		// The callback gives the level reached and leftover experience; compareLv becomes the
		// level after it. upgradeLv is read after this call, so it stays 0 unless the callback has
		// run.
		inst.SetUpgradeItemInfoDispBar( m_DispBar, (int)UpgradeExp, ( lv, exp ) => {
			upgradeLv = compareLv = lv;
			compareLv += 1;
			attachedExp = exp;
		} );
		
		InventoryListResponsePacket.Bag upgradeItem = inst.upgradeTargetItem;
		// Astra items use the stock-experience ceiling with the same formulas as CalcExpToNext, so
		// isLvMax is true when nothing of the stock is left; other items are at the cap once the
		// reached level is not below upgMaxLv.
		if( upgradeItem.itemElement.isAstra ) // アストラの処理
		{
			// アストラの拡張Expを取得
			ItemAstraStockExpElement itemAstelaStockExp = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.find( upgradeItem.itemElement.itemLv );
			
			if( baseLv == upgradeItem.itemElement.upgMaxLv )
			{
				isLvMax = itemAstelaStockExp.exp_max - m_DispBar.Exp - sumExp <= 0;
			}
			else
			{
				ItemLevelElement itemLVElemMax = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( upgradeItem.itemElement.upgMaxLv );
				ItemLevelElement itemLvElem = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find( baseLv );
				
				// 素材で付けた上昇経験値分を足して余ったExpを算出する
				int fixedExp = Mathf.Max( itemLVElemMax.exp - itemLVElemMax.needExp - itemLvElem.exp, 0 );
				isLvMax = ( itemAstelaStockExp.exp_max - ( sumExp - fixedExp - ( itemLVElemMax.needExp - m_DispBar.Exp ) ) ) <= 0;
			}
		}
		else
		{
			//最大値の処理
			isLvMax = !( upgradeItem.itemElement.upgMaxLv > upgradeLv );
		}
	}
	
	public override void OnChildClick( GameObject component )
	{
		// The Back button and the back key both call ChangeUpgradeSelectWindow(false, true).
		string objName = component.name;
		
		if( objName == "OKButton" )
		{
			StartCoroutine( ClickDecideButton() );
		}
		else if( objName == "BackButton" )
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow( false, true );
		}
		else if( objName == "BagButton" )
		{
			ClickBagButton();
		}
		else if( objName == "EquipInfoButton" )
		{
			ClickEquipInfoButton();
		}
	}
	
	public override void OnBackKey(){
		if(m_isBackKey == true){
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow( false, true );
		}
	}
	
	#region UiButton
	private void ClickCategory( CATEGORY cat )
	{
		// Changing the category rebuilds the list and scrolls to the top before repainting.
		m_NowCategory = cat;
		
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel( m_BagBarScrollPanel.BarRoot.topIndex );
	}
	
	private void ClickBagButton()
	{
		// Switching source keeps the chosen materials; the rebuilt list subtracts their counts by
		// unique number.
		isBagList = !isBagList;
		
		if( isBagList )
		{
			m_BagButtonLabel.text = GetTableText( 1624 );
		}
		else
		{
			m_BagButtonLabel.text = GetTableText( 1625 );
		}
		
		CreateCurrentItemList();
		
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel( m_BagBarScrollPanel.BarRoot.topIndex );
	}
	
	private void ClickEquipInfoButton()
	{
		//状態切り替え
		m_EquipInfoStatus = !m_EquipInfoStatus;
		
		// ラベル切り替え
		if( m_EquipInfoStatus == true )
		{
			m_EquipInfoButtonLabel.text = GetTableText( 1702 );
		}
		else
		{
			m_EquipInfoButtonLabel.text = GetTableText( 1701 );
		}
		
		// 共通バーにおける装備情報の表示切り替え
		foreach( EQUpgradeItemBar bar in m_BagBarList.list )
		{
			bar.SwitchStatusDetail( m_EquipInfoStatus );
		}
		foreach( EQUpgradeItemBar bar in m_MaterialBarList.list )
		{
			bar.SwitchStatusDetail( m_EquipInfoStatus );
		}
	}
	
	private IEnumerator ClickDecideButton()
	{
		yield return ExcecDecide();
	}
	
	/// <summary>
	/// Checks funds again with the same uncorrected total used for sumPrice; if enough, passes
	/// sumPrice and sumExp to the manager's confirmation window.
	/// </summary>
	public IEnumerator ExcecDecide()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		
		// 所持金が足りなければ強化しない
		int price = inst.PriceCalc( nonCorrectionMaterialExp );
		if( price > inst.HaveMoney )
		{
			yield return CreateOKWindow( GetTableText( 1658 ), inst.GetText( EQUpgradeWindowManager.TEXT_KEY.FAIL_MONEY_LOW ) );
			
			yield break;
		}
		
		inst.ChangeUpgradeCheckWindow( sumPrice, sumExp );
	}
	#endregion
	
	#region CreateWindow
	/// <summary>
	/// Hides this panel, waits a frame at a time until the message window deactivates, then
	/// destroys it; the response callback shows the panel again except during bulk upgrade.
	/// </summary>
	private IEnumerator CreateOKWindow( string title, string message )
	{
		EQUpgradeWindowManager mane = EQUpgradeWindowManager.inst;
		OkWindowExec okWindow = OkWindowExec.Create( ( responce ) =>
		{
			if( mane.isBulkUpgrade != true ){
				gameObject.SetActive( true );
			}
		}
		 , title, message );
		
		gameObject.SetActive( false );
		
		while( okWindow.gameObject.activeSelf )
		{
			yield return null;
		}
		
		DestroyImmediate( okWindow.gameObject );
	}
	
	/// <summary>
	/// Same wait for the framed modal window; reactivation is left to act, run as its click action.
	/// </summary>
	private IEnumerator CreateOKFrameWindow( System.Action act, string message, string frameMessage )
	{
		OKWindowWithFrame okWindow = OKWindowWithFrame.Create( false );
		okWindow.SetMsg( GetTableText( 1704 ), message, frameMessage );
		okWindow.ClickAction = act;
		okWindow.SetModal();
		
		gameObject.SetActive( false );
		
		while( okWindow.gameObject.activeSelf )
		{
			yield return null;
		}
		
		DestroyImmediate( okWindow.gameObject );
	}
	
	#endregion
	#region Focus
	void SetFocus()
	{
		// Both bar lists get move actions tied to the new focus component.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		
		m_BagBarList.SetFocusMoveAction( m_FocusCom );
		m_MaterialBarList.SetFocusMoveAction( m_FocusCom );
	}
	
	//アイテムバー入れ替え時にフォーカス処理更新。
	void UpdateFocus()
	{
		// Runs after bars are created or destroyed: the part list is rebuilt and each list's bars
		// are linked to the bag button and the OK button.
		m_FocusCom.SetParts( GetFocusObjList(), true );
		m_FocusCom.ResetItemLinkElem();
		
		m_BagBarList.SetFocusLink( m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject );
		m_MaterialBarList.SetFocusLink( m_FocusCom, m_BagButtonLabel.transform.parent.gameObject, m_OKButton.gameObject );
	}
	
	List<GameObject> GetFocusObjList()
	{
		// Order follows the screen: source button, pull-down, detail button, both lists, then OK
		// and Back.
		List<GameObject> objList = new List<GameObject>();
		objList.Add( m_BagButtonLabel.transform.parent.gameObject );
		objList.AddRange( m_PullDownListButton.GetFocusObjList() );
		objList.Add( m_EquipInfoButtonLabel.transform.parent.gameObject );
		objList.AddRange( m_BagBarList.GetFocusList() );
		objList.AddRange( m_MaterialBarList.GetFocusList() );
		objList.Add( m_OKButton.gameObject );
		objList.Add( m_BackButtonLabel.transform.parent.gameObject );
		return objList;
	}
	#endregion
	
	#region Sort_Filter
	
	/// <summary>
	/// Opens the sort-filter window over a hidden panel with the back key blocked; the callback
	/// shows the panel, unblocks the key and applies the returned settings.
	/// </summary>
	private void SortFilterClick()
	{
		ItemSortFilterWindow.SortFilterSettings settings = isBagList ? m_bagSortFilterSettings : m_garageSortFilterSettings;
		
		gameObject.SetActive( false );
		
		m_isBackKey = false;
		ItemSortFilterWindow.Create(
				( ret ) =>
				{
					gameObject.SetActive( true );
					m_isBackKey = true;
					ChangeSortFilter( ret );
				},
				settings,
				SortFilterUtil.ItemSortFilterUI.None );
	}

	/// <summary>
	/// Stores the result for the shown source and forces SORT_FILTER, so CreateCurrentItemList
	/// applies these settings.
	/// </summary>
	private void ChangeSortFilter( ItemSortFilterWindow.SortFilterSettings settings )
	{
		if( isBagList )
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}
		
		m_NowCategory = CATEGORY.SORT_FILTER;
		
		CreateCurrentItemList();
		m_BagBarScrollPanel.ScrollReset();
		UpdateBagPanel( m_BagBarScrollPanel.BarRoot.topIndex );
	}
	
	// 強化経験値の高い順、同じなら名前順に並べる
	private void SortUpgExp()
	{
		// Sorts m_CurrentItemList in place; List.Sort is unstable, so entries equal in both
		// experience and name may swap order between rebuilds.
		m_CurrentItemList.Sort( ( a, b ) =>
		{
			// Sorts by upgExp descending; on ties it compares a's name to b's, so equal-exp items
			// run in name order.
			int result = b.itemElement.upgExp.CompareTo( a.itemElement.upgExp );
			if( result == 0 )
			{
				result = a.itemElement.jpName.CompareTo( b.itemElement.jpName );
			}
			return result;
		} );
	}
	
	#endregion
}
