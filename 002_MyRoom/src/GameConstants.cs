using System.Collections.Generic;

/// <summary>
/// ゲーム全体の定数.
/// </summary>
public static class GameConstants
{
	/// <summary>ウインドウが呼び出し元へ返す結果.</summary>
	public enum WindowResult
	{
		None,
		OK,
		Cancel,
		YES,
		NO,
		Close,
		Back,
		Success,
		FAILURE,
		COMPLETE,
		EXECUTION,
		SELECTED,
		RUNNING,
		OPERATED,
		END,
		QUIT,
		Reload,
		RETRY,
		RESET,
		Pop,
		Push,
		Next,
		Other,
		Sub,
		Delete,
		Manual,
		MainReturn,
		ReplaceWindow,
		otherClose,
		PARENT_CLOSE,
		CloseAll,
		PHRASE_REWARD_LIST_CLOSE,
		STARTSCENE_UNMOUNT,
		BUTTON_1,
		BUTTON_2,
		OK_2,
		Option3,
		ACCEPT_SUCCESS,
		ForceYes,
		BackOK,
		YES_BUY_TICKET,
		BUY,
		BUY_ITEM,
		DP_REPAIR,
		NODP,
		OneMorePull,
		OPEN_EVENT_ROOM,
		PaidShopInitFail,
		PushNotifications,
		Activity,
		Battle,
		E_RESUME,
		kScene000,
		eRes_Other2,
	}

	/// <summary>表示位置の揃え: 縦横の組, または一方向だけの揃え (Right, Center, Bottom).</summary>
	public enum Align
	{
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
		Right,
		Center,
		Bottom,
	}

	/// <summary>マップ画面の表示モード (レーダー検索で名前のまま送る).</summary>
	public enum MapMode
	{
	}

	/// <summary>陣営.</summary>
	public enum TeamType
	{
		NONE,
		RED,
		BLUE,
		gamma,
		neutral,
		MONSTER,
		PLAYER,
		ENEMY,
		ALLY,
		Audience,
	}

	/// <summary>フィールドに出るキャラクターの種類.</summary>
	public enum PlayerType
	{
		/// <summary>プレイヤーキャラクター.</summary>
		PLAYER,
		/// <summary>自分のアバター.</summary>
		AVATAR,
		/// <summary>他のプレイヤー.</summary>
		OtherPlayer,
		NPC,
		/// <summary>イベントの案内役の NPC.</summary>
		EventStaffNPC,
		/// <summary>敵(モンスター).</summary>
		MOB,
		BOSS,
		/// <summary>召喚されたもの.</summary>
		SUMMON,
		TOWER,
		Gimmick,
		PuzzleHero,
		BATTLE,
	}

	/// <summary>ウインドウを置く UI ルート.</summary>
	public const string UI_ROOT_PATH = "/UIRoot/2DCamera";

	/// <summary>常駐 UI のルート.</summary>
	public const string STATIC_UI_ROOT_PATH = "/StaticUIRoot";

	/// <summary>リソースのパス.</summary>
	public const string RESOURCE_PATH_SLASH = "/";
	public const string RESOURCE_PATH_EFFECT = "Effect/";
	public const string RESOURCE_PATH_MOB = "Mob/";
	public const string RESOURCE_PATH_PET = "Pet/";
	public const string RESOURCE_PATH_MARKER = "Marker/";

	/// <summary>ショップ Web API の応答(パック内容)のキー.</summary>
	public const string PARAMETER_KEY_PRODUCT_ID = "product_id";
	public const string PARAMETER_KEY_NAME = "name";
	public const string PARAMETER_KEY_GAME_ID = "game_id";
	public const string PARAMETER_KEY_ICON_ID = "icon_id";
	public const string PARAMETER_KEY_RERINE = "refine";
	public const string PARAMETER_KEY_GRADE = "grade";
	public const string PARAMETER_KEY_SLOT = "slot";
	public const string PARAMETER_KEY_EXPLAIN1 = "explain1";
	public const string PARAMETER_KEY_EXPLAIN2 = "explain2";
	public const string PARAMETER_KEY_EXPLAIN3 = "explain3";
	public const string PARAMETER_KEY_STACK = "stack";

