/// <summary>
/// Number of an auction bid; sent as a long.
/// </summary>
public enum AuctionBidNo : long
{
}
