namespace PaidShop
{
	/// <summary>
	/// The pages of the paid shop, in page order (PaidShopWindow makes one page per value below MAX).
	/// </summary>
	public enum PaidShopCategory
	{
		Pickup,
		Beginner,
		EquipGacha,
		ItemGacha,
		AvatarGacha,
		Other,
		Shop,
		MAX,
	}
}
