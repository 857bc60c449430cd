/// <summary>
/// Where an item is kept; sent as one byte.
/// </summary>
public enum InventoryType
{
	None = 0,
	BAG = 1,
	GARAGE = 2,
	SubBag = 3,
	PRESENT = 4,
	TEMPORARY = 5,
	AVATAR = 6,
	AVATAR_WAREHOUSE = 7,
	GAME_ITEM = 8,
	ImageTicket = 9,
	Currency = 10,
	ITEM_SELL_HISTORY = 11,
}
