/// <summary>
/// サーバへ送るゲームコマンドの名前。値はコマンド名そのもの。
/// </summary>
public static class GameCommandConsts
{
	/// <summary>
	/// Names are kept in alphabetical order and each value spells its constant's name exactly, so a
	/// new command goes in as NAME = "NAME" at its sorted place.
	/// </summary>
	public const string BEGINNER_JOB_CHANGE = "BEGINNER_JOB_CHANGE";
	public const string BEGINNER_STATUS_RESET = "BEGINNER_STATUS_RESET";
	public const string CHARA_CHANGE_NAME_SELF = "CHARA_CHANGE_NAME_SELF";
	public const string CHARA_HEAL_ITEM = "CHARA_HEAL_ITEM";
	public const string CHARA_HEAL_ITEM_USE = "CHARA_HEAL_ITEM_USE";
	public const string CREATION_BONUS_GET = "CREATION_BONUS_GET";
	public const string CREATION_BONUS_LIST = "CREATION_BONUS_LIST";
	public const string GET_GUILD_PVP_SCORE = "GET_GUILD_PVP_SCORE";
	public const string GET_PLAYER_SET_HOME_POINT = "GET_PLAYER_SET_HOME_POINT";
	public const string GET_PRELIFE_BONUS = "GET_PRELIFE_BONUS";
	public const string GET_PVP_SCORE = "GET_PVP_SCORE";
	public const string GET_ROOM_TEAM_NAME = "GET_ROOM_TEAM_NAME";
	/// <summary>
	/// GET_SERVER_TIME and GET_SERVER_TIME_ON_LOCALE are two separate commands; a match on the
	/// value compares the whole string, so one never stands in for the other.
	/// </summary>
	public const string GET_SERVER_TIME = "GET_SERVER_TIME";
	public const string GET_SERVER_TIME_ON_LOCALE = "GET_SERVER_TIME_ON_LOCALE";
	public const string GSCC_STYLE_CANCEL = "GSCC_STYLE_CANCEL";
	public const string GSCC_STYLE_USE_CHECK = "GSCC_STYLE_USE_CHECK";
	public const string GUILD_LEVEL_UP = "GUILD_LEVEL_UP";
	public const string JOB_LIBERATION_JOB = "JOB_LIBERATION_JOB";
	public const string JOB_LIBERATION_JOB_STONE = "JOB_LIBERATION_JOB_STONE";
	public const string JOIN_COMMUNITY = "JOIN_COMMUNITY";
	public const string MAIL_GET_RECENT_APPENDED = "MAIL_GET_RECENT_APPENDED";
	public const string MAKE_PLAYER_SET_HOME_POINT = "MAKE_PLAYER_SET_HOME_POINT";
	public const string QUEST_ACCEPT = "QUEST_ACCEPT";
	public const string QUEST_CLEAR_CHECK = "QUEST_CLEAR_CHECK";
	public const string QUEST_RESERVE_ACCEPT = "QUEST_RESERVE_ACCEPT";
	public const string QUEST_STOP = "QUEST_STOP";
	public const string SET_OBJ_RECIEVE_RADIUS = "SET_OBJ_RECIEVE_RADIUS";
	public const string SET_SERVER_SESSION_TIMEOUT = "SET_SERVER_SESSION_TIMEOUT";
	public const string TRADE_COUNT_TODAY = "TRADE_COUNT_TODAY";
	public const string WARP_COMMUNITY = "WARP_COMMUNITY";
	/// <summary>
	/// Being const, each value is copied into every caller when that caller is compiled, so
	/// changing a value means rebuilding the code that uses it, not only this class.
	/// </summary>
	public const string XIGNCODE_ENABLE = "XIGNCODE_ENABLE";
}
