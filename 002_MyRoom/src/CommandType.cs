/// <summary>
/// ポータルの確認で送るゲームコマンドの名前。値はコマンド名そのもの。
/// REQGAMESTART は入口の位置と向き、REQBEFORE_GAMESTART はフィールドだけを送る。
/// </summary>
public static class CommandType
{
	public const string REQGAMESTART = "REQGAMESTART";
	public const string REQBEFORE_GAMESTART = "REQBEFORE_GAMESTART";
}
