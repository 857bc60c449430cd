namespace ItemExchange
{
	/// <summary>
	/// Reads the exchange categories of a shop.
	/// </summary>
	public interface ICategoryListAcquisition
	{
		string title_text { get; }

		CategoryBar.BarMetaData[] categories { get; }

		void Initialize(int shop_no);
	}
}
