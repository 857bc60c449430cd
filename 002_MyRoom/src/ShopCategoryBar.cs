/*
 * Builds one category bar in the shop window: it shows a category name, an icon with a frame, and
 * a highlighted or plain background. Awake caches the label and sprite components, and every other
 * method relies on them. Setting Mane fills the clothing-name table from the manager's text.
 * Setting Category then builds the label text and picks the frame sprite, so Mane must be set
 * first. Select and NonSelect only swap the background sprite and its tint.
 */
using UnityEngine;

//カテゴリ用バーのクラス
public class ShopCategoryBar : MonoBehaviour {
	//-------メンバ------

	//------参照------
	private ShopWindowManager m_Mane;			//マネージャクラス

	//------Info-------
	private ShopWindowManager.ShopCategoryInfo	m_ShopCategoryInfo;	//カテゴリ情報

	//-----プレハブより設定当ず----
	[SerializeField]
	private GameObject			m_Back;			//背景
	[SerializeField]
	private GameObject			m_NameLabelObj;	//カテゴリ名
	private ItemElementBase.NewItemSubKind m_Category;
	private UILabel				m_NameLabel;	//カテゴリ名ラベル
	private UISlicedSprite		m_Sprite;		//スプライト
	[SerializeField]
	private GameObject			m_Icon;			//アイコン表示エリア
	private UISprite			m_IconSprite;	//アイコン
	[SerializeField]
	private UISprite			m_IconWaku;		//枠

	//衣装名用
	private string[]			CLOTH_NAME = 
	{
		"",//帽子１（中身は後で設定）
		"",//アクセサリー（中身は後で設定）
		"",//トップス（中身は後で設定）
		"",//ズボン（中身は後で設定）
		""//その他（中身は後で設定）
	};

	//枠のスプライト名
	private readonly string WAKU_WHITE = "shop_waku_02";
	/// <summary>
	/// The blue frame marks equipment kinds (WEAPON, ARMOR); all other kinds get the white frame.
	/// </summary>
	private readonly string WAKU_BLUE = "shop_waku";
	//スプライト名
	private readonly string SELECT_SPRITE_NAME	= "dropbox_bar_1";	//Select状態の時
	private readonly string DEFAULT_SPRITE_NAME	= "dropbox_bar_2";	//Select状態でないとき

	//色
	private readonly Color32	SELECT_COLOR	= new Color32( 84, 255, 0, 80 );	//Select状態の時の色
	/// <summary>
	/// NonSelect restores plain white, which undoes the green tint that Select applies.
	/// </summary>
	private readonly Color		DEFAULT_COLOR	= Color.white;						//Select状態でないとき

	//---------------

	// Use this for initialization
	private void Awake () {
		//ラベルを取得
		m_NameLabel	= m_NameLabelObj.GetComponent<UILabel>();

		//スプライト取得
		m_Sprite		= m_Back.GetComponent<UISlicedSprite>();
		// The label and both sprites are fetched once here. Setting Category, Select, NonSelect
		// and SetIconPath all use them, so none of these should run before Awake.
		m_IconSprite	= m_Icon.GetComponent<UISprite>();
	}

	//カテゴリ情報を取得
	public ShopWindowManager.ShopCategoryInfo Category {
		get { return m_ShopCategoryInfo; }
		// The setter rebuilds the bar at once. SetBarInfo reads m_Mane and CLOTH_NAME, so Mane
		// must already be assigned.
		set { m_ShopCategoryInfo = value; SetBarInfo( m_ShopCategoryInfo ); }
	}

	//名前ラベル取得
	public UILabel NameLabel {
		get { return m_NameLabel; }
	}

	//マネージャクラス設定
	public ShopWindowManager Mane {
		get { return m_Mane; }
		// Assigning the manager also fills CLOTH_NAME, because SetText reads the manager's
		// m_TextDict.
		set { m_Mane = value; SetText(); }
	}