	/// <summary>定数マスタの毎日ログインボーナス名の接頭辞(後ろに日数).</summary>
	public const string LOGIN_BONUS_CONST_NAME = "EverydayLoginBonus";
	/// <summary>定数マスタの転生回数上限の名前.</summary>
	public const string REINCARNATION_COUNT_MAX = "ReincarnationCountMax";
	/// <summary>定数マスタのアイテムのスロット数の既定値の名前.</summary>
	public const string DEFAULT_ITEM_SLOT_CAPACITY = "DefaultItemSlotCapacity";
	/// <summary>定数マスタのモブの表示切替を使うか(1 で使う)の名前.</summary>
	public const string MOB_HIDE_ON_OFF_FLAG = "MobHideOnOffFlag";
	/// <summary>定数マスタのモブの死亡時に透明にしていく演出を使うか(0 より大で使う)の名前.</summary>
	public const string USE_MOB_DEAD_TRANSPARENT_EFFECT = "UseMobDeadTransparentEffect";

	/// <summary>定数マスタのアバターの大きさの加算の上限と下限(百分率)の名前.</summary>
	public const string AVATAR_SCALE_UPLIMIT = "AvatarScaleUpLimit";
	public const string AVATAR_SCALE_DOWNLIMIT = "AvatarScaleDownLimit";

	/// <summary>アイテムのスロット数. GameSystem の起動時に定数マスタから読む.</summary>
	public static int SLOT_CAP = 2;

	/// <summary>地面に合わせるとき上下に探す距離.</summary>
	public const float GROUND_ADJUST_Y = 10f;

	/// <summary>キャラクターの腰のボーン名.</summary>
	public const string SKELTON_HIP = "Hips";

