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

	/// <summary>クエストの確認、完了、対象アイテム選択のメニュー.</summary>
	public const string WORK_FIELD_QUEST_CONFIRM = "QuestConfirmMenu";
	public const string WORK_FIELD_QUEST_FINISH = "QuestFinishMenu";
	public const string WORK_QUEST_TARGET_ITEM_SELECT = "QuestTargetItemSelectMenu";
}
