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

	/// <summary>起動時に呼ぶ Web API のパス (ホストは WebAPIHttpHost).</summary>
	public const string WebAPIPathApi = "api/";
	public const string WebAPIPathMaster = WebAPIPathApi + "master";
	public const string WebAPIPathStartupAll = WebAPIPathApi + "startup/all";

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