	/// <summary>攻撃判定が当たる相手(ビットの組み合わせ).</summary>
	[System.Flags]
	public enum HitTargetType
	{
		Own = 1,
		Enemy = 2,
		Party = 4,
		MyParty = 8,
	}
	/// <summary>Name in the constant table of the default voice packs, one a sex number.</summary>
	public const string DEFAULT_VOICE_PACK = "DefaultVoicePack";
	/// <summary>Names in the constant table read by the equipment, bag, case, recycle and warehouse screens.</summary>
	public const string AROUSAL_MAX_COUNT = "ArousalMaxCount";
	public const string AROUSAL_STONE_LEVEL_TABLE = "ArousalStoneLevelTable";
	public const string AVATARRECYCLE_USE_ITEMNO = "AvatarrecycleUseItemno";
	public const string AVATAR_WAREHOUSE_ONE_TRANSFER_MAX = "AvatarWarehouseOneTransferMax";
	public const string AVATAR_WAREHOUSE_SHOP_BUTTON_FLAG = "AvatarWarehouseShopButtonFlag";
	public const string AVATAR_WAREHOUSE_SHOP_ONE_TRANSFER_MAX = "AvatarWarehouseShopOneTransferMax";
	public const string Arousal_LimitLv = "ArousalLimitlv";
	public const string BANK_DEPOSIT_COMMISSION = "BankDepositCommission";
	public const string BANK_DEPOSIT_MIN_MONEY = "BankDepositMinMoney";
	public const string BANK_STORED_MAX = "BankStoredMax";
	public const string BUFFEX_ITEM_USE_LIMIT = "BuffexItemUseLimit";
	public const string CRYSTALCASE_LIMIT_EQUIP_LV = "CrystalcaseLimitEquipLv";
	public const string CRYSTALCASE_LIMIT_EXTEND_ITEM = "CrystalcaseLimitExtendItem";
	public const string CRYSTALCASE_LIMIT_EXTEND_MAX = "CrystalcaseLimitExtendMax";
	public const string CRYSTALCASE_RELEASE_LV = "CrystalcaseReleaseLv";
	public const string ELEMENTCASE_LIMIT_EXTEND_ITEM = "ElementcaseLimitExtendItem";
	public const string ELEMENTCASE_LIMIT_EXTEND_MAX = "ElementcaseLimitExtendMax";
	/// <summary>Name in the constant table of the seconds counted down before WvW returns to the lobby.</summary>
	public const string WVW_RETURN_LOBBY_TIME_COUNT = "WvwReturnLobbyTimeCount";
	public const string ELEMENTCASE_RELEASE_LV = "ElementcaseReleaseLv";
	public const string EQUIP_EVO_SUCESS_ITEM = "EquipEvoSucessItem";
	public const string EQUIP_UPGRADE_MATERIAL_MAX_EXP = "EquipUpgradeMaterialMaxExp";
	public const string EQUIP_UPGRADE_MAX_MONEY = "EquipUpgradeMaxMoney";
	public const string EQUIP_UPGRADE_SELECT_ITEM_MAX = "EquipUpgradeSelectItemMax";
	public const string EVOLUTIONLEVEL_SAVE_ITEM = "EvolutionlevelSaveItem";
	public const string PRIO_REVIVAL_ITEM_NO = "PrioRevivalItemNo";
	public const string RECYCLE_GAIN_ITEM_NO = "RecycleGainItemNo";
	public const string RECYCLE_NEED_AVATAR_COUNT = "RecycleNeedAvatarCount";
	public const string REINCARNATION_COST_ITEM_NO = "ReincarnationCostItemNo";
	public const string REVIVAL_ITEM_NO = "RevivalItemNo";
	public const string USE_NEW_SORT_FILTER_CRYSTAL_CASE = "UseNewSortFilterCrystalCase";
	public const string USE_NEW_SORT_FILTER_GARAGE = "UseNewSortFilterGarage";
	public const string USE_NEW_SORT_FILTER_MAIL_APPEND = "UseNewSortFilterMailAppend";
	/// <summary>Names in the constant table of item numbers and limits the item screens read.</summary>
	public const string MAIN_TOWER_TRANSPORT_ITEM_NO = "MainTowerTransportItemNo";
	public const string COLLECT_BOOK_WHITE_PAPER_ITEM_ID = "CollectBookWhitePaperItemId";
	public const string COLLECT_BOOK_COPY_PAPER_ITEM_ID = "CollectBookCopyPaperItemId";
	public const string EQUIP_SET_DEFAULT_SET_NO_MAX = "EquipSetDefaultSetNoMax";
	/// <summary>Names in the constant table of the premium course bonuses and trade limits.</summary>
	public const string AUCTION_ADD_NUM_COURSE_300 = "AuctionAddNumCourse300";
	public const string AUCTION_ADD_NUM_COURSE_500 = "AuctionAddNumCourse500";
	public const string AUCTION_ADD_NUM_COURSE_700 = "AuctionAddNumCourse700";
	public const string AUCTION_ADD_NUM_COURSE_ALL = "AuctionAddNumCourseAll";
	public const string BAG_ITEM_STACK_ADD_COURSE_300 = "BagItemStackAddCourse300";
	public const string BAG_ITEM_STACK_ADD_COURSE_500 = "BagItemStackAddCourse500";
	public const string BAG_ITEM_STACK_ADD_COURSE_700 = "BagItemStackAddCourse700";
	public const string BAG_ITEM_STACK_ADD_COURSE_ALL = "BagItemStackAddCourseAll";
	public const string BAG_LIMIT_NUM_COURSE_300 = "BagLimitNumCourse300";
	public const string BAG_LIMIT_NUM_COURSE_500 = "BagLimitNumCourse500";
	public const string BAG_LIMIT_NUM_COURSE_700 = "BagLimitNumCourse700";
	public const string BAG_LIMIT_NUM_COURSE_ALL = "BagLimitNumCourseAll";
	public const string BUFFEX_TWEET_BUFF_ID = "BuffexTweetBuffId";
	public const string DROP_RATE_COURSE_300 = "DropRateCourse300";
	public const string DROP_RATE_COURSE_500 = "DropRateCourse500";
	public const string DROP_RATE_COURSE_700 = "DropRateCourse700";
	public const string DROP_RATE_COURSE_ALL = "DropRateCourseAll";
	public const string EXP_RATE_COURSE_300 = "ExpRateCourse300";
	public const string EXP_RATE_COURSE_500 = "ExpRateCourse500";
	public const string EXP_RATE_COURSE_700 = "ExpRateCourse700";
	public const string EXP_RATE_COURSE_ALL = "ExpRateCourseAll";
	public const string JOBEXP_RATE_COURSE_300 = "JobexpRateCourse300";
	public const string JOBEXP_RATE_COURSE_500 = "JobexpRateCourse500";
	public const string JOBEXP_RATE_COURSE_700 = "JobexpRateCourse700";
	public const string JOBEXP_RATE_COURSE_ALL = "JobexpRateCourseAll";
	public const string MAIL_APPEND_ADD_NUM_COURSE_300 = "MailAppendAddNumCourse300";
	public const string MAIL_APPEND_ADD_NUM_COURSE_500 = "MailAppendAddNumCourse500";
	public const string MAIL_APPEND_ADD_NUM_COURSE_700 = "MailAppendAddNumCourse700";
	public const string MAIL_APPEND_ADD_NUM_COURSE_ALL = "MailAppendAddNumCourseAll";
	public const string TRADE_ADD_NUM_COURSE_300 = "TradeAddNumCourse300";
	public const string TRADE_ADD_NUM_COURSE_500 = "TradeAddNumCourse500";
	public const string TRADE_ADD_NUM_COURSE_700 = "TradeAddNumCourse700";
	public const string TRADE_ADD_NUM_COURSE_ALL = "TradeAddNumCourseAll";
	public const string TRADE_NUM_POSSIBLE = "TradeNumPossible";
	/// <summary>Names in the constant table read by the shop, street stall, trade and gacha screens.</summary>
	public const string USE_NEW_SORT_FILTER_STSTALL_SELL = "UseNewSortFilterStstallSell";
	public const string USE_NEW_SORT_FILTER_SHOPBOX = "UseNewSortFilterShopbox";
	public const string USE_NEW_SORT_FILTER_SHOP_SELL = "UseNewSortFilterShopSell";
	public const string SELECT_ITEM_MAX = "SelectItemMax";
	public const string MONEY_SALE_MAX = "MoneySaleMax";
	public const string GUILD_POINT_MAX = "GuildPointMax";
	public const string GUILD_POINT_SALE_MAX = "GuildPointSaleMax";
	public const string AUCTION_DISPLAY_INTERVAL = "AuctionDisplayInterval";
	public const string GACHA_RARE_GET_THRESHOLD_ITEM_RANK = "GachaRareGetThresholdItemRank";
	public const string GIFT_CODE_INVENTORY_SIZE = "GiftCodeInventorySize";
	public const string ACCOUNT_TRADE_BLOCK_LANG = "AccountTradeBlockLang";
	public const string WAREHOUSE_ITEM_STACK_ADD_COURSE_300 = "WarehouseItemStackAddCourse300";
	public const string WAREHOUSE_ITEM_STACK_ADD_COURSE_500 = "WarehouseItemStackAddCourse500";
	public const string WAREHOUSE_ITEM_STACK_ADD_COURSE_700 = "WarehouseItemStackAddCourse700";
	public const string WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL = "WarehouseItemStackAddCourseAll";
	/// <summary>定数マスタのギルドルーム倉庫の家具上限の名前.</summary>
	public const string GUILD_ROOM_GARAGE_MAX = "GuildRoomGarageMax";
	/// <summary>定数マスタのギルドルーム施設の貸し出し料の割引の基準日数の名前.</summary>
	public const string GUILD_ROOM_RENTAL_COST_BASE_VALUE = "GuildRoomRentalCostBaseValue";
	/// <summary>定数マスタのギルドルーム外観マップの名前.</summary>
	public const string GUILD_ROOM_EXTERIOR_MAP_ID = "GuildRoomExteriorMapId";
	/// <summary>定数マスタのギルドルーム家具グリッドの大きさの名前.</summary>
	public const string GUILD_ROOM_FURNITURE_GRID_SIZE = "InstallableFurnitureGridSizeWidth";
	/// <summary>定数マスタのギルドルーム家具グリッドの最初のマスの位置の名前.</summary>
	public const string GUILD_ROOM_FURNITURE_FIRST_POSITION = "InstallableFurnitureFirstPosition";
	/// <summary>定数マスタのギルドルーム配置閲覧マップの名前.</summary>
	public const string GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP = "GuildRoomHouseLayoutViewBackGround";
	/// <summary>定数マスタのギルドルーム作成に要るギルドランクの名前.</summary>
	public const string GUILD_ROOM_CREATE_RANK = "GuildRoomCreateRank";
	/// <summary>定数マスタのギルドルーム作成に要るギルドポイントの名前.</summary>
	public const string GUILD_ROOM_CREATE_GP = "GuildRoomCreateGp";
	/// <summary>定数マスタのギルドルーム農場の時間短縮アイテムの名前.</summary>
	public const string GUILD_ROOM_FARM_SHORTENING_ITEM = "GuildRoomFarmShorteningItem";
	/// <summary>定数マスタのマイルーム家具作成の時間短縮アイテムの名前.</summary>
	public const string MY_ROOM_SHORTENING_ITEM = "MyRoomShorteningItem";
	/// <summary>定数マスタのプロフィールから入れるマイルーム人数上限の名前.</summary>
	public const string MY_ROOM_MAX_USER_FROM_PROFILE = "MyRoomMaxUserFromProfile";
	/// <summary>マイルーム公開設定ウィンドウのプレハブ.</summary>
	public const string MY_ROOM_PUBLISH_SETTING_WINDOW = UI_PREFAB_PATH + "MyRoom/PublishSettingWindow";
	/// <summary>UIプレハブのパスの先頭.</summary>
	public const string UI_PREFAB_PATH = "Prefabs/UI/";
	/// <summary>設置済み家具の床オブジェクトのタグ.</summary>
	public const string FURNITURE_SETTING_TAG = "FurnitureSetting";

