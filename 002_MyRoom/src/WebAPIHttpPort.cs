/// <summary>
/// ショップの Web API のパス (ホストは GameConstants.WebAPIHttpHost).
/// </summary>
public static class WebAPIHttpPort
{
	/// <summary>ショップ商品の詳細.</summary>
	public const string Shop = "getProductDetail";
}
