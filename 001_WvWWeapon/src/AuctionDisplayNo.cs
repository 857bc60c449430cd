/// <summary>
/// Number of an auction display; sent as a long.
/// </summary>
public enum AuctionDisplayNo : long
{
}
