/// <summary>
/// 画面のプレハブのパス.
/// </summary>
public static class PrefabPath
{
	/// <summary>技術戦の部屋作成の設定メニュー.</summary>
	public const string uiTechBattleRoomCreateSettingMenu = "Menu/TechBattle/TechBattleRoomCreateSettingMenu";

	/// <summary>WvW の最近のログ、ランク情報、簡易コマンドのウィンドウと、複数メッセージの Yes/No ウィンドウ.</summary>
	public const string PREFAB_WINDOW_RACENT_LOGS_UI = "WvWMenu/RacentLogWindow";
	public const string PREFAB_WINDOW_RANK_INFO_UI = "WvWMenu/RankInfoWindow";
	public const string PREFAB_WINDOW_SIMPLE_COMMAND_UI = "WvWMenu/SimpleCommandWindow";
	public const string PREFAB_WINDOW_YESNO_WITH_MULTI_MESSAGE_UI = "WvWMenu/YesNoWithMultiMessageWindow";
}
