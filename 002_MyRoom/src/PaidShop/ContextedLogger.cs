namespace PaidShop
{
	/// <summary>
	/// 有償ショップの文言の改行の印.
	/// </summary>
	public static class ContextedLogger
	{
		/// <summary>ガチャ名の改行の印 (Beginning) と、置き換える改行 (Ending).</summary>
		public const string Beginning = "REPLACE_STRING";
		public const string Ending = "\n";
		/// <summary>商品名の改行.</summary>
		public const string LineFeed = "\n";
	}
}
