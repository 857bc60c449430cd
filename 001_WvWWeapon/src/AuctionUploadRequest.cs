/*
 * Builds an auction upload request. Both constructors fill the same fields, and WriteRequestBody
 * writes all nine in declaration order. The first constructor takes a nullable premium uid and
 * always sends is_premium_buyer as false. The second takes a required uid and the buyer flag.
 */
using UnityEngine;
using System;
public class AuctionUploadRequest : RequestPacket {

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_UPLOAD_KBN;
		}
	}

	private bool					from_garage;
	private long					item_uid;
	private int						amount;
	private int						unitprice;
	private int?					limit_guild_no;
	private int?					limit_chara_no;
	private String					password;
	private long?					premium_uid;
	private bool					is_premium_buyer;

	//出品者指定
	public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, String password, long? premium_uid)
	{
		this.from_garage		= from_garage;
		this.item_uid			= item_uid;
		this.amount				= amount;
		this.unitprice			= unitprice;
		this.limit_guild_no		= limit_guild_no;
		this.limit_chara_no		= limit_chara_no;
		this.password			= password;
		this.premium_uid		= premium_uid;
		this.is_premium_buyer	= false;
	}

	//入手者指定
	public AuctionUploadRequest(bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, String password, long premium_uid, bool is_premium_buyer)
	{
		this.from_garage		= from_garage;
		this.item_uid			= item_uid;
		this.amount				= amount;
		this.unitprice			= unitprice;
		this.limit_guild_no		= limit_guild_no;
		this.limit_chara_no		= limit_chara_no;
		this.password			= password;
		this.premium_uid		= premium_uid;
		this.is_premium_buyer	= is_premium_buyer;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteBool(from_garage);
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteInt(unitprice);
		// A null guild or character limit is sent as 0, so on the wire a null limit and an
		// explicit 0 look the same.
		request.WriteInt(limit_guild_no ?? 0);
		request.WriteInt(limit_chara_no ?? 0);
		// A null password becomes an empty string here, and on the next line a null premium uid
		// becomes 0.
		request.WriteStdString(password ?? "",false);
		request.WriteLongLong(premium_uid ?? 0);
		request.WriteBool(is_premium_buyer);
	}
	
}
