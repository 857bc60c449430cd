/// <summary>
/// Sort order of the auction display list; sent as one byte.
/// </summary>
public enum AuctionOrder
{
	New = 0,
	PriceUp = 1,
	PriceDown = 2,
	ItemLevel = 3,
	DisplayNoAsc = 4,
	DisplayNoDesc = 5,
}
