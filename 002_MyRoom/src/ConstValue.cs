/// <summary>
/// 画面で使う定数の値 (プレハブの名前、定数データの名前).
/// </summary>
public static class ConstValue
{
	/// <summary>クリスタル交換ウィンドウのプレハブ.</summary>
	public const string CRYSTAL_CHANGE_WINDOW_OBJECT_NAME = "WvW/CrystalChangeWindow";
	/// <summary>定数マスタのクリスタル交換の交換レートと、買えるクリスタル数の一覧の名前.</summary>
	public const string CRYSTAL_CHANGE_EXCHANGE_RATE_NAME = "exchange_crystal_rate";
	/// <summary>
	/// The value string, not the constant's own spelling, is the name matched in the constants
	/// master.
	/// </summary>
	public const string CRYSTAL_CHANGE_BUY_WHITLIST_NAME = "CrystalChangeBuyWhitelist";
}
