/// <summary>
/// Which entries an auction list request keeps.
/// </summary>
public enum AuctionFilterTarget
{
}
