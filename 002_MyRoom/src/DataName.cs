/// <summary>
/// データ (プレハブ) の名前.
/// </summary>
public static class DataName
{
	/// <summary>トレードの内容選択ウィンドウ.</summary>
	public const string TradeContentSelectCommon = "TradeContentSelectWindow";
}
