/// <summary>
/// Web API に送る引数の書式.
/// </summary>
public static class WebAPI
{
	/// <summary>商品購入の引数: 商品番号, 個数.</summary>
	public const string PurchaseProduct = "&thread_number=1&products_selectcnt_1={0}-{1}";
}