	/// <summary>マイルームの部屋変更.</summary>
	public static class RoomChange
	{
		/// <summary>定数マスタのサンプルルーム情報番号の名前.</summary>
		public const string SAMPLE_ROOM_ID = "SampleRoomId";
	}

	/// <summary>ショートカットの保存キー(キャラ番号 + キー + 枠番号).</summary>
	public const string SHORTCUT_VALUE = "_ShortcutValue_";
	public const string SHORTCUT_SRLEVEL = "_ShortcutSrLevel_";
	public const string SHORTCUT_COOLDOWN_START = "_ShortcutCooldownStart_";
	public const string SHORTCUT_COOLDOWN_END = "_ShortcutCooldownEnd_";
	public const string SHORCCUT_CURRENT_TIME = "_ShortcutCurrentTime_";

	/// <summary>PlayerPrefs のキー. 多くはキャラクター番号等を後ろに付けて使う.</summary>
	public const string SHORT_SEALEDSKILLLEVEL = "_ShortcutSealedSkillLevel_";
	public const string LOGIN_NOTIFY_DISABLE = "LoginNotifyDisable_";
	public const string FIRST_LOGIN_PLEASE_TOUCH = "FirstLoginPleaseTouch_";
	public const string RECORDING_DATA_FLAG = "RecordingDataFlag_";
	public const string IS_AC_ACCESS_ONE_DAY_CUR_DATE = "AcAccessOneDayCurDate";
	public const string IS_DRAW_DAMAGEEFFECT_PREFS_KEY = "IsDrawDamageEffect";
	public const string GRA_LEVEL_PREFS_KEY = "GraphicsLevel";
	public const string GRA_EFFECT_DRAW_PREFS_KEY = "GraphicsEffectDraw";
	public const string GRA_DAMAGE_DRAW_PREFS_KEY = "GraphicsDamageDraw";
	/// <summary>途中で抜けたクエスト: PrefsKey_ExitQuestNo + キャラ番号 + PrefsKey_ExitQuestId + クエスト ID.</summary>
	public const string PrefsKey_ExitQuestNo = "ExitQuestChara_";
	public const string PrefsKey_ExitQuestId = "_Quest_";
	/// <summary>書式: {0} キャラ番号, {1} クエスト ID.</summary>
	public const string PREFS_KEY_QUEST_REPORT_FIRST = "QuestReportFirst_{0}_{1}";
	/// <summary>書式: {0} キャラ・場所の情報, {1} クエスト ID.</summary>
	public const string PREFS_KEY_TRANSFER = "QuestTransferUsed_{0}_{1}";
	public const string PREFS_KEY_RETURN = "QuestReturnUsed_{0}_{1}";

