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

	/// <summary>フィールド上のキャラの種類.</summary>
	public enum PlayerType
	{
		PLAYER,
		OtherPlayer,
		MOB,
		BOSS,
		NPC,
		EventStaffNPC,
		Gimmick,
		PuzzleHero,
		SUMMON,
		TOWER,
		BATTLE,
		AVATAR,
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

	/// <summary>ウインドウを置く UI ルート.</summary>
	public const string UI_ROOT_PATH = "/UIRoot/2DCamera";

	/// <summary>常駐 UI のルート.</summary>
	public const string STATIC_UI_ROOT_PATH = "/StaticUIRoot";

	/// <summary>リソースのパス.</summary>
	public const string RESOURCE_PATH_SLASH = "/";
	public const string RESOURCE_PATH_EFFECT = "Effect/";
	public const string RESOURCE_PATH_MOB = "Mob/";
	public const string RESOURCE_PATH_PET = "Pet/";

	/// <summary>ショートカットの保存キー(キャラ番号 + キー + 枠番号).</summary>
	public const string SHORTCUT_VALUE = "_ShortcutValue_";
	public const string SHORTCUT_SRLEVEL = "_ShortcutSrLevel_";
	public const string SHORTCUT_COOLDOWN_START = "_ShortcutCooldownStart_";
	public const string SHORTCUT_COOLDOWN_END = "_ShortcutCooldownEnd_";
	public const string SHORCCUT_CURRENT_TIME = "_ShortcutCurrentTime_";

	/// <summary>Web API のホスト. 設定で差し替える.</summary>
	public static string WebAPIHttpHost = "http://127.0.0.1/";
	public static string WebAPIHttpsHost = "https://127.0.0.1/";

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
