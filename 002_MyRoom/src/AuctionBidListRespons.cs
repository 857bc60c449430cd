/// <summary>
/// Reply to AuctionBidListRequest: a count-prefixed list of bids, then how many are left after
/// this page (0 on the last page).
/// </summary>
public class AuctionBidListRespons : ResponsePacket
{
	public AuctionBidInfo[] output_bid = new AuctionBidInfo[0];

	public int rest;

	public override bool ReadResponse(BinaryInputStream response)
	{
		output_bid = new AuctionBidInfo[response.ReadInt()];
		for (int i = 0; i < output_bid.Length; i++)
		{
			output_bid[i].buyer_no = response.ReadInt();
		}
		rest = response.ReadInt();
		return true;
	}
}