	/// <summary>報告できるクエストの印のキー.</summary>
	public static string GetPrefsKey_ReportableQuest(long charaNo, long questId)
	{
		return "ReportableQuest_" + charaNo + "_" + questId;
	}

	/// <summary>Web API のホスト. 設定(環境変数 GAME_WEBAPI_HTTP_HOST / GAME_WEBAPI_HTTPS_HOST)から読む.</summary>
	public static string WebAPIHttpHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_HTTP_HOST") ?? "http://localhost/";
	public static string WebAPIHttpsHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_HTTPS_HOST") ?? "https://localhost/";
	/// <summary>Web の画像などのリソースのホスト. 設定(環境変数 GAME_WEBRES_HOST)から読み、無ければ Web API のホスト.</summary>
	public static string WebResURL = System.Environment.GetEnvironmentVariable("GAME_WEBRES_HOST") ?? WebAPIHttpHost;
	/// <summary>Web API に送る配信元の番号と鍵. 設定(環境変数 GAME_WEBAPI_PLATFORM_CODE / GAME_WEBAPI_DISTRIBUTION_CODE)から読む.</summary>
	public static string WebAPIPlatformCode = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_PLATFORM_CODE") ?? string.Empty;
	public static string WebAPIDistributionCode = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_DISTRIBUTION_CODE") ?? string.Empty;

