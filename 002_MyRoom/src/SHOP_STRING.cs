/// <summary>
/// ショップ画面の文字列.
/// </summary>
public static class SHOP_STRING
{
	/// <summary>バッグの使用枠と最大枠、重量と最大重量の区切り.</summary>
	public const string BagFrameString = "/";
	public const string BagWeightString = "/";
}
