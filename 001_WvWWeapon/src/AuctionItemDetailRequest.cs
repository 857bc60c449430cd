/*
 * Requests detail for one auction item; item_uid and display_no are both always written, so the
 * one-argument constructor sends display_no as 0.
 */
using UnityEngine;
public class AuctionItemDetailRequest : RequestPacket {

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN;
		}
	}

	public long				item_uid;
	public long				display_no;

	public AuctionItemDetailRequest(long item_uid)
	{
		this.item_uid		= item_uid;
	}

	//出品者指定
	public AuctionItemDetailRequest(long item_uid, long display_no)
	{
		this.item_uid		= item_uid;
		this.display_no		= display_no;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteLongLong(display_no);
	}
	
}
