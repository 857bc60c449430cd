/// <summary>
/// 画面で共通に使う定義: 入力の表示書式と窓のプレハブのパス.
/// </summary>
public static class CommonDefine
{
	/// <summary>受け付けなかった入力の数を赤で示す書式 ({0} 元の数).</summary>
	public const string U_PAGE_INPUT_NG = "[ff0000]{0}[-]";

	/// <summary>チャレンジダンジョンの DP 回復の窓と、その品物選択の窓.</summary>
	public const string CHALLENGE_DUNGEON_REPAIR_DP_MENU_PATH = "UI/ChallengeDungeon/ChallengeDungeonTryFailMenu";
	/// <summary>
	/// Has no file extension and no leading slash, the same form as the menu path above; keep both
	/// in that form if either is moved.
	/// </summary>
	public const string CHALLENGE_DUNGEON_REPAIR_DP_ITEM_SELECT_WINDOW_PATH = "UI/ChallengeDungeon/EvolutionDungeonItemSelectMenu";
}
