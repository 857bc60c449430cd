/*
 * Requests a page of auction bids. The filters given to the constructor are held and written in a
 * fixed order: page limit, starting bid number, item, buyer, seller and display number.
 */
using UnityEngine;
public class AuctionBidListRequest : RequestPacket {

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_BID_LIST_KBN;
		}
	}


	private byte							limit;
	private AuctionBidNo					start_bid_no;		
	private int								target_item_no;	
	private int								buyer_no;		
	private int								seller_no;		
	private AuctionDisplayNo				display_no;		

	public AuctionBidListRequest(byte limit,
	                             AuctionBidNo start_bid_no,
	                             int target_item_no,
	                             int buyer_no,
	                             int seller_no,
	                             AuctionDisplayNo display_no)
	{
		this.limit				= limit;
		this.start_bid_no		= start_bid_no;
		this.target_item_no		= target_item_no;
		this.buyer_no			= buyer_no;
		this.seller_no			= seller_no;
		this.display_no			= display_no;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteByte(limit);
		// AuctionBidNo and AuctionDisplayNo are both cast to long, so each goes out as a 64-bit
		// value whatever its own underlying type.
		request.WriteLongLong((long)start_bid_no);
		request.WriteInt(target_item_no);
		request.WriteInt(buyer_no);
		request.WriteInt(seller_no);
		request.WriteLongLong((long)display_no);
	}
	
}
