namespace CollectBookUI
{
	/// <summary>
	/// A collection book entry as the book screens list it: the item and how far it is analysed
	/// (100 or more: registered).
	/// </summary>
	public struct CollectBookItemInfo
	{
		public int itemNo;
		public int analysisVal;
	}
}
