/// <summary>
/// PvP (ワールドボスの部屋) の一覧の文字列.
/// </summary>
public static class Pvp
{
	/// <summary>部屋の一覧の前の行.</summary>
	public const string roundString = "\n";
	/// <summary>部屋ひとつの行 (部屋番号、クエスト、参加人数 / 定員).</summary>
	public const string roomString = "{0} {1} {2}/{3}\n";
	/// <summary>部屋の一覧の後の行.</summary>
	public const string senteString = "\n";
}
