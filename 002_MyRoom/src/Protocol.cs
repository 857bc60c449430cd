/// <summary>
/// Web API のパス (ホストは呼ぶ側が渡す).
/// </summary>
public static class Protocol
{
	/// <summary>商品購入の完了.</summary>
	public const string NHttp = "/buyitemcomplete";
}
