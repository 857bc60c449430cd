/*
 * Requests taking an auction listing. The body is the display number as 64 bits, then the amount,
 * the garage flag, the password and the premium ticket uid. The four-argument constructor sends a
 * ticket uid of 0.
 */
using UnityEngine;
using System;
public class AuctionDownloadRequest : RequestPacket {

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN;
		}
	}

	private AuctionDisplayNo					auction_display_no;
	private int									amount;
	private bool								to_garage;
	private String								password;
	private long								premiumticket_uid;

	public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, String password)
	{
		this.auction_display_no		= auction_display_no;
		this.amount					= amount;
		this.to_garage				= to_garage;
		this.password				= password;
		this.premiumticket_uid		= 0;
	}

	public AuctionDownloadRequest(AuctionDisplayNo auction_display_no, int amount, bool to_garage, String password, long premiumticket_uid)
	{
		this.auction_display_no		= auction_display_no;
		this.amount					= amount;
		this.to_garage				= to_garage;
		this.password				= password;
		this.premiumticket_uid		= premiumticket_uid;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong((long)auction_display_no);
		request.WriteInt(amount);
		request.WriteBool(to_garage);
		// A null password is sent as an empty string, so callers without a password may pass null.
		request.WriteStdString(password ?? "",false);
		request.WriteLongLong(premiumticket_uid);
	}
	
}
