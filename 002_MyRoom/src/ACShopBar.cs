/*
 * Scroll-list row for one shop item. It shows the item icon and frame, a row of rank stars, and
 * slot jewels with a slash label. GetRankIcon sorts the children under the rank grid into star and
 * slot lists and hides them all. ItemRank, TotalSlot and UseSlot then switch those icons on.
 * SetItemID looks the item up in the global item data and fills the icon, frame and name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ACショッパー用のタブ用スクロールビュー
/// </summary>
public class ACShopBar : ScrollBarBase
{
	// スプライト
	private const string WAKU_WHITE = "waku";			// 白(スキルに対応してない奴はこれ)
	private const string WAKU_BLUE = "waku_blue";		// 青
	private const string FILL_SLOT_ICON = "Jewel_yellow";	// 埋まってるスロットアイコン
	private const string EMPTY_SLOT_ICON = "Jewel_space";	// スキルに対応してないやつはこれ

	// 変数
	private ACShopProductData m_ProductData;	// 商品データ
	private string m_BarCat;					// カテゴリー
	private int m_ID;							// ID

	// prefabに登録するやつ
	[SerializeField] private UISlicedSprite	m_BackSprite;	// バックスプライト
	[SerializeField] private UISprite		m_IconSprite;	// アイコン
	[SerializeField] private UISprite		m_IconWaku;		// 枠
	[SerializeField] private UIGrid			m_RankRoot;		// ランク

	[SerializeField] private UILabel	m_ParamLabel;	// パラメータ
	[SerializeField] private UILabel	m_SlashLabel;	// スラッシュ
	/// <summary>
	/// Both icon lists are built only in GetRankIcon, so it must run before ItemRank, TotalSlot or
	/// UseSlot are set; until then the lists are null.
	/// </summary>
	List<UISprite>	m_StarIconList;	// スターアイコンリスト
	List<UISprite>	m_SlotIconList;	// スロットアイコンリスト
	int		m_ItemRank;		// 美化のランク
	int		m_SlotNum;		// スロット数
	int		m_UseSlot;		// 使用スロット数
	public UIGrid RankIconRoot
	{
		get{ return m_RankRoot; }
		set{ m_RankRoot = value; }
	}

	public int ItemRank
	{
		get{ return m_ItemRank; }
		set
		{
			//アイテムレア度のランク
			m_ItemRank = value;
			{
				//一旦全部消す
				int l_Count = 0;
				foreach( UISprite w_Star in m_StarIconList ){
					w_Star.gameObject.SetActive( false );
				}

				// Stars are switched on in child order. A rank larger than the star count throws
				// when the index runs past the list, and zero or a negative rank leaves every star
				// hidden.
				for( l_Count = 0; l_Count < m_ItemRank; l_Count++ ){
					m_StarIconList[l_Count].gameObject.SetActive( true );
				}
			}

			//再整列
			m_RankRoot.sorted = true;
			// The grid is sorted and repositioned again after the visible stars change.
			m_RankRoot.Reposition( );
		}
	}

	public int TotalSlot
	{
		get{ return m_SlotNum; }
		set
		{
			// Set this before UseSlot, because UseSlot reads m_SlotNum to decide which icons stay
			// visible.
			m_SlotNum = value;

			//スラッシュの表示
			if( m_SlotNum == 0 ){
				//0だったらスラッシュは消す
				m_SlashLabel.gameObject.SetActive( false );
				//一旦全部消す
				foreach( UISprite w_Slot in m_SlotIconList ){
					w_Slot.gameObject.SetActive( false );

				}
			}else{
				//それ以外はスラッシュをだす
				m_SlashLabel.gameObject.SetActive( true );
				int l_Count = 0;
				// Only the first m_SlotNum icons are switched on, and icons past that count keep
				// their earlier state. With 5 icons and a value of 3, icons 0 to 2 are shown and
				// icons 3 and 4 are left as they were.
				foreach( UISprite w_Slot in m_SlotIconList ){
					if( l_Count < m_SlotNum ){
						w_Slot.gameObject.SetActive( true );
					}else{
						break;
					}
					l_Count++;
				}
			}
		}
	}

	public int UseSlot
	{
		get{ return m_UseSlot; }
		set {
			m_UseSlot = value;

			// Example with 5 icons, TotalSlot 3 and UseSlot 1: icon 0 gets the filled jewel, icons
			// 1 and 2 get the empty one, and icons 3 and 4 are hidden.
			int l_Count = 0;
			//スロットの個数分を表示し、使用スロット数分をジュエルで埋める
			while( l_Count < m_SlotIconList.Count ){
				if( l_Count < m_SlotNum ){
					m_SlotIconList[l_Count].gameObject.SetActive(true);
					if( l_Count < m_UseSlot ){
						m_SlotIconList[l_Count].spriteName = FILL_SLOT_ICON;
					}else{
						m_SlotIconList[l_Count].spriteName = EMPTY_SLOT_ICON;
					}
				}else{
					//スロットの個数を超える分は消す
					m_SlotIconList[l_Count].gameObject.SetActive(false);
				}
				l_Count++;
			}
		}
	}

	public int ID
	{
		get{ return m_ID; }
		set{ m_ID = value; }
	}

	public string Cat
	{
		get{ return m_BarCat; }
		set{ m_BarCat = value; }
	}

	public UISprite Icon
	{
		get{ return m_IconSprite; }
		set{ m_IconSprite = value; }
	}

	public UISprite IconWaku
	{
		get{ return m_IconWaku; }
		set{ m_IconWaku = value; }
	}

	public ACShopProductData ProductData
	{
		get{ return m_ProductData; }
		set{ m_ProductData = value; }
	}

	void Awake()
	{

	}

	void Start()
	{
		GetPanelRange();

	}

	void Update()
	{

	}

	/// <summary>
	/// 選択処理
	/// </summary>
	public void Select()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// 非選択処理
	/// </summary>
	public void NonSelect()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// ランクに対する星のアイコンを取得
	/// </summary>
	protected void GetRankIcon()
	{
		m_StarIconList = new List<UISprite>();
		m_SlotIconList = new List<UISprite>();
		int l_IconCount, l_ChildCount;
		GameObject w_Obj;

		l_ChildCount = m_RankRoot.transform.childCount;
		for( l_IconCount = 0; l_IconCount < l_ChildCount; l_IconCount++ ){
			//アイコンのGameObjectを取得
			w_Obj = m_RankRoot.transform.GetChild( l_IconCount ).gameObject;
			// A child whose name contains both "Star" and "Slot" goes only to the star list.
			// Children that match neither stay in no list but are still hidden below.
			if( w_Obj.name.Contains( "Star" ) ){
				//      GameObject→　UISprite
				m_StarIconList.Add( w_Obj.GetComponent<UISprite>() );
			}else if( w_Obj.name.Contains( "Slot" ) ){
				//      GameObject→　UISprite
				m_SlotIconList.Add( w_Obj.GetComponent<UISprite>() );
			}
			// Every child starts hidden, so ItemRank and TotalSlot decide what becomes visible.
			w_Obj.SetActive( false );
		}

		//スラッシュを消す
		m_SlashLabel.gameObject.SetActive( false );
	}

	/// <summary>
	/// アイテムIDの設定
	/// </summary>
	/// <param name="item_id">アイテムID</param>
	public void SetItemID( int item_id )
	{
		// The ID is stored before the lookup, so it stays set even when the item is not found and
		// the display is left unchanged.
		m_ID = item_id;

		ItemElement l_Item = GlobalResources.GLOBAL_RESOURCES.itemData.find( item_id );

		if( l_Item == null )
			return;

		//枠はアイコンと同じアトラスを使う
		AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, l_Item.iconPath );
		// The frame takes the icon's atlas, so the frame sprite names must exist in every item
		// atlas.
		m_IconWaku.atlas = m_IconSprite.atlas;

		m_NameLabel.text = l_Item.jpName;

		//武器とアバター武器は青い枠を使う
		if( l_Item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || l_Item.itemKind == (int)ItemElementBase.NewItemKind.AVA_WEAPON ){
			m_IconWaku.spriteName = WAKU_BLUE;
		}else{
			m_IconWaku.spriteName = WAKU_WHITE;
		}
	}
}
