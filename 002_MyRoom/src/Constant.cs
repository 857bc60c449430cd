/// <summary>
/// 画面で共通に使う文字列の定数.
/// </summary>
public static class Constant
{
	/// <summary>モノクロアトラスの名前に付ける印.</summary>
	public const string MonochromeAtlasMark = "_mono";

	/// <summary>数字 0〜9 の表示文字列.</summary>
	public static readonly string[] Numeric = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

	/// <summary>持ち物画面の部品のプレハブの置き場所.</summary>
	public const string ASSET_PATH_USERINVENTOLY = "UI/UserInventoly/";

	/// <summary>NGUI の金色の色タグと、色タグの終わり.</summary>
	public const string GOLD_COLOR = "[FFD700]";
	/// <summary>
	/// Closes the latest NGUI colour tag, so GOLD_COLOR + text + COLOR_END makes text gold and what
	/// follows returns to the previous colour.
	/// </summary>
	public const string COLOR_END = "[-]";

	/// <summary>WvW のロビーへ戻るウインドウのプレハブ.</summary>
	public const string WVW_RETURN_LOBBY_WINDOW_PREFAB = "UI/WvW/WvWReturnLobbyWindow";
}
