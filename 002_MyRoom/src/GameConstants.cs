/*
 * Holds game-wide constants: window results, alignments, team and character kinds, resource and
 * prefab paths, names of entries in the constant table, PlayerPrefs keys, and Web API paths and
 * hosts. Most members are const strings that callers hand to lookups elsewhere. A few helpers read
 * the constant table through GlobalResources to test whether a language or server number is listed
 * there. The hosts and app number come from environment variables when the class first
 * initializes, with fallbacks when a variable is unset. The set of WvW server numbers is filled
 * through SetCustomWvWServerNo and read through IsWvWServer and WvWServerNo.
 */
using System.Collections.Generic;

/// <summary>
/// ゲーム全体の定数.
/// </summary>
public static class GameConstants
{
	/// <summary>ウインドウが呼び出し元へ返す結果.</summary>
	public enum WindowResult
	{
		/// <summary>
		/// Members take implicit values counting up from 0 in this order, so None is 0 and also the
		/// default of the type. Adding a member anywhere but the end renumbers every member after
		/// it, which matters wherever a result is stored or compared as an int. The gacha window
		/// reports None when a gacha's detail is missing.
		/// </summary>
		None,
		/// <summary>
		/// OK is 1 and Cancel is 2. The gacha window reports OK after a failed balance or line-up
		/// load and Cancel after a failed preview fetch, so a caller can tell these cases apart
		/// only by this value.
		/// </summary>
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
		/// <summary>
		/// kScene000 is the last member, at 51; new results appended after it keep every existing
		/// number unchanged.
		/// </summary>
		kScene000,
	}

	/// <summary>表示位置の揃え: 縦横の組, または一方向だけの揃え (Right, Center, Bottom).</summary>
	public enum Align
	{
		/// <summary>
		/// TOP_LEFT through BOTTOM_RIGHT are numbered 0 to 8 row by row, so for these nine the row
		/// is value / 3 and the column is value % 3 (MIDDLE_RIGHT, 5, gives row 1, column 2).
		/// Right, Center and Bottom follow as 9 to 11, each naming only one axis, and fall outside
		/// that grid.
		/// </summary>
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
		/// <summary>
		/// NONE is 0 and so is the value of an unset TeamType field; the other members count up by
		/// one in declaration order, ending with Audience at 9.
		/// </summary>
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
		/// <summary>
		/// BATTLE is the last member, at 11; kinds appended after it leave the numbers of all
		/// earlier kinds unchanged.
		/// </summary>
		BATTLE,
	}

	/// <summary>ウインドウを置く UI ルート.</summary>
	public const string UI_ROOT_PATH = "/UIRoot/2DCamera";

	/// <summary>常駐 UI のルート.</summary>
	public const string STATIC_UI_ROOT_PATH = "/StaticUIRoot";

	/// <summary>ウインドウのプレハブのパス.</summary>
	public const string DUNGEON_SELECT_MENU_PATH = "UI/DungeonSelectMenu";
	public const string MAIN_WINDOW_RESOURCE = "FriendPushNotifications/MainWindow";
	/// <summary>システムのプレハブのフォルダ (後ろにプレハブ名).</summary>
	public const string SYSTEM_RESOURCES_PATH = "System/";
	/// <summary>はい・いいえのボタンのオブジェクト名.</summary>
	public const string YES = "Button_Yes";
	/// <summary>
	/// YES and NO are GameObject names of the buttons, not their labels, so renaming the button
	/// objects in a prefab requires changing these values to match.
	/// </summary>
	public const string NO = "Button_No";

	/// <summary>ゴールド倉庫のプレハブのパス.</summary>
	public static class GoldWarehouse
	{
		public const string UI_CONFIRM = "GoldWarehouse/GoldWarehouseConfirmWindow";
	}

	/// <summary>リソースのパス.</summary>
	public const string RESOURCE_PATH_SLASH = "/";
	/// <summary>
	/// Each folder prefix ends in a slash so a file name can be appended directly, for example
	/// RESOURCE_PATH_MOB followed by a model name.
	/// </summary>
	public const string RESOURCE_PATH_EFFECT = "Effect/";
	public const string RESOURCE_PATH_MOB = "Mob/";
	public const string RESOURCE_PATH_PET = "Pet/";
	public const string RESOURCE_PATH_MARKER = "Marker/";

	/// <summary>ショップ Web API の応答(パック内容)のキー.</summary>
	public const string PARAMETER_KEY_PRODUCT_ID = "product_id";
	/// <summary>
	/// PARAMETER_KEY_NAME and KEY_PRODUCT_ITEM_NAME further down both hold "name", as do the
	/// product_id and game_id pairs; they are separate constants, so editing one leaves the other
	/// as it was.
	/// </summary>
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