	/// <summary>AC ショップの Web API の答えのキー.</summary>
	public const string KEY_ACSHOP_MAINTE = "is_maintenance";
	public const string KEY_PRODUCT_NUM = "product_num";
	/// <summary>商品一覧の頁の引数 (要求の引数の後ろに頁番号を付ける).</summary>
	public const string KEY_PRODUCT_PAGE = "&page=";
	public const string KEY_PRODUCT_ID = "product_id";
	public const string KEY_PRODUCT_GAME_ID = "game_id";
	public const string KEY_PRODUCT_CAT_ID = "category";
	public const string KEY_PRODUCT_ITEM_NAME = "name";
	public const string KEY_PRODUCT_PRICE = "price";
	public const string KEY_PRODUCT_CAMPAIGN_FLG = "campaign_flg";
	public const string KEY_PRODUCT_RECOMMEND_FLG = "recommend_flg";
	public const string KEY_PROD_TYPE = "product_type";
	public const string KEY_SUPPLEMENT = "explain1";
	public const string KEY_SALE_LIMIT = "sale_limit_date";
	/// <summary>AC ショップの商品のカテゴリ名: ゲーム内購入, コイン購入, まとめ売り.</summary>
	public const string BUY_GAME = "game";
	public const string BUY_COIN = "coin";
	public const string BUNDLE_SALE = "bundle";
	/// <summary>AC ショップの画像のキャッシュのフォルダ (temporaryCachePath から、後ろに言語の末尾英字).</summary>
	public const string ACSHOP_IMG_CACHE_BASE_PATH = "/ACShopImg_";
	/// <summary>AC ショップの画像設定ファイルの拡張子 (設定のファイル名 + 言語の末尾英字 の後ろ).</summary>
	public const string ACSHOP_IMG_SET_FILE_NAME3_EXT = "3.xml";

	/// <summary>起動時に呼ぶ Web API のパス (ホストは WebAPIHttpHost).</summary>
	public const string WebAPIPathApi = "api/";
	public const string WebAPIPathMaster = WebAPIPathApi + "master";
	public const string WebAPIPathStartupAll = WebAPIPathApi + "startup/all";
	public const string WebAPIPathLatestInfo = WebAPIPathApi + "information_date";
	public const string WebAPIPathMaintenanceState = WebAPIPathApi + "maintenance";
	public const string WebAPIPathSerialCode = WebAPIPathApi + "serial";
	public const string WebAPIPathFriendCode = WebAPIPathApi + "friend/code";
	public const string WebAPIPathInformation = WebAPIPathApi + "information";

