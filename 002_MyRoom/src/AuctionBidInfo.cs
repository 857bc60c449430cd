/// <summary>
/// One bid on a street stall (auction) listing.
/// </summary>
public struct AuctionBidInfo
{
	public int buyer_no;
}
