/// <summary>
/// サーバへ送るフィールド移動のゲームコマンドの名前。値はコマンド名そのもの。
/// 引数はどれも移動先のフィールドが先頭 (位置と向きが続くものもある)。
/// </summary>
public static class GRCommand
{
	/// <summary>
	/// Each value must stay identical to its constant's name, since the string itself is the
	/// command.
	/// </summary>
	public const string FIELD_GOTO_POSITION = "FIELD_GOTO_POSITION";
	public const string FIELD_GOTO_ENTRANCE = "FIELD_GOTO_ENTRANCE";
	public const string FIELD_GOTO_FIELD = "FIELD_GOTO_FIELD";
	/// <summary>
	/// This is the only command here outside the FIELD_GOTO family.
	/// </summary>
	public const string BACKFLIP_BACKFROM_QUEST = "BACKFLIP_BACKFROM_QUEST";
}