	/// <summary>所持金と露店の検索価格の下限と上限.</summary>
	public const int MONEY_MIN = 0;
	public const int MONEY_MAX = 999999999;

	/// <summary>ショップ・ガチャ画面のプレハブとスプライトの名前.</summary>
	public const string GACHA_BAR_PREFAB_PATH = "UI/Gacha/GachaItemBar";
	public const string FREE_GACHA_WINDOW_PATH = "UI/Gacha/FreeGachaWindow";
	public const string LIST_ITEM_BAR_PATH = "UI/Common/ListItemBar";
	public const string RESOURCE_ITEM_BAR = "UI/Common/ItemBar";
	public const string GACHA_FREE_BAR_ICON = "Icon_Page_FreeGacha";
	public const string GACHA_DETAIL_FRAME_BACKGROUND = "Gacha_Detail_Frame";

	/// <summary>ショップ商品の詳細を取る Web API の引数 (後ろに商品番号).</summary>
	public const string WebAPIGetShopItemDetail = "&product_id=";
	/// <summary>審査中の Web ショップのホスト. 設定(環境変数 GAME_WEBAPI_REVIEW_HOST)から読み、無ければ https のホスト.</summary>
	public static string WebAPIHttpsUnderReviewHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_REVIEW_HOST") ?? WebAPIHttpsHost;

	/// <summary>アカウント間の取引を送れない言語か (受け取りだけできる). 定数表 AccountTradeBlockLang に並ぶ言語番号.</summary>
	public static bool CheckAccountTradeBlockLang(LanguageType language)
	{
		List<ConstElement> list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(ACCOUNT_TRADE_BLOCK_LANG);
		return list != null && list.Exists(c => System.Array.IndexOf(c.value, ((int)language).ToString()) >= 0);
	}

	/// <summary>表示テキストの改行.</summary>
	public const string NEW_LINE = "\n";

	/// <summary>起動時にダウンロードする設定ファイル (ホストは WebAPIHttpHost).</summary>
	public static string GetTorrelixSettingXmlURL(LanguageType language)
	{
		return WebAPIHttpHost + "setting/TorrelixSetting_" + language + ".xml";
	}
	public static string GetTorrelixSettingXmlURLForDevelop()
	{
		return WebAPIHttpHost + "setting/develop/TorrelixSetting.xml";
	}
	public static string TorrelixSettingFileCDNURL { get { return WebAPIHttpHost + "cdn/setting/TorrelixSetting.xml"; } }
	public static string PlannerSettingFileURL { get { return WebAPIHttpHost + "setting/PlannerSetting.xml"; } }
	public static string PlannerSettingFileURLForDevelop { get { return WebAPIHttpHost + "setting/develop/PlannerSetting.xml"; } }

	/// <summary>利用規約の頁数.</summary>
	public const int TERM_PAGE_MAX = 2;

	/// <summary>
	/// 利用規約の各頁の URL (ホストは WebAPIHttpHost). 文書は document の言語、表示言語 ui は問い合わせに付ける.
	/// 審査中は審査用の規約を指す.
	/// </summary>
	public static string[] GetTermURL(LanguageType document, LanguageType ui, bool isUnderReview)
	{
		string[] urls = new string[TERM_PAGE_MAX];
		for (int i = 0; i < TERM_PAGE_MAX; i++)
		{
			urls[i] = WebAPIHttpHost + "term/" + (isUnderReview ? "review/" : string.Empty) + document + "/" + (i + 1) + ".txt?lang=" + ui;
		}
		return urls;
	}

	/// <summary>ストアのページ. 設定ファイルのもの.</summary>
	public static string MarketURL { get { return TorrelixSetting.Instance.MarketUrlOnPlatform; } }

	/// <summary>WvW サーバーの番号.</summary>
	private static readonly HashSet<int> s_WvWServerNos = new HashSet<int>();

	/// <summary>サーバー一覧で WvW とされた番号を登録する.</summary>
	public static void SetCustomWvWServerNo(int serverNo)
	{
		s_WvWServerNos.Add(serverNo);
	}

	public static bool IsWvWServer(int serverNo)
	{
		return s_WvWServerNos.Contains(serverNo);
	}
}