	//テキストを取得する
	private void SetText() {
		// Each slot is the subkind's enum value minus one. SetBarInfo reads
		// CLOTH_NAME[(int)subKind - 1], so it finds the same text.
		CLOTH_NAME[( int )ItemElementBase.NewItemSubKind.SCSK_HEADGEAR1 - 1]		= m_Mane.m_TextDict[5];		//帽子１
		CLOTH_NAME[( int )ItemElementBase.NewItemSubKind.SCSK_HEADGEAR2 - 1]		= m_Mane.m_TextDict[6];		//アクセサリー
		CLOTH_NAME[( int )ItemElementBase.NewItemSubKind.SCSK_TOP - 1]				= m_Mane.m_TextDict[7];		//トップス
		CLOTH_NAME[( int )ItemElementBase.NewItemSubKind.SCSK_BOTTOM - 1]			= m_Mane.m_TextDict[8];		//ズボン
		CLOTH_NAME[( int )ItemElementBase.NewItemSubKind.SCSK_OTHER_EQUIP - 1]		= StringTable.GetStringTable( StringTable.TableData.SHOP_02_16 );	//その他
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	//選択する
	public void Select() {
		m_Sprite.spriteName = SELECT_SPRITE_NAME;	//スプライト変更
		m_Sprite.color		= SELECT_COLOR;			//色
	}

	//未選択
	public void NonSelect() {
		m_Sprite.spriteName = DEFAULT_SPRITE_NAME;	//スプライト変更
		m_Sprite.color		= DEFAULT_COLOR;		//色
	}

	//バーの情報を設定
	private void SetBarInfo( ShopWindowManager.ShopCategoryInfo info ) {
		// Every case assigns nameText, so this empty default is only a starting value.
		string nameText = string.Empty;
		string subName;

		//種類ごとに名前と枠を設定
		switch( info.mainKind ) {
		case ( ItemElementBase.NewItemKind.AVA_WEAPON ):
			//武器
			nameText = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find( ( int )info.subKind ).weaponCategoryName;
			// Weapon bars use the weapon category name found by subkind. If the subkind is one of
			// the five accessory kinds, the accessory name replaces it.
			if( TryGetSubKindName( info.subKind, out subName ) )
				nameText = subName;

			//枠を通常に
			m_IconWaku.spriteName = WAKU_WHITE;
			break;
		// SCSK_OTHERS uses the SHOP_02_16 string, accessory kinds use their own strings, and any
		// other subkind falls back to the CLOTH_NAME slot.
		case ( ItemElementBase.NewItemKind.AVA_ARMOR ):
			//衣装
			if( info.subKind == ItemElementBase.NewItemSubKind.SCSK_OTHERS )
				nameText = StringTable.GetStringTable( StringTable.TableData.SHOP_02_16 );
			else if( TryGetSubKindName( info.subKind, out subName ) )
				nameText = subName;
			else
				nameText = CLOTH_NAME[( int )info.subKind - 1];

			//枠を通常に
			m_IconWaku.spriteName = WAKU_WHITE;
			break;
		case ( ItemElementBase.NewItemKind.WEAPON ):
			//武器装備
			nameText = m_Mane.m_TextDict[26] + "_" + GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find( ( int )info.subKind ).weaponCategoryName;

			//枠を装備用に
			m_IconWaku.spriteName = WAKU_BLUE;
			break;
		case ( ItemElementBase.NewItemKind.ARMOR ):
			//衣装装備
			if( !TryGetSubKindName( info.subKind, out subName ) )
				subName = CLOTH_NAME[( int )info.subKind - 1];
			// The subName is the accessory name when there is one, otherwise the clothing slot,
			// and it is joined after the m_TextDict[27] prefix.
			nameText = m_Mane.m_TextDict[27] + "_" + subName;

			//枠を装備用に
			m_IconWaku.spriteName = WAKU_BLUE;
			break;
		default:
			//その他
			nameText = m_Mane.m_TextDict[24];

			//枠を通常に
			m_IconWaku.spriteName = WAKU_WHITE;
			break;
		}

		//名前設定
		m_NameLabel.text = nameText;
	}

	//アクセサリー類の名前を取得
	private bool TryGetSubKindName( ItemElementBase.NewItemSubKind subKind, out string name ) {
		// Only the five accessory subkinds listed here return true with a string-table name. Every
		// other subkind returns false with name set to null.
		switch( subKind ) {
		case ( ItemElementBase.NewItemSubKind.SCSK_EARRING ):
			name = StringTable.GetStringTable( StringTable.TableData.SHOP_02_32 );
			return true;
		case ( ItemElementBase.NewItemSubKind.SCSK_NECKLACE ):
			name = StringTable.GetStringTable( StringTable.TableData.SHOP_02_35 );
			return true;
		case ( ItemElementBase.NewItemSubKind.SCSK_WAIST_ACCESSORY ):
			name = StringTable.GetStringTable( StringTable.TableData.SHOP_02_36 );
			return true;
		case ( ItemElementBase.NewItemSubKind.SCSK_BACK_ACCESSORY ):
			name = StringTable.GetStringTable( StringTable.TableData.SHOP_02_37 );
			return true;
		case ( ItemElementBase.NewItemSubKind.SCSK_BAG ):
			name = StringTable.GetStringTable( StringTable.TableData.SHOP_02_50 );
			return true;
		default:
			name = null;
			return false;
		}
	}

	//アイコン画像名を設定
	//スプライト設定
	public void SetIconPath( string iconPath ) {
		// The frame is given the icon's atlas, so its sprite name is looked up in the same atlas
		// the icon was loaded into.
		AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, iconPath );
		m_IconWaku.atlas = m_IconSprite.atlas;
	}
}
