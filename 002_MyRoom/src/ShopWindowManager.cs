/*
 * Runs the merchant screens as a state machine that advances one step per frame. Update reads
 * m_State, boots or ends the buy/sell choice, category, buy, count input, sell and bulk-sale
 * confirm windows, and moves on when a window reports IsEnd. SetShopNo opens a normal shop with
 * its stock grouped by category, while SetGuildPointGet and SetGuildPointBulkGet start a point
 * exchange directly in selling or bulk selling. Each path first runs the LoadPacket coroutine,
 * which refreshes money, bag, garage, equipment and weapon/armor info, and Update idles until it
 * ends. CloseAll destroys every window and shows the main UI again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商人ウィンドウマネージャを定義する。
/// </summary>
public partial class ShopWindowManager : MonoBehaviour
{
	/// <summary>
	/// キーテキスト(StringTableの項目を見てるのとは違います)
	/// </summary>
	public enum TEXT_KEY
	{
		// ====================================
		CATEGORY_SELECT_TITLE,	// カテゴリ選択画面タイトル
		MAIN_LEFT_TITLE,		// 左Windowタイトル
		MAIN_RIGHT_TITLE,		// 右Windowタイトル
		BUY_TITLE,				// 「購入」
		SELL_TITLE,				// 「売却」
		HEAD,					// 「あたま」
		TOPS,					// 「うわ着」
		BOTTOMS,				// 「下着」
		ACCESSARY,				// 「アクセサリー」
		DECIDE,					// 「決定」
		CLOSE,					// 「閉じる」
		BACK,					// 「戻る」
		SELL,					// 「売却」
		BUY,					// 「購入」
		CANCEL,					// 「取消」
		OK,						// 「OK」
		MY_MONEY,				// 「所持金」
		CATEGORY,				// 「カテゴリ」
		WEIGHT,						// 「重量」
		FRAME_NUM,						// 「バックフレーム数」
		ALL,						// 「すべて」
		USE,						// 「しよう」
		EQUIP,						// 「そうび」
		COLLECT,					// 「あつめる」
		USE_COLLECT,				// 「しよう/あつめる」
		AVATAR,						// 「きせかえ」
		WEAPON_AVATAR,				// 「きせかえ武器」
		ARMOR_AVATAR,				// 「きせかえ防具」
		KIND,						// 「種別」
		WEAPON,						// 「ぶき」
		ARMOR,						// 「よろい」
		TOTAL_COST,					// 「取引額」
		SELL_FAIL_MSG,				// 「売却失敗」
		SELL_SUCCESS_MSG,			// 「売却成功」
		SELL_DIALOG_TITLE,			// 「決定確認」
		SELL_SEL_DIALOG_EQERR,		// 「アイテム初期化エラー」

		BUY_DIALOG_TITLE,			// 「決定確認」
		BUY_SEL_DIALOG_MSG,			// 「値段」「本当によろしいですか」

		BUY_DIALOG_SUCCESS_MSG,		// 「購入成功」
		BUY_DIALOG_FAIL_MSG,		// 「購入失敗」
		BUY_DIALOG_BAG_OVER_MSG,	// 「カバンを圧迫しています・・・」
		BUY_DIALOG_LOW_MONEY,		// 足りないよ
		BUY_DIALOG_STACK_OVER,		// これ以上
		BAR_ITEM_NONE,				// アイテムがありません

		// 説明ウィンドウ用
		ITD_EQ_CAN_SEX,			// この装備を使用できるのは「○○」です。
		ITD_EQ_CAN_LV,			// この装備を使用できるレベルは　「○○」です。
		ITD_EQ_CAN_JOB,			// この装備は「○○」のみ装備可能です。
		ITD_KIND,				// 「種別」
		ITD_WEAPON,				// 武器
		ITD_ARMOR,				// 鎧
		ITD_HEAD,				// 頭
		ITD_TOPS,				// 上着
		ITD_BOTTOMS,			// 下着
		ITD_ACCESSARY,			// アクセサリー
		ITD_USE,				// 「使用」
		ITD_COLLECT,			// 「収集」
		ITD_QUEST,				// 「クエスト」
		ITD_AVATAR_WEAPON,		// 「装備セット武器」
		ITD_AVATAR_ARMOR,		// 「装備セット防具」
		ITD_MAN,				// 「男性」
		ITD_WOMAN,				// 「女性」
		ITD_MAX_STACK,			// 「最大スタック数：「
		ITD_WEIGHT,				// 「重量」
		ITD_EXP,				// 「EXP」
		ITD_MAX_LV,				// 「MAX.Lv 」

		// 売却一括
		SELL_LIST,							// 売却リスト
		SELL_OPTION,						// アイテム種別ごとの売却設定
		SELL_CONFIRM,						// 一括売却確認
		BAG_OR_WAREHOUSE,					// カバンから一括売却
		BULK_SALE,							// 一括売却

		DETAIL,					// 武器・防具の基本情報
		PREVIEW,				// プレビュー

		NUMBER,

		BAG,					// みかたのかばん

		GARAGE,					// 倉庫

		SEL_CHK_NON_DET,					// 未設定項目があります。

		SEL_CHK_CNT,					// 変更は反映されません

		SEL_CHK_EQ_ITEM,					// 装備アイテム: 装備中のアイテムがあります。

		SEL_CHK_RARE_ITEM_DESC,			// レア度・魔鉱石付与済みアイテム:

		SEL_CHK_RARE_ITEM,					// 魔鉱石付与済みアイテムがあります

		NO_EQUIP,

		GP_SELECT,

		GP_SELECT_LIST,

		GP_SELECT_CONFIRM,				// 「売却処理」

		GP_SELECT_MY_GP,				// 「竜の証拠」

		GP_SELECT_TOTAL,				// 「交易内容」

		GP_SELECT_TRADE_TITLE,			// 「アイテム売却」

		GP_SELECT_TRADE,				// 「交易」

		GP_SELECT_DETAIL_TITLE,				// 「交易アイテム」
	}

	public readonly int SHOP_NO_USE	= 1004;
	public readonly int SHOP_NO_WEAPON= 1001;
	public readonly int SHOP_NO_CLOTH = 1002;

	/// <summary>
	/// 商人の状態
	/// </summary>
	private enum eState
	{
		/// <summary>
		/// Update handles one state per frame. Each _Init state does its setup once and hands off
		/// to the state after it, and the _LoadWait states poll IsLoadComplete. Close is terminal
		/// because it destroys this object.
		/// </summary>
		Invalid                 = 0 ,       // 無効
		SelectBuySell_Init      = 1 ,		// 購入・売却の選択
		SelectBuySell                  ,		// 購入・売却の選択
		SelectBuyCategory_Init         ,		// 購入カテゴリの選択
		SelectBuyCategory              ,		// 購入カテゴリの選択
		Buy_Init                       ,		// 購入初期化
		Buy_LoadWait                   ,		// 購入ロード待ち
		Buy                            ,		// 購入(購入ビュー)
		Sell_Init                      ,		// 売却初期化
		Sell_LoadWait                  ,		// 売却ロード待ち
		Sell                           ,		// 売却(売却ビュー)

		BulkSale_Init						,	// 一括売却初期化
		BulkSale_GetList					,	// 一括売却 リスト取得
		BulkSale_Wait						,	// 一括売却 ウェイト
		BulkSale							,	// 一括売却 確認

		Close                           ,		// 終了
	}

	[System.Serializable]
	public class SellItemInfo
	{
		/// <summary>
		/// One stack picked for bulk sale in BulkSale_GetList. isReleaseLv is true when the bag
		/// entry's released_character_no is non-zero, and GetSellItemList turns these entries into
		/// unique number and count pairs.
		/// </summary>
		public SellItemInfo(int _itemNo, long _itemUniqueNo, int _count, bool _isReleaseLv)
		{
			itemNo = _itemNo;
			itemUniqueNo = _itemUniqueNo;
			count = _count;
			isReleaseLv = _isReleaseLv;
		}

		public int		itemNo;
		public long		itemUniqueNo;
		public int		count;
		public bool		isReleaseLv;
	}

	public struct ShopCategoryInfo
	{
		/// <summary>
		/// Category key built in SetShopNo from an item's itemKind and itemsubKind. Stocked items
		/// that share both values end up in the same list in m_CategoryItemDic.
		/// </summary>
		public ItemElementBase.NewItemKind		mainKind;
		public ItemElementBase.NewItemSubKind	subKind;
	}

	public List<InventoryListResponsePacket.Bag>	m_MyItemList;				// 持っているアイテム一覧
	public List<InventoryListResponsePacket.Bag>	m_GarageItemList;			// ガレージのアイテム一覧
	/// <summary>
	/// Replaced as a whole, not appended to, and only when BulkSale_GetList finds sellable stacks
	/// whose sale stays within the limit. GetSellItemList and the confirm window read it.
	/// </summary>
	private List<SellItemInfo>						m_SellItemInfoList = new List<SellItemInfo>();
	public CompactDictionary<ShopCategoryInfo, List<int>>		m_CategoryItemDic;	// 購入可能なアイテム種別情報(カテゴリから品目を調べる用)
	public List<int>								m_AllBuyItemList;					// 購入可能なアイテム全部
	public ShopCategoryInfo							m_NowSelectCategory;				// 選択しているカテゴリ
	public string									m_SelectCategoryName;				// 選択しているカテゴリの名前
	public CompactDictionary<long, ItemInfoWeaponResponsePacket>		m_WeaponIndividualInfo;		// 武器個別情報用
	public CompactDictionary<long, ItemInfoClothingResponsePacket>	m_ArmorIndividualInfo;		// 防具個別情報用

	private GameObject	m_shopMainBuyWindowObj;			// 店メインウインドウオブジェクト
	private GameObject	m_buyCountInputWindow;			// 個数入力ウインドウオブジェクト
	private GameObject	m_shopCategrorySelectWindow;	// カテゴリ選択ウインドウオブジェクト
	private GameObject	m_shopBuySellSelectWindow;		// 購入売却選択ウインドウオブジェクト
	private GameObject	m_shopSellSelectWindow;			// 売却選択ウインドウオブジェクト
	private GameObject	m_bulkSellConfirmWindow;		// 一括売却確認オブジェクト

	private	ShopMainBuyWindow			m_shopMainBuyCom;			// 店メインウインドウコンポーネント
	private	ShopBuyCountInputWindow		m_buyCountInputCom;			// 個数入力ウインドウコンポーネント
	private	ShopCategorySelectWindow	m_shopCategorySelectCom;	// カテゴリ選択ウインドウコンポーネント
	private	ShopBuySellSelectWindow		m_shopBuySellSelectCom;		// 購入売却選択ウインドウコンポーネント
	private	ShopSellSelectWindow		m_shopSellSelectCom;		// 売却選択ウインドウコンポーネント
	private	ShopSellConfirmWindow		m_bulkSellConfirmCom;		// 一括売却確認コンポーネント

	/// <summary>
	/// Only Update acts on this value. SetShopNo and the guild entry points set the first state,
	/// and callbacks of the bulk sale message windows set later ones.
	/// </summary>
	private eState	m_State;					// 店の状態
	private int		m_ShopNo;					// 店番号
	/// <summary>
	/// True from the first step of LoadPacket until its last. RequestLoadPacket and Update both
	/// check it, so only one load runs at a time and the state machine pauses in the meantime.
	/// </summary>
	private bool	m_IsLoadPacket;				// パケットをロード開始したかどうか
	/// <summary>
	/// Also true before any load has started, so a _LoadWait state blocks only while a load is
	/// actually running.
	/// </summary>
	public bool IsLoadComplete { get { return !m_IsLoadPacket; } }
	private bool	m_IsEndLoadPacket;			// パケットのロードが終了したかどうか
	private int		m_MyMoney;					// 現在の所持金
	/// <summary>
	/// Filled only in point exchange mode, from the guild's deliveryPoint at the end of LoadPacket.
	/// It keeps its previous value otherwise.
	/// </summary>
	private long	m_MyGP;
	private int m_BagFrameMax;                  // カバンの最大フレーム
	private int m_BagFrameUse;                  // カバンの所持フレーム
	private int m_BagWeight;                    // カバンの重量
	private int m_BagWeightMax;                 // カバンの最大重量
	private EquipListResponsePacket		m_EquipListPacket;		// 装備リスト
	private int[]						m_EquipItemNoAry;		// 装備アイテム番号配列
	private bool m_IsNoDetailCheck;				// 武器・防具の設定確認
	private bool m_IsCntCheck;					// 武器・防具の設定確認後の保存時の確認のスキップ
	private bool m_IsNoUpgradeItemCheck;		// 強化済みアイテムの存在確認
	private bool m_IsNoRareItemCheck;			// レアアイテム・魔鉱石付与済みアイテムの存在確認
	private bool m_guild_style_merchant_use;    //ギルド効果を利用して引き出せるか
	private float m_effect_value1;      //効果値1
	private float m_effect_value2;      //効果値2
	private NPCType	m_NpcType;					// 現在扱っているNPCの種類
	/// <summary>
	/// Keyed by the integer value of TEXT_KEY. LoadText creates one entry for each enum name.
	/// </summary>
	public CompactDictionary<int,string>		m_TextDict;				// テキストキーを変換する用

	/// <summary>
	/// True after SetGuildPointGet or SetGuildPointBulkGet and false after SetShopNo. It selects
	/// the messages, which currency bulk sale adds to, the trade flag used in IsRareItemCheck, and
	/// whether Cancel or completion closes the shop.
	/// </summary>
	private bool	m_GuildPointGet;			// ポイント取得
	/// <summary>
	/// Read once in Awake. When it is set, LoadPacket skips the equip list request except for bulk
	/// sale.
	/// </summary>
	private bool	m_useNewFilterSort;			// 新フィルターソートを利用するか

	/// <summary>
	/// Set while a count-input Init coroutine started by SetPlanBuyItem is running. The completion
	/// callback of that coroutine clears it.
	/// </summary>
	private bool	m_isLoadingBuyItemInfo;

	// ============================================================
	// アクセサ
	// ============================================================

	/// <summary>
	/// 購入情報取得処理中取得.
	/// </summary>
	public bool isLoadingBuyItemInfo
	{
		get
		{
			return m_isLoadingBuyItemInfo;
		}
	}

	/// <summary>
	/// プロパティ
	/// </summary>
	public bool IsNoDetailCheck
	{
		get { return m_IsNoDetailCheck; }
		set { m_IsNoDetailCheck = value; }
	}
	public bool IsCntCheck
	{
		get { return m_IsCntCheck; }
		set { m_IsCntCheck = value; }
	}
	public bool IsNoUpgradeItemCheck
	{
		get { return m_IsNoUpgradeItemCheck; }
		set { m_IsNoUpgradeItemCheck = value; }
	}
	public bool IsNoRareItemCheck
	{
		get { return m_IsNoRareItemCheck; }
		set { m_IsNoRareItemCheck = value; }
	}
	/// <summary>
	/// Returns the list object itself, so callers see whatever BulkSale_GetList last assigned.
	/// </summary>
	public List<SellItemInfo> SellItemInfoList
	{
		get { return m_SellItemInfoList; }
	}

	/// <summary>
	/// 消耗アイテム屋か？
	/// </summary>
	public bool IsUseItemShop
	{
		get
		{
			// Besides naming the shop kind, this drives the WvW shortcut in Update and the
			// skipping of category selection on buy.
			return (m_NpcType == NPCType.ITEM_SHOP);
		}
	}

	/// <summary>
	/// 武器屋かどうか
	/// </summary>
	public bool IsWeaponItemShop
	{
		get
		{
			return (m_NpcType == NPCType.WEAPON_SHOP);
		}
	}

	/// <summary>
	/// 防具屋かどうか
	/// </summary>
	public bool IsClothItemShop
	{
		get
		{
			return (m_NpcType == NPCType.ARMOR_SHOP);
		}
	}

	/// <summary>
	/// 持っているお金の取得.
	/// </summary>
	public int MyMoney
	{
		// Character money from the last completed LoadPacket.
		get { return m_MyMoney; }
	}
    /// <summary>
    /// カバンのフレーム最大数
    /// </summary>
    public int BagFrameMax
    {
        // Frame limit from the last inventory response; BagFrameUse below equals that response's
        // entry count.
        get { return m_BagFrameMax; }
    }
    /// <summary>
    /// カバンの所持フレーム数
    /// </summary>
    public int BagFrameUse
    {
        get { return m_BagFrameUse; }
    }
    /// <summary>
    /// カバンの重量
    /// </summary>
    public int BagWeight
    {
        get { return m_BagWeight; }
    }
    /// <summary>
    /// カバンの最大重量
    /// </summary>
    public int BagWeightMax
    {
        get { return m_BagWeightMax; }
    }

	/// <summary>
	/// 購入個数の入力待ち.
	/// </summary>
	public bool IsBuyWait()
	{
		// Returns false when the count input component is missing, including after its object was
		// destroyed, because Unity's null comparison treats a destroyed component as null.
		if(m_buyCountInputCom != null)
		{
			return m_buyCountInputCom.IsBuyWait();
		}
		return false;
	}

    /// <summary>
    /// 扱っているNPCのタイプを取得する
    /// </summary>
    public NPCType NpcType
	{
		// SetShopNo leaves this unchanged, so for a normal shop the kind comes only from this
		// setter; the guild entry points overwrite it with TimeCard.
		get { return m_NpcType; }
		set { m_NpcType = value; }
	}

	/// <summary>
	/// 装備アイテムリストパケットの取得
	/// </summary>
	public EquipListResponsePacket EquipListPacket
	{
		get
		{
			// Null until a load fetches the equip list. With the new filter sort, that fetch
			// happens only for bulk sale.
			return m_EquipListPacket;
		}
	}

	/// <summary>
	/// メインウインドウ管理取得
	/// </summary>
	public ShopMainBuyWindow MainBuyMenu
	{
		get { return m_shopMainBuyCom; }
	}
	/// <summary>
	/// 購入詳細ウインドウ管理取得
	/// </summary>
	public ShopBuyCountInputWindow BuyDetailMenu
	{
		get { return m_buyCountInputCom; }
	}
	/// <summary>
	/// ギルド効果で引き出せるか
	/// </summary>
	public bool IsUsingGuildStyleMerchant
	{
		// Result of the guild style check run at the end of the last LoadPacket.
		get { return m_guild_style_merchant_use; }
	}
	/// <summary>
	/// 効果値1
	/// </summary>
	public float UseGuildStyleEffect1
	{
		get { return m_effect_value1; }
	}
	/// <summary>
	/// 効果値2
	/// </summary>
	public float UseGuildStyleEffect2
	{
		get { return m_effect_value2; }
	}

	/// <summary>
	/// 掛け金呼び出し
	/// </summary>
	public bool IsGuildPointGet
	{
		get { return m_GuildPointGet; }
	}

	public long MyGP
	{
		get { return m_MyGP; }
	}

	/// <summary>
	/// 新フィルターソートを利用するか.
	/// </summary>
	public bool IsUseNewFilterSort
	{
		get
		{
			return m_useNewFilterSort;
		}
	}

    // ============================================================
    // ウィンドウ関数
    // ============================================================
    /// <summary>
    /// テキストをロード
    /// </summary>
    private void LoadText()
	{
		// Seeds every key with its own enum name, using a running counter as the key.
		// Enum.GetNames lists names in ascending value order, and TEXT_KEY has no explicit values,
		// so the counter matches (int)TEXT_KEY. The assignments below replace entries with
		// StringTable text, and a key that gets no assignment keeps its enum name as its text.
		m_TextDict = new CompactDictionary<int, string>();
		int no = 0;
		foreach(string key in System.Enum.GetNames( typeof(TEXT_KEY) ))
		{
			string textKey = key;
			GenericDictionaryExtention.Add<int, string>(m_TextDict, no, textKey);
			no++;
		}

		// The indexer overwrites an entry that already exists, which works because the loop above
		// created every key first.
		m_TextDict[(int)TEXT_KEY.CATEGORY_SELECT_TITLE]	= StringTable.GetStringTable(StringTable.TableData.ST_1667);
		m_TextDict[(int)TEXT_KEY.MAIN_LEFT_TITLE]		= StringTable.GetStringTable(StringTable.TableData.ST_1681);
		m_TextDict[(int)TEXT_KEY.MAIN_RIGHT_TITLE]		= StringTable.GetStringTable(StringTable.TableData.ST_1689);
		m_TextDict[(int)TEXT_KEY.BUY_TITLE]				= StringTable.GetStringTable(StringTable.TableData.ST_1710);
		m_TextDict[(int)TEXT_KEY.SELL_TITLE]			= StringTable.GetStringTable(StringTable.TableData.ST_1721);
		m_TextDict[(int)TEXT_KEY.HEAD]					= StringTable.GetStringTable(StringTable.TableData.ST_1670);
		m_TextDict[(int)TEXT_KEY.TOPS]					= StringTable.GetStringTable(StringTable.TableData.ST_1671);
		m_TextDict[(int)TEXT_KEY.BOTTOMS]				= StringTable.GetStringTable(StringTable.TableData.ST_1672);
		m_TextDict[(int)TEXT_KEY.ACCESSARY]				= StringTable.GetStringTable(StringTable.TableData.ST_1673);
		m_TextDict[(int)TEXT_KEY.DECIDE]				= StringTable.GetStringTable(StringTable.TableData.ST_1668);
		m_TextDict[(int)TEXT_KEY.CLOSE]					= StringTable.GetStringTable(StringTable.TableData.ST_1669);
		m_TextDict[(int)TEXT_KEY.BACK]					= StringTable.GetStringTable(StringTable.TableData.ST_1683);
		m_TextDict[(int)TEXT_KEY.SELL]					= StringTable.GetStringTable(StringTable.TableData.ST_1728);
		m_TextDict[(int)TEXT_KEY.BUY]					= StringTable.GetStringTable(StringTable.TableData.ST_1712);
		m_TextDict[(int)TEXT_KEY.CANCEL]				= StringTable.GetStringTable(StringTable.TableData.ST_1713);
		m_TextDict[(int)TEXT_KEY.OK]					= StringTable.GetStringTable(StringTable.TableData.ST_10);
		m_TextDict[(int)TEXT_KEY.MY_MONEY]				= StringTable.GetStringTable(StringTable.TableData.ST_1682);
		m_TextDict[(int)TEXT_KEY.CATEGORY]				= StringTable.GetStringTable(StringTable.TableData.ST_1690);
		m_TextDict[(int)TEXT_KEY.WEIGHT]				= StringTable.GetStringTable(StringTable.TableData.ST_1691);
		m_TextDict[(int)TEXT_KEY.FRAME_NUM]				= StringTable.GetStringTable(StringTable.TableData.ST_1692);
		m_TextDict[(int)TEXT_KEY.ALL]					= StringTable.GetStringTable(StringTable.TableData.ST_1693);
		m_TextDict[(int)TEXT_KEY.USE]					= StringTable.GetStringTable(StringTable.TableData.ST_1694);
		m_TextDict[(int)TEXT_KEY.EQUIP]					= StringTable.GetStringTable(StringTable.TableData.ST_1695);
		m_TextDict[(int)TEXT_KEY.COLLECT]				= StringTable.GetStringTable(StringTable.TableData.ST_1696);
		m_TextDict[(int)TEXT_KEY.USE_COLLECT]			= StringTable.GetStringTable(StringTable.TableData.ST_1674);
		m_TextDict[(int)TEXT_KEY.AVATAR]				= StringTable.GetStringTable(StringTable.TableData.ST_57);
		m_TextDict[(int)TEXT_KEY.WEAPON_AVATAR]			= StringTable.GetStringTable(StringTable.TableData.ST_1675);
		m_TextDict[(int)TEXT_KEY.ARMOR_AVATAR]			= StringTable.GetStringTable(StringTable.TableData.ST_1676);
		// WEAPON and ITD_WEAPON read the same StringTable entry, as do ARMOR and ITD_ARMOR.
		m_TextDict[(int)TEXT_KEY.WEAPON]				= StringTable.GetStringTable(StringTable.TableData.ST_221);
		m_TextDict[(int)TEXT_KEY.ARMOR]					= StringTable.GetStringTable(StringTable.TableData.ST_222);
		m_TextDict[(int)TEXT_KEY.TOTAL_COST]			= StringTable.GetStringTable(StringTable.TableData.ST_1711);
		m_TextDict[(int)TEXT_KEY.SELL_FAIL_MSG]			= StringTable.GetStringTable(StringTable.TableData.ST_1727);
		m_TextDict[(int)TEXT_KEY.SELL_SUCCESS_MSG]		= StringTable.GetStringTable(StringTable.TableData.ST_1726);
		m_TextDict[(int)TEXT_KEY.SELL_DIALOG_TITLE]		= StringTable.GetStringTable(StringTable.TableData.ST_1725);
		m_TextDict[(int)TEXT_KEY.SELL_SEL_DIALOG_EQERR]	= StringTable.GetStringTable(StringTable.TableData.ST_1698);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_TITLE]		= StringTable.GetStringTable(StringTable.TableData.ST_1684);
		m_TextDict[(int)TEXT_KEY.BUY_SEL_DIALOG_MSG]	= StringTable.GetStringTable(StringTable.TableData.ST_1685);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_SUCCESS_MSG]= StringTable.GetStringTable(StringTable.TableData.ST_1715);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_FAIL_MSG]	= StringTable.GetStringTable(StringTable.TableData.ST_1717);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_BAG_OVER_MSG]=StringTable.GetStringTable(StringTable.TableData.ST_1716);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_LOW_MONEY]	= StringTable.GetStringTable(StringTable.TableData.ST_1718);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_STACK_OVER]	= StringTable.GetStringTable(StringTable.TableData.ST_1719);
		m_TextDict[(int)TEXT_KEY.BAR_ITEM_NONE]			= StringTable.GetStringTable(StringTable.TableData.ST_1699);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX]		= StringTable.GetStringTable(StringTable.TableData.ST_234);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV]			= StringTable.GetStringTable(StringTable.TableData.ST_233);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB]		= StringTable.GetStringTable(StringTable.TableData.ST_232);
		m_TextDict[(int)TEXT_KEY.ITD_KIND]				= StringTable.GetStringTable(StringTable.TableData.ST_220);
		m_TextDict[(int)TEXT_KEY.ITD_WEAPON]			= StringTable.GetStringTable(StringTable.TableData.ST_221);
		m_TextDict[(int)TEXT_KEY.ITD_ARMOR]				= StringTable.GetStringTable(StringTable.TableData.ST_222);

		m_TextDict[(int)TEXT_KEY.ITD_HEAD]				= StringTable.GetStringTable(StringTable.TableData.ST_228);
		m_TextDict[(int)TEXT_KEY.ITD_TOPS]				= StringTable.GetStringTable(StringTable.TableData.ST_230);
		m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS]			= StringTable.GetStringTable(StringTable.TableData.ST_229);
		m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY]			= StringTable.GetStringTable(StringTable.TableData.ST_231);

		m_TextDict[(int)TEXT_KEY.ITD_USE]				= StringTable.GetStringTable(StringTable.TableData.ST_225);
		m_TextDict[(int)TEXT_KEY.ITD_COLLECT]			= StringTable.GetStringTable(StringTable.TableData.ST_226);
		m_TextDict[(int)TEXT_KEY.ITD_QUEST]				= StringTable.GetStringTable(StringTable.TableData.ST_227);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON]		= StringTable.GetStringTable(StringTable.TableData.ST_223);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR]		= StringTable.GetStringTable(StringTable.TableData.ST_224);
		m_TextDict[(int)TEXT_KEY.ITD_MAN]				= StringTable.GetStringTable(StringTable.TableData.ST_235);
		m_TextDict[(int)TEXT_KEY.ITD_WOMAN]				= StringTable.GetStringTable(StringTable.TableData.ST_236);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK]			= StringTable.GetStringTable(StringTable.TableData.ST_238);
		m_TextDict[(int)TEXT_KEY.ITD_WEIGHT]			= StringTable.GetStringTable(StringTable.TableData.ST_237);
		m_TextDict[(int)TEXT_KEY.ITD_EXP]				= StringTable.GetStringTable(StringTable.TableData.ST_1633);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_LV]			= StringTable.GetStringTable(StringTable.TableData.ST_1634);
		m_TextDict[(int)TEXT_KEY.SELL_LIST]				= StringTable.GetStringTable(StringTable.TableData.ST_1730);

		m_TextDict[(int)TEXT_KEY.SELL_OPTION]			= StringTable.GetStringTable(StringTable.TableData.ST_1731);
		m_TextDict[(int)TEXT_KEY.SELL_CONFIRM]			= StringTable.GetStringTable(StringTable.TableData.ST_1738);
		m_TextDict[(int)TEXT_KEY.BAG_OR_WAREHOUSE]		= StringTable.GetStringTable(StringTable.TableData.ST_1626);
		m_TextDict[(int)TEXT_KEY.BULK_SALE]					= StringTable.GetStringTable(StringTable.TableData.ST_1680);

		m_TextDict[(int)TEXT_KEY.DETAIL]					= StringTable.GetStringTable(StringTable.TableData.ST_1686);
		m_TextDict[(int)TEXT_KEY.PREVIEW]					= StringTable.GetStringTable(StringTable.TableData.ST_1687);
		m_TextDict[(int)TEXT_KEY.NUMBER]					= StringTable.GetStringTable(StringTable.TableData.ST_1630);
		m_TextDict[(int)TEXT_KEY.BAG]						= StringTable.GetStringTable(StringTable.TableData.ST_1624);
		m_TextDict[(int)TEXT_KEY.GARAGE]					= StringTable.GetStringTable(StringTable.TableData.ST_1625);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET]			= StringTable.GetStringTable(StringTable.TableData.ST_1732);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT]				= StringTable.GetStringTable(StringTable.TableData.ST_1733);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM]			= StringTable.GetStringTable(StringTable.TableData.ST_1734);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_RARE_ITEM_DESC]	= StringTable.GetStringTable(StringTable.TableData.ST_1735);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_RARE_ITEM]			= StringTable.GetStringTable(StringTable.TableData.ST_1739);
		m_TextDict[(int)TEXT_KEY.NO_EQUIP]					= StringTable.GetStringTable(StringTable.TableData.ST_1688);

		m_TextDict[(int)TEXT_KEY.GP_SELECT]				= StringTable.GetStringTable(StringTable.TableData.ST_4278);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_LIST]		= StringTable.GetStringTable(StringTable.TableData.ST_825);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_CONFIRM]		= StringTable.GetStringTable(StringTable.TableData.ST_823);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_MY_GP]		= StringTable.GetStringTable(StringTable.TableData.ST_820);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_TOTAL]		= StringTable.GetStringTable(StringTable.TableData.ST_810);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_TRADE_TITLE]	= StringTable.GetStringTable(StringTable.TableData.ST_812);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_TRADE]		= StringTable.GetStringTable(StringTable.TableData.ST_819);
		m_TextDict[(int)TEXT_KEY.GP_SELECT_DETAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_826);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// テキスト読み込み
		LoadText();

		// ウインドウオブジェクト作成
		CreateWindow();

		// パラメータ初期化
		m_NowSelectCategory.subKind			= ItemElementBase.NewItemSubKind.NONE;
		// Hides the main UI for as long as the shop exists; CloseAll turns it back on.
		UIManager.MainUIVisible				= false;
		// The lists and dictionaries start empty so that windows can read them before the first
		// LoadPacket finishes.
		m_MyItemList						= new List<InventoryListResponsePacket.Bag>();
		m_GarageItemList					= new List<InventoryListResponsePacket.Bag>();
		m_CategoryItemDic					= new CompactDictionary<ShopCategoryInfo, List<int>>();
		m_AllBuyItemList					= new List<int>();
		// The selected category defaults to USE with subKind NONE until a category is chosen.
		m_NowSelectCategory.mainKind		= ItemElementBase.NewItemKind.USE;
		m_SelectCategoryName				= string.Empty;
		m_WeaponIndividualInfo				= new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ArmorIndividualInfo				= new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		m_useNewFilterSort					= SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_SHOP_SELL);
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// パケット取得中は何もしない
		if (m_IsLoadPacket)
		{
			// Returning here pauses every state until LoadPacket clears the flag. That includes a
			// state set by a window callback during the load.
			return;
		}

		switch(m_State)
		{
		// ======================================
		// 購入 / 売却選択
		// ======================================
		case eState.SelectBuySell_Init:
			{
				// WvWサーバーの消耗アイテム屋は直接購入へ
				if (IsUseItemShop && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
				{
					// The WvW item shop has no buy/sell choice and goes straight to loading, which
					// is also why Close in its buy view ends the shop.
					m_State = eState.Buy_Init;
				}
				else
				{
					// Ends all other windows first, so that coming back here from any screen
					// leaves only the buy/sell choice showing.
					m_shopCategorySelectCom.End();
					m_shopMainBuyCom.End();
					m_buyCountInputCom.End();
					m_shopSellSelectCom.End();

					// ウインドウ表示
					m_shopBuySellSelectCom.Boot();

					// 状態遷移
					m_State = eState.SelectBuySell;
				}
			}
			break;

		case eState.SelectBuySell:
			{
				// 購入・売却ウインドータップされた時だけ実行
				if (m_shopBuySellSelectCom.IsEnd)
				{
					// 選択した選択肢を取得
					ShopBuySellSelectWindow.eSelect select = m_shopBuySellSelectCom.SelectKind;

					switch(select)
					{
						// 購入カテゴリ選択
					case ShopBuySellSelectWindow.eSelect.Buy:
						{
							// Item shops have no category step, so buying goes straight to
							// loading; other shops pick a category first.
							m_State = IsUseItemShop ? eState.Buy_Init : eState.SelectBuyCategory_Init;
						}
						break;

					// 売却
					case ShopBuySellSelectWindow.eSelect.Sell:
						{
							m_State = eState.Sell_Init;
						}
						break;

					// 一括売却
					case ShopBuySellSelectWindow.eSelect.BulkSale:
						{
							m_State = eState.BulkSale_Init;
						}
						break;

					// 終了
					case ShopBuySellSelectWindow.eSelect.Close:
						{
							m_State = eState.Close;
						}
						break;
					}
				}
			}
			break;
		
		// ======================================
		// カテゴリ選択
		// ======================================
		case eState.SelectBuyCategory_Init:
			{
				// 購入・売却ウインドウを終了
				m_shopBuySellSelectCom.End();
				m_shopMainBuyCom.End();
				m_shopSellSelectCom.End();
				m_shopCategorySelectCom.Boot();

				// 状態遷移
				m_State = eState.SelectBuyCategory;
			}
			break;

		case eState.SelectBuyCategory:
			{
				// 選択ウインドウの操作が終了していたら
				if (m_shopCategorySelectCom.IsEnd)
				{
					// 選択肢取得
					ShopCategorySelectWindow.eSelect select = m_shopCategorySelectCom.SelectKind;

					// カテゴリ選択
					if (select == ShopCategorySelectWindow.eSelect.Ok)
					{
						m_State = eState.Buy_Init;
					}
					// 購入・売却選択へ戻る
					else if (select == ShopCategorySelectWindow.eSelect.Cancel)
					{
						m_State = eState.SelectBuySell_Init;
					}
					// カテゴリ閉じる
					else
					{
						// Any result other than Ok or Cancel closes the whole shop.
						m_State = eState.Close;
					}
				}
			}
			break;

		// ======================================
		// 購入初期化
		// ======================================
		case eState.Buy_Init:
			{
				// リストパケット取得開始
				RequestLoadPacket();

				// ウインドウを終了
				m_shopBuySellSelectCom.End();
				// The load was requested just above while m_State was still Buy_Init, which
				// LoadPacket reads on its first step. From the next frame, Update idles until the
				// load ends.
				m_shopCategorySelectCom.End();
				
				// 遷移
				m_State = eState.Buy_LoadWait;
			}
			break;

		case eState.Buy_LoadWait:
			{
				// パケット受け取りが終わっていなかったら
				if(!IsLoadComplete)
				{
					// Stays in this state and polls again on the next frame.
					break;
				}

				// 購入ウインドウ表示
				m_buyCountInputCom.Reset();
				// Both windows boot only after the load, so they see the fresh money, bag and
				// garage data.
				m_buyCountInputCom.Boot();
				m_shopMainBuyCom.Boot(m_ShopNo);

				m_State = eState.Buy;
			}
			break;

		case eState.Buy:
			{
				// メインウインドウの処理が終わっていたら
				if (m_shopMainBuyCom.IsEnd)
				{
					// 買い物画面選択肢
					ShopMainBuyWindow.eSelect select = m_shopMainBuyCom.SelectKind;

					// 終了
					if (select == ShopMainBuyWindow.eSelect.Close)
					{
						// The WvW item shop skipped the buy/sell choice on entry, so closing its
						// buy view ends the shop instead of going back.
						if (IsUseItemShop && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
						{
							m_State = eState.Close;
						}
						else
						{
							// Item shops return to the buy/sell choice; other shops return to
							// category selection.
							m_State = IsUseItemShop ? eState.SelectBuySell_Init : eState.SelectBuyCategory_Init;
						}
					}
				}
			}
			break;

		// ======================================
		// 売却初期化
		// ======================================
		case eState.Sell_Init:
			{
				// リストパケット取得開始
				RequestLoadPacket();
				// ウインドウを終了
				m_shopBuySellSelectCom.End();
				m_shopCategorySelectCom.End();
				
				// 遷移
				m_State = eState.Sell_LoadWait;
			}
			break;

		case eState.Sell_LoadWait:
			{
				// パケット受け取りが終わっていなかったら
				if(!IsLoadComplete)
				{
					break;
				}
				// The sell window boots only after the load, so it lists the current bag and
				// garage contents.
				m_shopSellSelectCom.Boot();
				m_State = eState.Sell;
			}
			break;

		case eState.Sell:
			{
				// 売却ウインドウの処理が終わっていたら
				if (m_shopSellSelectCom.IsEnd)
				{
					// 売却画面選択肢
					ShopSellSelectWindow.eSelect select = m_shopSellSelectCom.SelectKind;

					// 戻る
					if (select == ShopSellSelectWindow.eSelect.Cancel)
					{
						// Point exchange begins directly at Sell_Init with no buy/sell choice, so
						// cancelling there closes the shop.
						m_State = !m_GuildPointGet ? eState.SelectBuySell_Init : eState.Close;
					}
				}
			}
			break;

		// ======================================
		case eState.BulkSale_Init:
			{
				m_shopBuySellSelectCom.End();

				// 一括売却の案内
				OKWindowWithFrame bulkSellInfoWindow = OKWindowWithFrame.Create(false);
				bulkSellInfoWindow.SetModal();

				if (m_GuildPointGet)
				{
					bulkSellInfoWindow.SetMsg(
							StringTable.GetStringTable(StringTable.TableData.ST_752),
							StringTable.GetStringTable(StringTable.TableData.ST_754),
							StringTable.GetStringTable(StringTable.TableData.ST_755));
				}
				else
				{
					bulkSellInfoWindow.SetMsg(
							StringTable.GetStringTable(StringTable.TableData.ST_1740),
							StringTable.GetStringTable(StringTable.TableData.ST_1741),
							StringTable.GetStringTable(StringTable.TableData.ST_1742));
				}

				// The state moves to BulkSale_GetList only when the guide is clicked. If the click
				// comes while the load below is still running, Update's early return holds back
				// list building until the load has finished.
				bulkSellInfoWindow.ClickAction += () =>
				{
					m_State = eState.BulkSale_GetList;
				};

				// リストパケット取得開始
				RequestLoadPacket();
				// Changing the state only after RequestLoadPacket keeps it at BulkSale_Init for
				// LoadPacket's first step, which is where the load decides whether to fetch the
				// equip list. BulkSale_Wait then waits for the click.
				m_State = eState.BulkSale_Wait;
			}
			break;

		// ======================================
		case eState.BulkSale_GetList:
			{
				// Sum of sellPrice times count over the stacks that pass every filter below. For
				// example, a stack of 5 with sellPrice 40 adds 200.
				int sellMoney = 0;
				// Unique numbers in avatar or equipment slots. A bag stack whose unique number
				// appears here is never offered for sale.
				List<long> noEquipItemList = new List<long>();
				// m_EquipListPacket is set by the load started in BulkSale_Init, also when the new
				// filter sort is on.
				noEquipItemList.AddRange(m_EquipListPacket.avatarItemList);
				noEquipItemList.AddRange(m_EquipListPacket.inEquipItemList);
				List<SellItemInfo> sellItemInfoList = new List<SellItemInfo>();

				// カバンから売却
				foreach (InventoryListResponsePacket.Bag item in m_MyItemList)
				{
					// A stack is skipped when its item is unknown, not saleable, equipped, locked,
					// upgraded according to IsUpgradeItemCheck, or rare or enchanted according to
					// IsRareItemCheck. Only bag stacks are considered; the garage list is not
					// scanned.
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

					if (itemElement == null)
					{
						continue;
					}

					// 売却不可
					if (!itemElement.isSale)
					{
						continue;
					}

					// 装備中
					if (noEquipItemList.Contains(item.itemUniqueNo))
					{
						continue;
					}

					// ロック中
					if (item.locked)
					{
						continue;
					}

					// 強化済み
					if (IsUpgradeItemCheck(item, itemElement))
					{
						continue;
					}

					// レア・魔鉱石付与済み
					if (IsRareItemCheck(item, itemElement))
					{
						continue;
					}

					// 売却額算出
					sellMoney += itemElement.sellPrice * item.itemCount;

					// Every stack that reaches here is recorded whole, with its full itemCount.
					sellItemInfoList.Add(new SellItemInfo(item.itemNo, item.itemUniqueNo, item.itemCount, item.released_character_no != 0));
				}

				// Money after the sale in the current mode's currency. For example, holding 900
				// and selling for 200 gives 1100.
				long haveMoney;
				long totalPrize = 0;
				if (!m_GuildPointGet)
				{
					haveMoney = MyMoney + sellMoney;
					// The first value of this constData entry is parsed as the bound that
					// haveMoney is compared against below. long.Parse throws if the text is not a
					// number.
					totalPrize = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("CASH_SELBACK_POINT").value[0]);
				}
				else
				{
					haveMoney = MyGP + sellMoney;
					totalPrize = long.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("GUILD_POINT_SELBACK_RATIO").value[0]);
				}

				// Nothing passed the filters. An OK window explains this, and its callback returns
				// to the buy/sell choice or, in point exchange, closes the shop.
				if (sellItemInfoList.Count <= 0)
				{
					// 売却できるアイテムが無い
					if (!m_GuildPointGet)
					{
						OkWindowExec.Create(
							result =>
							{
								m_State = eState.SelectBuySell_Init;
							},
							StringTable.GetStringTable(StringTable.TableData.ST_1740),
							StringTable.GetStringTable(StringTable.TableData.ST_1743)
						);
					}
					else
					{
						OkWindowExec.Create(
							result =>
							{
								m_State = eState.Close;
							},
							StringTable.GetStringTable(StringTable.TableData.ST_1740),
							StringTable.GetStringTable(StringTable.TableData.ST_753)
						);
					}
					// Parks in BulkSale_Wait so that this state does not rebuild the list every
					// frame while the message is open.
					m_State = eState.BulkSale_Wait;
				}
				else if (totalPrize >= haveMoney)
				{
					// 一括売却リスト更新
					m_SellItemInfoList = sellItemInfoList;

					// 確認ウィンドウ生成
					m_bulkSellConfirmWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "shop/selling_theList");

					// 一括売却確認コンポーネント取得
					m_bulkSellConfirmCom = m_bulkSellConfirmWindow.GetComponent<ShopSellConfirmWindow>();
					// The confirm window is created fresh for each bulk sale and receives this
					// manager so that it can read SellItemInfoList. The BulkSale state destroys it
					// again.
					m_bulkSellConfirmCom.SetManager(this);
					m_bulkSellConfirmCom.Boot();

					// This branch is taken only when the parsed bound is at least haveMoney. With
					// a bound of 1000, holding 900 and selling for 200 gives 1100, so that case
					// goes to the limit message below instead.
					m_State = eState.BulkSale;
				}
				else
				{
					// 取引額が所持できる量を超えているとき
					OKWindowWithFrame bulkSellExecOkWindow = OKWindowWithFrame.Create(true);
					bulkSellExecOkWindow.SetModal();

					if (!m_GuildPointGet)
					{
						bulkSellExecOkWindow.SetMsg(
								StringTable.GetStringTable(StringTable.TableData.ST_1740),
								StringTable.GetStringTable(StringTable.TableData.ST_1705),
								StringTable.GetStringTable(StringTable.TableData.ST_1706) + string.Format("{0}", totalPrize));
					}
					else
					{
						bulkSellExecOkWindow.SetMsg(
								StringTable.GetStringTable(StringTable.TableData.ST_4288),
								StringTable.GetStringTable(StringTable.TableData.ST_827),
								StringTable.GetStringTable(StringTable.TableData.ST_1709) + string.Format("{0}", totalPrize));
					}

					// The message shows the bound after its text. Clicking it returns to the
					// buy/sell choice or, in point exchange, closes the shop.
					bulkSellExecOkWindow.ClickAction += () =>
					{
						m_State = !m_GuildPointGet ? eState.SelectBuySell_Init : eState.Close;
					};
					m_State = eState.BulkSale_Wait;
				}
			}
			break;

		// ======================================
		case eState.BulkSale_Wait:
			{
				// ウィンドウの操作待ち
			}
			// Does nothing itself; a window callback set in an earlier state moves m_State on.
			break;

		// ======================================
		case eState.BulkSale:
			{
				// 確認ウィンドウの操作が確定してたら
				if (m_bulkSellConfirmCom.IsEnd)
				{
					// A normal shop goes back to the buy/sell choice. On the next frame,
					// SelectBuySell_Init ends the other windows and boots the choice window once
					// more.
					if (!m_GuildPointGet)
					{
						m_bulkSellConfirmCom.End();
						Object.Destroy(m_bulkSellConfirmWindow);
						Object.Destroy(m_bulkSellConfirmCom);
						m_shopBuySellSelectCom.Boot();

						m_State = eState.SelectBuySell_Init;
					}
					else
					{
						// 見た目更新待ちで閉じる
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
						// In point exchange, every child of this object was just hidden, and on
						// the next frame the Close state destroys the whole shop.
						m_bulkSellConfirmCom.End();
						Object.Destroy(m_bulkSellConfirmWindow);
						Object.Destroy(m_bulkSellConfirmCom);

						m_State = eState.Close;
					}
				}
			}
			break;

		// ======================================
		// 終了
		// ======================================
		case eState.Close:
			{
				// CloseAll destroys this GameObject, so Update stops running after this frame.
				CloseAll();
			}
			break;
		}
	}

	/// <summary>
	/// ウインドウオブジェクトの生成
	/// </summary>
	private void CreateWindow()
	{
		// 店メインウインドウ
		m_shopMainBuyWindowObj	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "shop/shop");
		// Each window is created once here and ended at once, so all of them start closed. Update
		// boots them as states need them, and CloseAll destroys them.
		m_shopMainBuyCom		= m_shopMainBuyWindowObj.GetComponent<ShopMainBuyWindow>();
		m_shopMainBuyCom.SetManager(this);
		m_shopMainBuyCom.End();

		// 個数入力ウインドウ
		m_buyCountInputWindow	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "shop/buyingNumber", true);
		m_buyCountInputCom		= m_buyCountInputWindow.GetComponent<ShopBuyCountInputWindow>();
		m_buyCountInputCom.SetManeger(this);
		m_buyCountInputCom.End();

		// カテゴリ選択ウインドウ
		m_shopCategrorySelectWindow	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "shop/selecting_category");
		m_shopCategorySelectCom		= m_shopCategrorySelectWindow.GetComponent<ShopCategorySelectWindow>();
		m_shopCategorySelectCom.SetManager(this);
		m_shopCategorySelectCom.End();

		// 購入・売却選択ウインドウ
		m_shopBuySellSelectWindow	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "shop/selecting_buysell");
		m_shopBuySellSelectCom		= m_shopBuySellSelectWindow.GetComponent<ShopBuySellSelectWindow>();
		m_shopBuySellSelectCom.SetManager(this);
		m_shopBuySellSelectCom.End();

		// 売却選択ウインドウ
		m_shopSellSelectWindow		= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "guild/sell_select");
		m_shopSellSelectCom			= m_shopSellSelectWindow.GetComponent<ShopSellSelectWindow>();
		m_shopSellSelectCom.SetManager(this);
		m_shopSellSelectCom.End();

	}

	/// <summary>
	/// ショップNoセッタ.
	/// </summary>
	/// <param name="in_ShopNo">In_shop no.</param>
	public void SetShopNo(int in_ShopNo)
	{
		// Relies on Awake having already created m_CategoryItemDic, which is filled below.
		m_ShopNo = in_ShopNo;

		// 処理開始状態にする
		m_State = eState.SelectBuySell_Init;

		// 販売品目一覧取得
		m_AllBuyItemList = GlobalResources.GLOBAL_RESOURCES.shopItemData.find(m_ShopNo);

		// 販売品目のカテゴリ一覧を作成
		for (int i = 0; i < m_AllBuyItemList.Count; i++)
		{
			// 販売アイテムを取得
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_AllBuyItemList[i]);

			// アイテムからカテゴリ作成
			ShopCategoryInfo	temp = new ShopCategoryInfo();
			// Two stocked items with the same itemKind and itemsubKind produce one key whose list
			// holds both item numbers, in stock order.
			temp.mainKind = (ItemElementBase.NewItemKind)item.itemKind;
			temp.subKind  = (ItemElementBase.NewItemSubKind)item.itemsubKind;

			// カテゴリが無かったら初期化
			if(!GenericDictionaryExtention.ContainsKey<ShopCategoryInfo, List<int>>(m_CategoryItemDic, temp))
			{
				GenericDictionaryExtention.Add<ShopCategoryInfo, List<int>>(m_CategoryItemDic, temp, new List<int>());
			}

			m_CategoryItemDic[temp].Add(item.itemNo);
		}

		// ポイント交換ではないパターン
		m_GuildPointGet = false;
	}
	/// <summary>
	/// 掛け金を貰う処理
	/// </summary>
	public void SetGuildPointGet()
	{
		// TimeCard makes IsUseItemShop, IsWeaponItemShop and IsClothItemShop all false. The shop
		// number is 0, and the stock list keeps whatever it held.
		m_NpcType = NPCType.TimeCard;
		m_ShopNo = 0;
		// Starting at Sell_Init skips the buy/sell choice, which is why Cancel in Sell and the end
		// of a bulk sale close the shop in this mode.
		m_State = eState.Sell_Init;
		// ポイント交換のパターン
		m_GuildPointGet = true;
	}
	/// <summary>
	/// 掛け金を貰う処理
	/// </summary>
	public void SetGuildPointBulkGet()
	{
		m_NpcType = NPCType.TimeCard;
		m_ShopNo = 0;
		// Same setup as SetGuildPointGet, except that it starts at the bulk sale guide.
		m_State = eState.BulkSale_Init;
		// ポイント交換のパターン
		m_GuildPointGet = true;
	}

	/// <summary>
	/// 全ウィンドウ閉じる
	/// </summary>
	public void CloseAll()
	{
		// maincontrolにて
		UIManager.MainUIVisible = true;

		// The two main windows are checked with Unity's object truth test, so one that is already
		// destroyed is skipped; the rest are destroyed directly.
		if (m_shopMainBuyWindowObj)
		{
			Object.Destroy(m_shopMainBuyWindowObj);
		}

		if (m_buyCountInputWindow)
		{
			Object.Destroy(m_buyCountInputWindow);
		}

		Object.Destroy(m_shopCategrorySelectWindow);

		// Drops the manager's handles to these components; the objects themselves are destroyed at
		// the end of the frame by the calls below.
		m_shopBuySellSelectCom = null;
		m_shopSellSelectCom = null;

		Object.Destroy(m_shopSellSelectWindow);
		Object.Destroy(m_shopBuySellSelectWindow);
		// Destroying this object also stops any coroutine it started, such as a running
		// LoadPacket.
		Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Sets the plan buy item.
	/// </summary>
	/// <param name="in_Item">In_ item.</param>
	public void SetPlanBuyItem(ShopItemBar.SHOP_ITEM in_Item,string effetc_text)
	{
		// Ignores a new selection while the previous count input is still loading, so only one
		// Init coroutine runs at a time.
		if (m_isLoadingBuyItemInfo)
		{
			return;
		}
		m_isLoadingBuyItemInfo = true;
		// The coroutine runs on this manager, not on the count input window, and its callback
		// clears the flag when Init finishes.
		this.StartCoroutine(m_buyCountInputCom.Init(in_Item, effetc_text,()=>
			{
				m_isLoadingBuyItemInfo = false;
			}
		));
	}



	/// <summary>
	/// 現在装備しているアイテムのナンバーを見る
	/// </summary>
	/// <returns>The now EQ item no.</returns>
	public int GetNowEQItemNo(int idx)
	{
        // Indexes the ten-slot array that LoadPacket builds. Before the first load the array is
        // null, and an index outside 0 to 9 throws.
        return m_EquipItemNoAry[idx];
	}

	/// <summary>
	/// 購入・売却メインウインドウに戻る
	/// </summary>
	public void ChangeToMain(bool isOK , bool _isBuySelect)
	{
		// After a completed trade the money and lists are reloaded. Because Update pauses during
		// the load, the flow resumes only once fresh data has arrived.
		if (isOK)
		{
			// 購入品リストパケット取得開始
			RequestLoadPacket();
		}
		// 売却選択なら売却ウインドウを再表示
		if (!_isBuySelect)
		{
			m_shopSellSelectCom.Boot();
		}
	}


	/// <summary>
	/// ウインドウの表示非表示切替
	/// </summary>
	/// <param name="in_Flag">In_flag.</param>
	public void AllButtonOnOff(bool in_Flag)
	{
		// The display flag is set to the opposite of the button state, so disabling the buttons
		// marks another display as open.
		m_shopMainBuyCom.m_isOthertDisplay = !in_Flag;
		
		m_shopMainBuyCom.ButtonOnOff(in_Flag);
	}

	/// <summary>
	/// リストパケット取得依頼
	/// </summary>
	public void RequestLoadPacket()
	{
		// Ignored while a load is running. StartCoroutine runs a coroutine up to its first yield
		// at once, and LoadPacket sets m_IsLoadPacket before that yield, so a second call in the
		// same frame is already blocked.
		if (m_IsLoadPacket)
		{
			return;
		}

		StartCoroutine(LoadPacket());
	}

	/// <summary>
	/// リストパケット取得
	/// </summary>
	IEnumerator LoadPacket()
	{
		int i;
		InventoryListResponsePacket	_resPacket			= null;
		ChrStatResponsePacket		_chrResPacket		= null;
		GarageListResponsePacket	_garageResPacket	= null;

		// Decided from m_State at the moment the coroutine starts, which is why callers request
		// the load before changing state.
		bool requestEquipList = !m_useNewFilterSort || m_State == eState.BulkSale_Init;

		// フラグ設定(取得中)
		m_IsLoadPacket		= true;
		m_IsEndLoadPacket	= false;

		// キャラステータス取得
		CommonUtilBase.CreateConnectDialog();
		// Shows a connection dialog that stays up until the guild style check has finished. Each
		// exchange below is awaited in turn.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			delegate(ChrStatResponsePacket obj)
			{
				_chrResPacket = obj;
			},
			new ChrStatRequestPacket());

		m_MyMoney = _chrResPacket.inHaveMoney;

		yield return CommonApi.GetInventoryItemListStart(
			delegate(InventoryListResponsePacket obj)
			{
				_resPacket = obj;
			}
		);

		// カバン情報入れ替え
		m_MyItemList.Clear();
		// Only the first inBagItemCount entries of inBag are copied, and the bag list is rebuilt
		// from scratch on every load.
		for (i = 0; i < _resPacket.inBagItemCount; ++i)
		{
			m_MyItemList.Add(_resPacket.inBag[i]);
		}

		// 装備情報入れ替え
		if (requestEquipList)
		{
			yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
					   delegate(EquipListResponsePacket obj)
					   {
						   m_EquipListPacket = obj;
					   },
					   new EquipListRequestPacket());
		}

		// Allocated once with ten slots and zeroed again on every load.
		if (m_EquipItemNoAry == null)
		{
			m_EquipItemNoAry = new int[10];
		}

		// 初期化
		for (i = 0; i < m_EquipItemNoAry.Length; ++i)
		{
			m_EquipItemNoAry[i] = 0;
		}

		// Null when no equip list has ever been fetched; in that case every slot stays 0.
		if (m_EquipListPacket != null)
		{
			for (i = 0; i < _resPacket.inBagItemCount; ++i)
			{
				// Only slot 0 of m_EquipItemNoAry is ever filled, by matching the first equipped
				// unique number against the bag; slots 1 to 9 stay 0. When the new filter sort is
				// on, the equip list is requested here only for a bulk sale, so otherwise this block
				// runs only if an earlier load already set m_EquipListPacket.
				if (m_EquipListPacket.inEquipItemList[0] == _resPacket.inBag[i].itemUniqueNo)
				{
					m_EquipItemNoAry[0] = _resPacket.inBag[i].itemNo;
				}
			}
		}

		yield return CommonApi.ListupGarageStart(
			delegate(GarageListResponsePacket res)
			{
				_garageResPacket = res;
			}
		);

		// ギルド倉庫情報入れ替え
		m_GarageItemList.Clear();
		// A null garage response leaves the garage list empty.
		if(_garageResPacket != null)
		{
			for (i = 0; i < _garageResPacket.dataS.Length; ++i)
			{
				m_GarageItemList.Add(_garageResPacket.dataS[i]);
			}
		}
		_garageResPacket = null;

		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

		// 装備以外のアイテム重量算出
		m_BagWeight = 0;
		// Adds weight times count for every bag entry. For example, an item of weight 3 held 4
		// times adds 12.
		for (i = 0; i < _resPacket.inBagItemCount; i++)
		{
			ItemElement itemElement = itemData.find(_resPacket.inBag[i].itemNo);
			m_BagWeight += itemElement.weight * _resPacket.inBag[i].itemCount;
		}

		/// カバンの所持フレーム数計算
		int wCount = 1;
		// Gives each bag entry a 1-based position and its ItemElement, then writes the entry back
		// into the list at the same place. The garage loop below does the same with its own
		// numbering starting at 1.
		for (i = 0; i < m_MyItemList.Count; i++)
		{
			InventoryListResponsePacket.Bag wInfo = m_MyItemList[i];
			wInfo.index = wCount;
			wInfo.itemElement = itemData.find(wInfo.itemNo);
			m_MyItemList[i] = wInfo;
			wCount++;
		}

		/// 倉庫のフレーム数計算
		wCount = 1;
		for (i = 0; i < m_GarageItemList.Count; i++)
		{
			InventoryListResponsePacket.Bag wInfo = m_GarageItemList[i];
			wInfo.index = wCount;
			wInfo.itemElement = itemData.find(wInfo.itemNo);
			m_GarageItemList[i] = wInfo;
			wCount++;
		}

		/// カバン所持フレーム数設定
		m_BagFrameMax = _resPacket.inBagFrameCount;
		// Each bag entry counts as one used frame, so frames used equals the entry count.
		m_BagFrameUse = _resPacket.inBagItemCount;
		/// カバン重量設定
		m_BagWeightMax = _chrResPacket.inMaxWeight;

		// The count input window shows the money that was just loaded.
		m_buyCountInputCom.SetMoneyLabel(m_MyMoney);
		_resPacket = null;

		// 個別情報入れ替え
		GenericDictionaryExtention.Clear<long, ItemInfoWeaponResponsePacket>(m_WeaponIndividualInfo);
		// Both info dictionaries are rebuilt from the bag and garage on every load.
		// IsUpgradeItemCheck and IsRareItemCheck look items up here by unique number, so they
		// depend on a finished load.
		GenericDictionaryExtention.Clear<long, ItemInfoClothingResponsePacket>(m_ArmorIndividualInfo);

		foreach (var item in m_MyItemList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			// Only weapons and armor get an entry. The checks below branch on the same itemKind,
			// so other kinds are never looked up.
			if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				var special_weapon = CommonUtil.GetDisguiseWeaponUniquePacket(item);
				GenericDictionaryExtention.Add<long, ItemInfoWeaponResponsePacket>(m_WeaponIndividualInfo, item.itemUniqueNo, special_weapon);
			}
			else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				var special_cloth = CommonUtil.GetDisguiseClothUniquePacket(item);
				GenericDictionaryExtention.Add<long, ItemInfoClothingResponsePacket>(m_ArmorIndividualInfo, item.itemUniqueNo, special_cloth);
			}
		}

		foreach (var item in m_GarageItemList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				var special_weapon = CommonUtil.GetDisguiseWeaponUniquePacket(item);
				GenericDictionaryExtention.Add<long, ItemInfoWeaponResponsePacket>(m_WeaponIndividualInfo, item.itemUniqueNo, special_weapon);
			}
			else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				var special_cloth = CommonUtil.GetDisguiseClothUniquePacket(item);
				GenericDictionaryExtention.Add<long, ItemInfoClothingResponsePacket>(m_ArmorIndividualInfo, item.itemUniqueNo, special_cloth);
			}
		}

		// 商人効果使用可能か
		yield return CommonApi.GuildStyleUseCheckStart((_result, _style_no, _effect_value1, _effect_value2) => {
			// The merchant guild style counts as usable only when the result code is
			// GAMEAPIRESULT_OK; the two effect values are stored whatever the result.
			m_guild_style_merchant_use = _result == (int)ServerApiResult.GAMEAPIRESULT_OK;
			m_effect_value1 = _effect_value1;
			m_effect_value2 = _effect_value2;
		}, 2);

		// The connection dialog is removed before the optional guild info request, so that request
		// runs without it.
		CommonUtilBase.DeleteConnectDialog();

		// 貯蓄GP取得
		if (m_GuildPointGet)
		{
			// Only in point exchange mode is the guild's deliveryPoint read into m_MyGP, which
			// BulkSale_GetList then adds the sale to.
			yield return CommonApi.GetGuildInfoStart(delegate (GuildInfo _info, GuildMemberInfo[] _menbers) { m_MyGP = _info.deliveryPoint; }, 0,false,false,false);
		}

		// フラグ設定
		m_IsLoadPacket		= false;
		// Clearing m_IsLoadPacket last is what lets Update run again and the _LoadWait states move
		// on.
		m_IsEndLoadPacket	= true;
	}

	/// <summary>
	/// 武器の個別情報を取得して登録する
	/// </summary>
	private IEnumerator WeaponIndividualInfo_Add(long _uniqueNo)
	{
		// Registers a handler, sends an item info request for the unique number, then checks once
		// per frame until a weapon response with that number arrives; responses for other items
		// are ignored. The handler is removed before the result is added to
		// m_WeaponIndividualInfo.
		ItemInfoWeaponResponsePacket weaponRes = null;

		PacketRecieveHandler handler = (packetType, packet) =>
		{
			ItemInfoWeaponResponsePacket res = packet as ItemInfoWeaponResponsePacket;
			if (res != null && res.inUniqueNo == _uniqueNo)
			{
				weaponRes = res;
			}
		};

		NetManager.inst.packetRecieveEvent += handler;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo), true);

		while (weaponRes == null)
		{
			yield return null;
		}

		NetManager.inst.packetRecieveEvent -= handler;
		GenericDictionaryExtention.Add<long, ItemInfoWeaponResponsePacket>(m_WeaponIndividualInfo, _uniqueNo, weaponRes);
	}

	/// <summary>
	/// 防具の個別情報を取得して登録する
	/// </summary>
	private IEnumerator ArmorIndividualInfo_Add(long _uniqueNo)
	{
		// Same request, wait and unregister sequence as WeaponIndividualInfo_Add, but it waits for
		// a clothing response and stores it in m_ArmorIndividualInfo.
		ItemInfoClothingResponsePacket clothRes = null;

		PacketRecieveHandler handler = (packetType, packet) =>
		{
			ItemInfoClothingResponsePacket res = packet as ItemInfoClothingResponsePacket;
			if (res != null && res.inUniqueNo == _uniqueNo)
			{
				clothRes = res;
			}
		};

		NetManager.inst.packetRecieveEvent += handler;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo), true);

		while (clothRes == null)
		{
			yield return null;
		}

		NetManager.inst.packetRecieveEvent -= handler;
		GenericDictionaryExtention.Add<long, ItemInfoClothingResponsePacket>(m_ArmorIndividualInfo, _uniqueNo, clothRes);
	}

	/// <summary>
	/// 一括売却するアイテムを指定数ごとにまとめたリストを取得.
	/// </summary>
	public List<List<ItemUidAndAmount>> GetSellItemList(int bundleCount = 10)
	{
		// Splits m_SellItemInfoList into groups of at most bundleCount pairs, keeping list order.
		// With 23 entries and the default 10, count 0 gives size 10 and count 10 gives size 10. At
		// count 20 the end is reached, so size is 3, giving groups of 10, 10 and 3. An empty list
		// returns an empty outer list.
		List<List<ItemUidAndAmount>>	sellItemList	= new List<List<ItemUidAndAmount>>();
		List<ItemUidAndAmount>			bundle			= new List<ItemUidAndAmount>();
		foreach(SellItemInfo info in m_SellItemInfoList)
		{
			bundle.Add(new ItemUidAndAmount(info.itemUniqueNo, info.count));
		}

		int count = 0;
		while(count < m_SellItemInfoList.Count)
		{
			int size;
			if(count + bundleCount >= m_SellItemInfoList.Count)
			{
				size = m_SellItemInfoList.Count - count;
			}
			else
			{
				size = bundleCount;
			}
			sellItemList.Add(bundle.GetRange(count, size));
			count += size;
		}
		return sellItemList;
	}

	/// <summary>
	/// 強化済みアイテムかどうか.
	/// </summary>
	public bool IsUpgradeItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// An upgrade count of at least 1, or any experience above 0, marks the item as upgraded;
		// for example, upgrade count 0 with Exp 5 returns true. The dictionary lookup needs an
		// entry for the unique number, which LoadPacket adds for every weapon and armor in the bag
		// and garage.
		if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket special_weapon = m_WeaponIndividualInfo[item.itemUniqueNo];
			if (special_weapon.inUpgradeCount > 1)
			{
				return true;
			}
			if (special_weapon.inUpgradeCount == 1)
			{
				return true;
			}
			if (special_weapon.Exp > 0)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket special_cloth = m_ArmorIndividualInfo[item.itemUniqueNo];
			if (special_cloth.inUpgradeCount > 1)
			{
				return true;
			}
			if (special_cloth.inUpgradeCount == 1)
			{
				return true;
			}
			if (special_cloth.Exp > 0)
			{
				return true;
			}
		}
		// デフォ
		return false;
	}

	/// <summary>
	/// 一括売却確認にレア度と魔鉱付与済みアイテムが含まれるか.
	/// </summary>
	public bool IsRareItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// レア度
		if (itemElement.rare >= 3)
		{
			// Rarity 3 or higher counts as rare. The checks run in order and return at the first
			// hit: rarity, awakening count, uneven_reduce equal to 1, monster_type above 0, the
			// trade flag for the current mode, then, for weapons and armor, an element number or
			// any filled slot.
			return true;
		}

		// 覚醒済み
		if (item.arousal_count.HasValue && item.arousal_count.Value > 0)
		{
			return true;
		}

		if (item.uneven_reduce == 1)
		{
			return true;
		}

		if (item.monster_type > 0)
		{
			return true;
		}

		// 交換・売却できないアイテム
		bool canTrade = m_GuildPointGet ? itemElement.isGpExcahngeItem : itemElement.isSellItem;
		// In point exchange the item must allow exchange; otherwise it must be sellable. An item
		// that cannot be traded in the current mode is excluded through this same check.
		if (!canTrade)
		{
			return true;
		}

		// 属性・魔鉱石付与済み
		if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket special_weapon = m_WeaponIndividualInfo[item.itemUniqueNo];
			if (special_weapon.element_no > 0)
			{
				return true;
			}

			bool isSlotItem = false;
			// Any slot holding an item number above 0 counts. For example, slots 0, 0 and 12 mark
			// the weapon as enchanted; the loop still scans every slot before deciding.
			for (int indexS = 0; indexS < special_weapon.slot_item_no.Length; ++indexS)
			{
				if (special_weapon.slot_item_no[indexS] > 0)
				{
					isSlotItem = true;
				}
			}
			if (isSlotItem)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket special_cloth = m_ArmorIndividualInfo[item.itemUniqueNo];
			if (special_cloth.element_no > 0)
			{
				return true;
			}

			bool isSlotItem = false;
			// Same slot rule as for weapons, applied to the armor's slot_item_no.
			for (int indexS = 0; indexS < special_cloth.slot_item_no.Length; ++indexS)
			{
				if (special_cloth.slot_item_no[indexS] > 0)
				{
					isSlotItem = true;
				}
			}
			if (isSlotItem)
			{
				return true;
			}
		}

		// デフォ
		return false;
	}

}
