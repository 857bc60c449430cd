namespace PaidShop
{
	/// <summary>
	/// The kind of entry a shop icon stands for; it decides which detail the icon opens.
	/// </summary>
	public enum IconType
	{
		Gacha,
		FreeGacha,
		GameGacha,
		Cource,
		Item,
		WebView,
	}
}