	/// <summary>Names in the constant table read by the dungeon, league, PvP, siege, ranking-event and user-raid screens.</summary>
	public const string DP_MAX = "DpMax";
	/// <summary>
	/// In this group and the ones like it, each value is only the name of an entry in the constant
	/// table; the value, not the C# name, is what a lookup matches, and the number or text it
	/// stands for lives in the table.
	/// </summary>
	public const string DP_REPAIR_TIME = "DpRepairTime";
	public const string DUNGEON_POINT_REPAIR_ITEM = "DungeonPointRepairItem";
	public const string CHALLE_DUN_START_WAIT_TIME = "ChalleDunStartWaitTime";
	public const string CHALLE_DUN_REWARD_SPACE = "ChalleDunRewardSpace";
	public const string CHALLE_DUN_REWARD_SPACE_X = "ChalleDunRewardSpaceX";
	public const string CHALLE_DUN_REWARD_SPACE_Y = "ChalleDunRewardSpaceY";
	public const string CHALLE_DUN_REWARD_SPACE_Z = "ChalleDunRewardSpaceZ";
	public const string REWARD_JUDGE_ITEM_NO = "RewardJudgeItemNo";
	public const string EVOLUTION_DUNGEON_BLOCK_LANG = "EvolutionDungeonBlockLang";
	public const string DUNGEON_ENTRANCE_NO = "DungeonEntranceNo";
	public const string USE_LEAGUE_UI = "UseLeagueUi";
	public const string USE_GVG_LEAGUE_UI = "UseGvgLeagueUi";
	public const string USE_LEAGUE_INSPECTOR_UI = "UseLeagueInspectorUi";
	public const string LEAGUE_STAMINA_MAX = "LeagueStaminaMax";
	public const string LEAGUE_TICKET_USE_LIMIT = "LeagueTicketUseLimit";
	public const string LEAGUE_STAMINA_RECOVER_TIME = "LeagueStaminaRecoverTime";
	public const string LEAGUE_STAMINA_RECOVER_ITEM = "LeagueStaminaRecoverItem";
	public const string LEAGUE_GV_NEED_GUILD_RANK = "LeagueGvNeedGuildRank";
	public const string LEAGUE_GV_NEED_CHARACATER_LV = "LeagueGvNeedCharacterLv";
	public const string LEAGUE_RANKING_REWARD_NEED_COUNT = "LeagueRankingRewardNeedCount";
	public const string LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE = "LeagueRankingRewardNeedCountCheckDate";
	public const string LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE_DEBUG = "LeagueRankingRewardNeedCountCheckDateDebug";
	public const string LEAGUE_MATCHING_V2_DATE = "LeagueMatchingV2Date";
	public const string LEAGUE_MATCHING_V2_DATE_DEBUG = "LeagueMatchingV2DateDebug";
	public const string PV_INVINCIBLE_TIME = "PvInvincibleTime";
	public const string PV_RANKING_RULE_WAIT_TIME = "PvRankingRuleWaitTime";
	public const string SPORT_SERVER_NO = "SportServerNo";
	public const string SIEGE_ALLIANCE_MAX_COUNT = "SiegeAllianceMaxCount";
	public const string SIEGE_HOLD_WEEKDAY = "SiegeHoldWeekday";
	public const string SIEGE_HOLD_TIME = "SiegeHoldTime";
	public const string SIEGE_NON_ENTREE_TIME = "SiegeNonEntreeTime";
	/// <summary>砦への入場のコマンド. 引数はフィールド番号、続けて位置 x, y, z と向き.</summary>
	public const string REQUEST_SIEGE_ENTRANCE = "REQUEST_SIEGE_ENTRANCE";
	public const string TECH_BATTLE_START_WAIT_TIME = "TechBattleStartWaitTime";
	public const string TOTAL_POINT_RANKING_EVENT_STAMINA_MAX = "TotalPointRankingEventStaminaMax";
	public const string TOTAL_POINT_RANKING_EVENT_RANKING_TOP = "TotalPointRankingEventRankingTop";
	public const string TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE = "TotalPointRankingEventMyRankingRange";
	public const string TOTAL_POINT_RANKING_EVENT_RANKING_BORDER = "TotalPointRankingEventRankingBorder";
	public const string TOTAL_POINT_RANKING_EVENT_RECOVER_ITEM_NO = "TotalPointRankingEventRecoverItemNo";
	public const string USE_NEW_USER_RAID_NOTIFY = "UseNewUserRaidNotify";
	public const string USER_RAID_RECEPTION_FIELD_NO = "UserRaidReceptionFieldNo";
	public const string USER_RAID_MAX_NUM = "UserRaidMaxNum";
	public const string USER_RAID_REWARD_NPC_NO = "UserRaidRewardNpcNo";
	/// <summary>Job number of the novice, the feature the PvP rankings start on.</summary>
	public const int FEATURE_ID_NOVICE = 1;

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
		/// <summary>
		/// Each member is its own bit, so targets combine with |: Enemy | Party is 6, and (mask
		/// &amp; HitTargetType.Party) != 0 tests for one of them. A mask of 0 names no target.
		/// </summary>
		Own = 1,
		Enemy = 2,
		Party = 4,
		MyParty = 8,
	}
	/// <summary>Name in the constant table of the default voice packs, one a sex number.</summary>
	public const string DEFAULT_VOICE_PACK = "DefaultVoicePack";
	/// <summary>Names in the constant table read by the guild, friend, mail, pet, job, street stall and name screens.</summary>
	public const string CHR_FRAME_EXTENSION_ITEM_NO = "ChrFrameExtensionItemNo";
	public const string FIRST_GIFT_PET_NO = "FirstGiftPetNo";
	public const string FIRST_JOB_CHANGE_LV = "FirstJobChangeLv";
	public const string GUILD_BULLET_BOARD_LOG_MAX_COUNT = "GuildBulletBoardLogMaxCount";
	public const string GUILD_BULLET_BOARD_MSG_MAX_COUNT = "GuildBulletBoardMsgMaxCount";
	public const string GUILD_CREATE_COST_MONEY = "GuildCreateCostMoney";
	public const string GUILD_CREATE_NEED_LV = "GuildCreateNeedLv";
	public const string GUILD_DEFAULT_MAX_MEMBER_CONST_NAME = "GuildDefaultMaxMember";
	public const string GUILD_GUARDIAN_CAGE_COUNT = "GuildGuardianCageCount";
	public const string GUILD_STYLE_SECOND_CHOICE_RATE = "GuildStyleSecondChoiceRate";
	public const string GUILD_STYLE_THIRD_CHOICE_RATE = "GuildStyleThirdChoiceRate";
	public const string GUILD_SUB_MASTER_MAX = "GuildSubMasterMax";
	public const string MAIL_ATTACH_MAX = "MailAttachMax";
	public const string MAIL_ATTACH_WEIGHT_MAX = "MailAttachWeightMax";
	public const string MAIL_PROTECT_MAX = "MailProtectMax";
	public const string MAIL_TRADE_BLOCK_LANG = "MailTradeBlockLang";
	public const string MAX_PLAYER_NAME_CHAR = "MaxPlayerNameChar";
	public const string PET_FIRST_GAIN_ACHIEVE_NO = "PetFirstGainAchieveNo";
	public const string PET_FUSION_BUNDLE_BONUS = "PetFusionBundleBonus";
	public const string PET_FUSION_CAMPAIGN_VALUE = "PetFusionCampaignValue";
	public const string PET_FUSION_LIMIT_NUM = "PetFusionLimitNum";
	public const string PREMIUM_TICKET_ITEM_NO = "PremiumTicketItemNo";
	public const string RECHANGE_JOB_MAX_LV = "RechangeJobMaxLv";
	public const string STALL_ABLE_LEVEL = "StallAbleLevel";

	/// <summary>メールに添付できない言語か. 定数表 MailTradeBlockLang に並ぶ言語番号.</summary>
	public static bool CheckMailTradeBlockLang(LanguageType language)
	{
		// FindList returns the constant-table rows named MailTradeBlockLang; when it returns null
		// the name is absent and the language counts as not blocked.
		List<ConstElement> list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(MAIL_TRADE_BLOCK_LANG);
		// The language is compared as the text of its enum number, so a language numbered 3 is
		// blocked when any row's value array holds "3"; IndexOf compares whole strings, so "03" or
		// " 3" would not match.
		return list != null && list.Exists(c => System.Array.IndexOf(c.value, ((int)language).ToString()) >= 0);
	}

	/// <summary>月額コースの商品キー. Web API の subscription_type に来る値.</summary>
	public const string productIdKey_normal300 = "normal300";
	public const string productIdKey_normal350 = "normal350";
	public const string productIdKey_normal500 = "normal500";
	public const string productIdKey_normal700 = "normal700";

	/// <summary>レビューを書くストアのアプリ番号. 設定(環境変数 GAME_IPHONE_APP_ID)から読む.</summary>
	public static string iPhoneAppID = System.Environment.GetEnvironmentVariable("GAME_IPHONE_APP_ID") ?? string.Empty;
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
	/// <summary>Name in the constant table of the seconds a player cannot be hurt after changing field.</summary>
	public const string CHANGE_FIELD_INVINCIBLE_TIME = "ChangeFieldInvincibleTime";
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
	/// <summary>Name in the constant table of the item set a new character starts with.</summary>
	public const string DEFAULT_ITEMS_SET_NO = "DefaultItemsSetNo";
	/// <summary>Item number of the weapon put in the right hand when the worn one can't be shown with the left.</summary>
	public const int DEFAULT_RIGHT_WEAPON_NO = 2030051;
	/// <summary>Name in the constant table of the most items made at once.</summary>
	public const string MULTIPLE_CREATE_ITEM_MAX = "MultipleCreateItemMax";
	/// <summary>Names in the constant table read by the hair salon, job change, revival and filter screens.</summary>
	public const string HAIR_SALON_MAKEUP_STONE_NO = "HairSalonMakeupStoneNo";
	public const string SECOND_JOBCHANGE_LEVEL = "SecondJobchangeLevel";
	public const string SECOND_JOBCHANGE_NEED_JEXP = "SecondJobchangeNeedJexp";
	public const string SECOND_JOBCHANGE_UNLOCK_ITEM_NO = "SecondJobchangeUnlockItemNo";
	public const string THIRD_JOBCHANGE_LEVEL = "ThirdJobchangeLevel";
	public const string DEATH_WAIT_SECOND = "DeathWaitSecond";
	public const string AUCTION_SEARCH_EQUIP_LV_SETTING = "AuctionSearchEquipLvSetting";
	/// <summary>Names in the constant table read by the equipment upgrade menu.</summary>
	public static class Value
	{
		public const string EQUIPARO_HELP_BOOK_LEVEL = "EquiparoHelpBookLevel";
	}
	/// <summary>Prefabs of the recycle, revival, job change, slot item, warehouse and upgrade windows.</summary>
	public const string AVATAR_RECYCLE_COIN_WINDOW_PATH = "AvatarRecycle/AvatarRecycleCoinWindow";
	public const string REVIVAL_ITEM_BUY_ENTER_WINDOW_PATH = "Revival/RevivalItemBuyEnterWindow";
	public const string POPUP_CONFIRM_PREFAB = "PopupConfirm";
	public const string PREFAB_OK_WINDOW = "OKWindow";
	/// <summary>
	/// PREFAB_OK_WINDOW, UI_PREFAB_OK_WINDOW and UI_WINDOW_PVPCREATENOGUILD_OK all hold "OKWindow"
	/// as separate constants, so pointing one at another prefab leaves the others unchanged.
	/// </summary>
	public const string UI_PREFAB_OK_WINDOW = "OKWindow";
	public const string PREFAB_THIRD_JOB_CHANGE_SKILL_BAR = "ThirdJobChange/ThirdJobChangeSkillBar";
	/// <summary>
	/// ApiWindowPath takes its text from UI_ROOT_PATH at compile time; since both are const,
	/// changing UI_ROOT_PATH changes this value too once callers are rebuilt.
	/// </summary>
	public const string ApiWindowPath = UI_ROOT_PATH;
	public const string SlotItemCheckPath = "SlotItem/SlotItemCheckWindow";
	public const string SlotItemCheckPath3 = "SlotItem/SlotItemCheckWindow3";
	public const string UI_WAREHOUSE_ITEMBAR_PATH = "Warehouse/WarehouseItemBar";
	public const string UI_PREFAB_WAREHOUSE_DEPOSIT = "Warehouse/WarehouseDepositWindow";
	public const string PREFAB_EQUIP_EVOLUTION_MENU = "EquipEvolution/EquipEvolutionMenuManager";
	public const string PREFAB_EQUIP_UPGRADE_MENU = "EquipUpgrade/EquipUpgradeMenuManager";
	public const string PATH_UI_WINDOW_CREATER_SELECT_BAR = "Window/Create/CreateSelectBar";
	public const string CREAETE_WEP_TYPE = "Window/Create/CreateWepTypeSelectWindow";
	public const string UI_STATUS_SKILLLIST_WINDOW = "Status/SkillListWindow";
	public const string UI_SECONDJOB_SKILLBAR = "SecondJobChange/SecondJobChangeSkillBar";
	/// <summary>Names of buttons the windows compare clicks with.</summary>
	public const string BUY_OK_BUTTON_NAME = "BuyOkButton";
	public const string CANCEL_BUTTON_NAME = "CancelButton";
	public const string CONTINUE_BUTTON_NAME = "ContinueButton";
	public const string OVERLAY_POPUP_OFF = "OverlayPopupOff";
	public const string WINDOW_BUTTON_ONE = "WindowButtonOne";
	public const string WINDOW_CATE = "WindowCate";
	/// <summary>Sprites of item frames and skill icons.</summary>
	public const string QUALITY_ITEM_FLAME_SPRITE_NAME = "item_frame_quality";
	public const string QUEST_ITEM_FLAME_SPRITE_NAME = "item_frame_quest";
	/// <summary>Skill frame: [0] when no skill is set, [1] when one is.</summary>
	public static readonly string[] SKILL_FRAME_SPRITE_NAME = { "skill_frame_off", "skill_frame_on" };
	public const string SKILL_ICON_NONE_SPRITE_NAME = "cmn_noimg_skill";
	/// <summary>Slot icons: empty, with an item attached, not yet opened; and the award icon of arousal.</summary>
	public const string ItemData_ICON_Slot_Normal = "icon_slot_normal";
	public const string ItemData_ICON_Slot = "icon_slot";
	public const string ItemData_ICON_Slot_Locked = "icon_slot_locked";
	public const string ACQUIREMENT_ICON_Award = "icon_award";
	/// <summary>全角の左括弧.</summary>
	public const string LEFT_PARENTHESIS_FULL = "（";
	/// <summary>Names in the constant table of item numbers and limits the item screens read.</summary>
	public const string MAIN_TOWER_TRANSPORT_ITEM_NO = "MainTowerTransportItemNo";
	public const string COLLECT_BOOK_WHITE_PAPER_ITEM_ID = "CollectBookWhitePaperItemId";
	public const string COLLECT_BOOK_COPY_PAPER_ITEM_ID = "CollectBookCopyPaperItemId";
	public const string EQUIP_SET_DEFAULT_SET_NO_MAX = "EquipSetDefaultSetNoMax";
	public const string USE_NEW_SORT_FILTER_BAG = "UseNewSortFilterBag";
	public const string USE_NEW_SORT_FILTER_EQUIP_UPGRADE = "UseNewSortFilterEquipUpgrade";
	public const string EQUIP_UPGRADE_PRICE_RATE = "EquipUpgradePriceRate";
	/// <summary>Names in the constant table read by the shortcut bar, skill, status and main menu screens.</summary>
	public const string SHORTCUT_MAX_NUM = "ShortcutMaxNum";
	public const string ITEM_USED_COOL_TIME = "ItemUsedCoolTime";
	public const string PV_ITEM_USED_COOL_TIME = "PvItemUsedCoolTime";
	public const string SIEGE_ITEM_USED_COOL_TIME = "SiegeItemUsedCoolTime";
	public const string SHORTCUT_EQUIP_COOL_TIME = "ShortcutEquipCoolTime";
	public const string REFRESH_SKILL_REST_TIME_MAX = "RefreshSkillRestTimeMax";
	public const string REFRESH_SKILL_CHARGE_TIME_MAX = "RefreshSkillChargeTimeMax";
	public const string STATUS_PARAM_CAP = "StatusParamCap";
	public const string TUTORIAL_AFTER_HOME = "TutorialAfterHome";
	public const string HOME_RETURN_WAIT_SEC = "HomeReturnWaitSec";
	/// <summary>Prefabs and sprites of the equipment and item screens.</summary>
	public const string ITEM_BAR_EQUIP_EVOLUTION_PREF_PATH = "EquipEvolution/ItemBar";
	public const string ITEM_DETAIL_WINDOW_ASSET_PATH = "ItemDetail/ItemDetailPreviewWindow";
	public const string BASE_UI = "BaseUI";
	public const string MAIN_TOWN_SCNENE_PATH = "MainTown";
	public const string BG_COLOR_GRAY = "Icon_Com_Gray";
	/// <summary>ケースの中のアイテムに出すアイコン.</summary>
	public const string INVENTORY_ICON_PATH = "Icon_Com_Inventory";
	/// <summary>ヘルプ図鑑の行のプレハブ.</summary>
	public const string HELP_ITEM_BAR_PATH = "HelpBook/HelpItemBar";
	public const string EQUIP_LV_UNLIMIT_SELECT_PATH = "EquipLvUnlimit/EquipLvUnlimitItemSelectWindow";
	public const string ITEM_BAR_MAX_LV_SELECT_PATH = "EquipLvUnlimit/ItemBarMaxLvSelect";
	/// <summary>Names in the constant table of the premium course bonuses and trade limits.</summary>
	public const string AUCTION_ADD_NUM_COURSE_300 = "AuctionAddNumCourse300";
	/// <summary>
	/// Each bonus has four names: one for each course number and one ending in All.
	/// </summary>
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
	/// <summary>定数マスタのコラボムービーの有効・本数と、番号を付けた各ムービーの名前.</summary>
	public const string COLLABO_MOVIE_ENABLE = "CollaboMovieEnable";
	public const string COLLABO_MOVIE_NAME = "CollaboMovieName";
	/// <summary>定数マスタの防衛戦の開始待ち秒数の名前.</summary>
	public const string DEFENSE_START_WAIT_TIME = "DefenseStartWaitTime";
	/// <summary>定数マスタのパーティ人数上限の名前.</summary>
	public const string PARTY_MAX_MEMBER_CONST_NAME = "PartyMaxMember";
	/// <summary>定数マスタの初心者転職案内のレベル範囲と、ロビーごとの飛び先 (値[1] が x,y,z,向き) の名前.</summary>
	public const string NOVICE_CHANGE_JOB_MIN_LV = "NoviceChangeJobMinLv";
	public const string NOVICE_CHANGE_JOB_MAX_LV = "NoviceChangeJobMaxLv";
	public const string NOVICE_CHANGE_JOB_VECTOR_WORLD01 = "NoviceChangeJobVectorWorld01";
	public const string NOVICE_CHANGE_JOB_VECTOR_WORLD02 = "NoviceChangeJobVectorWorld02";
	public const string NOVICE_CHANGE_JOB_VECTOR_WORLD03 = "NoviceChangeJobVectorWorld03";
	/// <summary>定数マスタの WvW 陣営変更までの経過日数と、救援コマンドの番号の名前.</summary>
	public const string WVW_GROUP_CHANGE_ELAPSED_DAYS = "WvwGroupChangeElapsedDays";
	public const string WVW_RESCUE_COMMAND_NO = "WvwRescueCommandNo";
	/// <summary>定数マスタの攻城戦の復活料の加算ギルドポイント、復活拠点 NPC、開始時の無敵秒数の名前.</summary>
	public const string GUILD_REVIVAL_CHARGE_ADD_GP = "GuildRevivalChargeAddGp";
	public const string SIEGE_REGENE_NPC_NO = "SiegeRegeneNpcNo";
	public const string SIEGE_START_INVINCIBLE_TIME = "SiegeStartInvincibleTime";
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

	/// <summary>リソースのパス.</summary>
	public static class ResourcesPath
	{
		/// <summary>ウインドウとその部品.</summary>
		public static class WindowPath
		{
			/// <summary>ウインドウを置く親.</summary>
			public const string UI_CANVAS_WINDOW_PART_DIR = UI_ROOT_PATH;
			/// <summary>アイテム一覧のバー.</summary>
			public const string ITEM_INFO_BAR_PREFAB = "Window/Items/ItemInfoBar";
		}
	}

	/// <summary>画面に出す決まった文字(単位と NGUI の色付け).</summary>
	public static class TextAttribute
	{
		/// <summary>
		/// Written after an amount, so 500 shows as "500G".
		/// </summary>
		public const string G_UNIT = "G";
		/// <summary>所持金を囲む色. 足りる時は白, 足りない時は赤.</summary>
		public const string POSSESSION_MONEY_START_STRING = "[ffffff]";
		/// <summary>
		/// In NGUI markup a tag such as [ffffff] colors the text after it and [-] returns to the
		/// previous color, so an amount is wrapped as start + text + end; for example the lack pair
		/// gives "[ff0000]300G[-]", which shows 300G in red and then restores the earlier color.
		/// </summary>
		public const string POSSESSION_MONEY_END_STRING = "[-]";
		public const string POSSESSION_MONEY_LACK_START_STRING = "[ff0000]";
		public const string POSSESSION_MONEY_LACK_END_STRING = "[-]";
	}

	/// <summary>ウインドウの部品の名前と, バーに送るメッセージ.</summary>
	public static class ComponentAttribute
	{
		/// <summary>
		/// These are GameObject names compared with the pressed object, so each must match the
		/// object's name in the prefab exactly, including case.
		/// </summary>
		public const string ELEMENT_GRANR_BUTTON = "GranrButton";
		public const string ELEMENT_GRANR_USED_ITEM_BUTTON = "UsedItemSelectButton";
		public const string ELEMENT_GRANR_BAR_INFO = "ItemInfoBar";
		public const string SHOP_BUTTON = "ShopButton";
		public const string CLOSE_BUTTON = "CloseButton";
		/// <summary>カーソルが来たバーは押された時と同じに選ばれる.</summary>
		public const string BAR_CURSOR_MOVE_MESSAGE = "OnClick";
	}

	/// <summary>ショートカットの保存キー(キャラ番号 + キー + 枠番号).</summary>
	public const string SHORTCUT_VALUE = "_ShortcutValue_";
	/// <summary>
	/// Each key is built as chara number + key + slot number, so chara 12 and slot 3 give
	/// "12_ShortcutValue_3"; the underscores at both ends keep the two numbers apart.
	/// </summary>
	public const string SHORTCUT_SRLEVEL = "_ShortcutSrLevel_";
	public const string SHORTCUT_COOLDOWN_START = "_ShortcutCooldownStart_";
	public const string SHORTCUT_COOLDOWN_END = "_ShortcutCooldownEnd_";
	public const string SHORCCUT_CURRENT_TIME = "_ShortcutCurrentTime_";
	/// <summary>既定のショートカットに戻すかを二度と尋ねない印 (1 で尋ねない).</summary>
	public const string SHORTCUT_DEFAULT_CONFIRM = "ShortcutDefaultConfirm";

	/// <summary>PlayerPrefs のキー. 多くはキャラクター番号等を後ろに付けて使う.</summary>
	public const string SHORT_SEALEDSKILLLEVEL = "_ShortcutSealedSkillLevel_";
	/// <summary>
	/// Keys ending in an underscore get a number appended, as in "LoginNotifyDisable_" followed by
	/// a character number, while keys without one, such as "GraphicsLevel", are single entries
	/// shared by every character.
	/// </summary>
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
	/// <summary>
	/// Chara 12 and quest 34 give "ExitQuestChara_12_Quest_34".
	/// </summary>
	public const string PrefsKey_ExitQuestId = "_Quest_";
	/// <summary>書式: {0} キャラ番号, {1} クエスト ID.</summary>
	public const string PREFS_KEY_QUEST_REPORT_FIRST = "QuestReportFirst_{0}_{1}";
	/// <summary>書式: {0} キャラ・場所の情報, {1} クエスト ID.</summary>
	public const string PREFS_KEY_TRANSFER = "QuestTransferUsed_{0}_{1}";
	/// <summary>
	/// With string.Format, arguments 12 and 34 give "QuestReturnUsed_12_34", while the same
	/// arguments in PREFS_KEY_TRANSFER give "QuestTransferUsed_12_34", so the two flags are stored
	/// apart.
	/// </summary>
	public const string PREFS_KEY_RETURN = "QuestReturnUsed_{0}_{1}";
	/// <summary>Names in the constant table read by the quest and tutorial screens.</summary>
	public const string QUEST_ACCEPT_MAX = "QuestAcceptMax";
	public const string QUEST_OPEN_ITEM = "QuestOpenItem";
	public const string TUTORIAL_AFTER_FIELD = "TutorialAfterField";
	/// <summary>Prefabs of the quest list and the quest finish dialog, under the UI root.</summary>
	public const string QUEST_LIST_WINDOW = "QuestListMenu";
	public const string QUEST_FINISH_DIALOG_PATH = "QuestFinishMenu";

	/// <summary>報告できるクエストの印のキー.</summary>
	public static string GetPrefsKey_ReportableQuest(long charaNo, long questId)
	{
		// charaNo 12 and questId 34 give "ReportableQuest_12_34"; the underscore keeps pairs such
		// as (1, 23) and (12, 3) on different keys.
		return "ReportableQuest_" + charaNo + "_" + questId;
	}

	/// <summary>Web API のホスト (host:port/ の形, 呼ぶ側が http:// などを付ける). 設定(環境変数 GAME_WEBAPI_HTTP_HOST / GAME_WEBAPI_HTTPS_HOST)から読む.</summary>
	public static string WebAPIHttpHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_HTTP_HOST") ?? "localhost/";
	/// <summary>
	/// Static fields initialize in text order, and WebAPIHttpsUnderReviewHost below reads this one,
	/// just as WebResURL reads WebAPIHttpHost, so each source must stay above its reader; a reader
	/// placed first would get null and keep it. An unset variable gives the fallback host.
	/// </summary>
	public static string WebAPIHttpsHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_HTTPS_HOST") ?? "localhost/";
	/// <summary>Web の画像などのリソースのホスト. 設定(環境変数 GAME_WEBRES_HOST)から読み、無ければ Web API のホスト.</summary>
	public static string WebResURL = System.Environment.GetEnvironmentVariable("GAME_WEBRES_HOST") ?? WebAPIHttpHost;
	/// <summary>Web API に送る配信元の番号と鍵. 設定(環境変数 GAME_WEBAPI_PLATFORM_CODE / GAME_WEBAPI_DISTRIBUTION_CODE)から読む.</summary>
	public static string WebAPIPlatformCode = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_PLATFORM_CODE") ?? string.Empty;
	/// <summary>
	/// An unset variable leaves this empty rather than null, so a caller appending it adds no text
	/// and raises no exception.
	/// </summary>
	public static string WebAPIDistributionCode = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_DISTRIBUTION_CODE") ?? string.Empty;

	/// <summary>AC ショップの Web API の答えのキー.</summary>
	public const string KEY_ACSHOP_MAINTE = "is_maintenance";
	public const string KEY_PRODUCT_NUM = "product_num";
	/// <summary>商品一覧の頁の引数 (要求の引数の後ろに頁番号を付ける).</summary>
	public const string KEY_PRODUCT_PAGE = "&page=";
	/// <summary>
	/// KEY_PRODUCT_ID and KEY_PRODUCT_GAME_ID hold the same text as PARAMETER_KEY_PRODUCT_ID and
	/// PARAMETER_KEY_GAME_ID but are separate constants.
	/// </summary>
	public const string KEY_PRODUCT_ID = "product_id";
	public const string KEY_PRODUCT_GAME_ID = "game_id";
	public const string KEY_PRODUCT_CAT_ID = "category";
	public const string KEY_PRODUCT_ITEM_NAME = "name";
	public const string KEY_PRODUCT_PRICE = "price";
	public const string KEY_PRODUCT_CAMPAIGN_FLG = "campaign_flg";
	public const string KEY_PRODUCT_RECOMMEND_FLG = "recommend_flg";
	public const string KEY_PROD_TYPE = "product_type";
	/// <summary>
	/// KEY_SUPPLEMENT reads the "explain1" field, the same key PARAMETER_KEY_EXPLAIN1 names.
	/// </summary>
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
	/// <summary>AC ショップの Web API のパス (ホストは WebAPIHttpHost), コイン購入の Web ショップの頁.</summary>
	public const string WebAPIShopMaintenance = "/app_api_maintenance/get_is_acshop_maintenance";
	public const string WebAPIProductNum = "/app_api_acshop/get_m_product_num";
	public const string WebAPIProductList = "/app_api_acshop/get_m_product";
	public const string WebAPICoinBuy = "shop/coin";

	/// <summary>起動時に呼ぶ Web API のパス (ホストは WebAPIHttpHost).</summary>
	public const string WebAPIPathApi = "api/";
	/// <summary>
	/// These are const concatenations done at compile time, so WebAPIPathMaster is "api/master";
	/// the trailing slash of the host supplies the separator before it.
	/// </summary>
	public const string WebAPIPathMaster = WebAPIPathApi + "master";
	public const string WebAPIPathStartupAll = WebAPIPathApi + "startup/all";
	public const string WebAPIPathLatestInfo = WebAPIPathApi + "information_date";
	public const string WebAPIPathMaintenanceState = WebAPIPathApi + "maintenance";
	public const string WebAPIPathSerialCode = WebAPIPathApi + "serial";
	public const string WebAPIPathFriendCode = WebAPIPathApi + "friend/code";
	public const string WebAPIPathInformation = WebAPIPathApi + "information";

	/// <summary>所持金と露店の検索価格の下限と上限.</summary>
	public const int MONEY_MIN = 0;
	/// <summary>
	/// Both bounds fit in int: 999999999 is under half of int.MaxValue (2147483647), so two amounts
	/// at the limit sum to 1999999998 and still fit, but three (2999999997) would overflow.
	/// </summary>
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
	/// <summary>Web の画像を取るときに付けるヘッダ (画像をそのまま返させる).</summary>
	public const string NOSTRIP_KEY = "nostrip";
	public const string NOSTRIP_VALUE = "1";
	/// <summary>審査中の Web ショップのホスト. 設定(環境変数 GAME_WEBAPI_REVIEW_HOST)から読み、無ければ https のホスト.</summary>
	public static string WebAPIHttpsUnderReviewHost = System.Environment.GetEnvironmentVariable("GAME_WEBAPI_REVIEW_HOST") ?? WebAPIHttpsHost;

	/// <summary>アカウント間の取引を送れない言語か (受け取りだけできる). 定数表 AccountTradeBlockLang に並ぶ言語番号.</summary>
	public static bool CheckAccountTradeBlockLang(LanguageType language)
	{
		List<ConstElement> list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(ACCOUNT_TRADE_BLOCK_LANG);
		// Matches the same way as CheckMailTradeBlockLang: a null row list gives false, and the
		// language's number is compared as text against each row's values.
		return list != null && list.Exists(c => System.Array.IndexOf(c.value, ((int)language).ToString()) >= 0);
	}

	/// <summary>表示テキストの改行.</summary>
	public const string NEW_LINE = "\n";

	/// <summary>起動時にダウンロードする設定ファイル (ホストは WebAPIHttpHost).</summary>
	public static string GetTorrelixSettingXmlURL(LanguageType language)
	{
		// The language goes into the file name through its enum name, and the host is read on each
		// call, so a later change to WebAPIHttpHost is picked up here.
		return WebAPIHttpHost + "setting/TorrelixSetting_" + language + ".xml";
	}
	public static string GetTorrelixSettingXmlURLForDevelop()
	{
		return WebAPIHttpHost + "setting/develop/TorrelixSetting.xml";
	}
	/// <summary>
	/// These are properties, so each read rebuilds the URL from the current WebAPIHttpHost, whereas
	/// WebResURL copies the host once when the class initializes and does not follow later changes.
	/// </summary>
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
		// Builds one URL per page, with pages numbered from 1 in the file name. With TERM_PAGE_MAX
		// at 2 and isUnderReview true, the array holds host + "term/review/" + document +
		// "/1.txt?lang=" + ui and the same ending "/2.txt"; with isUnderReview false the "review/"
		// part is left out. Both languages appear as their enum names.
		string[] urls = new string[TERM_PAGE_MAX];
		for (int i = 0; i < TERM_PAGE_MAX; i++)
		{
			urls[i] = WebAPIHttpHost + "term/" + (isUnderReview ? "review/" : string.Empty) + document + "/" + (i + 1) + ".txt?lang=" + ui;
		}
		return urls;
	}

	/// <summary>ストアのページ. 設定ファイルのもの.</summary>
	public static string MarketURL { get { return TorrelixSetting.Instance.MarketUrlOnPlatform; } }

	/// <summary>競技サーバーか. 定数表 SportServerNo に並ぶ番号.</summary>
	public static bool IsSportServer(int serverNo)
	{
		// Server 12 is looked up as the text "12" in every SportServerNo row's values; when there
		// are no such rows the answer is false.
		List<ConstElement> list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(SPORT_SERVER_NO);
		return list != null && list.Exists(c => System.Array.IndexOf(c.value, serverNo.ToString()) >= 0);
	}

	/// <summary>進化ダンジョンを出さない言語か. 定数表 EvolutionDungeonBlockLang に並ぶ言語番号.</summary>
	public static bool CheckEvolutionDungeonBlockLang(LanguageType language)
	{
		List<ConstElement> list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(EVOLUTION_DUNGEON_BLOCK_LANG);
		return list != null && list.Exists(c => System.Array.IndexOf(c.value, ((int)language).ToString()) >= 0);
	}

	/// <summary>ダンジョンから戻るフィールドの入口番号. 定数表 DungeonEntranceNo.</summary>
	public static byte GetDungeonEntranceNo()
	{
		// GetIntValueTry gives a nullable int, and a missing entry becomes 0 through ??. In the
		// default unchecked context the cast to byte keeps only the low eight bits, so a stored
		// 300 would come back as 44.
		return (byte)(GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(DUNGEON_ENTRANCE_NO) ?? 0);
	}

	/// <summary>WvW サーバーの番号.</summary>
	private static readonly HashSet<int> s_WvWServerNos = new HashSet<int>();

	/// <summary>サーバー一覧で WvW とされた番号を登録する.</summary>
	public static void SetCustomWvWServerNo(int serverNo)
	{
		// Adding a number already in the set leaves it unchanged, and nothing in this class
		// removes numbers, so a registered server stays WvW for as long as the set exists.
		s_WvWServerNos.Add(serverNo);
	}

	public static bool IsWvWServer(int serverNo)
	{
		// A number counts as WvW only after SetCustomWvWServerNo has registered it; until then
		// every number returns false.
		return s_WvWServerNos.Contains(serverNo);
	}

	/// <summary>登録された WvW サーバーの番号 (最初のもの). 無ければ 0.</summary>
	public static int WvWServerNo
	{
		get
		{
			// Returns the first number the set yields when enumerated; a HashSet does not tie that
			// order to the order of registration, so with two or more WvW servers the one returned
			// is not fixed by which was added first.
			foreach (int no in s_WvWServerNos)
			{
				return no;
			}
			// An empty set gives 0, so a result of 0 cannot be told apart from a registered server
			// numbered 0.
			return 0;
		}
	}

	/// <summary>PvP 部屋作成のバーと入力欄のプレハブ、戻る・部屋作成ボタンの名前.</summary>
	public const string UI_WINDOW_PVROOMBAR = "PvRoomBar";
	public const string UI_WINDOW_PVREATE_INPUT = "Window/PvRoom/PvRoomCreateInput";
	/// <summary>PvP 部屋作成の合言葉、レベル制限、切り替えスイッチ、選択欄のプレハブと、退室の Yes/No・ギルドなしの OK ウィンドウ.</summary>
	public const string UI_WINDOW_PVRECREATE_PASSWORD = "Window/PvRoom/PvRoomCreatePassword";
	public const string UI_WINDOW_PVROOMCREATESWITCH = "Window/PvRoom/PvRoomCreateSwitch";
	public const string UI_WINDOW_PVRECREATE_LIMIT_LEVEL = "Window/PvRoom/PvRoomCreateLimitLevel";
	public const string UI_WINDOW_PVROOMCREATE_POPUP_SET = "Window/PvRoom/PvRoomCreatePopupSet";
	public const string UI_WINDOW_YESNOROOMLEAVE_MODA = "YesNoWindow_Middle";
	public const string UI_WINDOW_PVPCREATENOGUILD_OK = "OKWindow";
	/// <summary>
	/// UI_OBJECT_BACK and WINDOW_COMPONENT_BACK_BUTTON both hold "BackButton"; as separate
	/// constants, editing one does not change the other.
	/// </summary>
	public const string UI_OBJECT_BACK = "BackButton";
	public const string UI_OBJECT_CREATE_ROOM = "CreateRoomButton";
	/// <summary>ウィンドウの戻るボタンとサブボタンの名前.</summary>
	public const string WINDOW_COMPONENT_BACK_BUTTON = "BackButton";
	public const string WINDOW_COMPONENT_SUB_BUTTON = "SubButton";
}
