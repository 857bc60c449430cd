/*
 * Builds an auction listing query whose body carries every filter field, whichever constructor was
 * used. The constructors only choose which fields to fill. The parameterless one sets only_own
 * with limit 50. The others filter by item numbers, by a category range, or by need_recnt_count
 * with DisplayNoDesc order. Fields a constructor leaves alone go out as their defaults: 0, false,
 * an empty item list, DisplayNoAsc order and a money bound of 999999999.
 */
using UnityEngine;
using System;
public class AuctionDisplayListRequest : RequestPacket {

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN;
		}
	}

	private byte								limit;
	private bool								only_own;
	private AuctionDisplayNo					start_auction_display_no;
	private byte								need_recnt_count;
	private int									min_item_no;
	private int									max_item_no;
	private int[]								search_item_noS				= new int[] {};	
	private int									fullcategory_min;
	private int									fullcategory_max;
	private AuctionOrder						order						= AuctionOrder.DisplayNoAsc;
	private int									order_start_index;
	private bool								exclude_premium_buyer;
	private bool								exclude_password_product;
	private int									min_money;
	/// <summary>
	/// The parameterless constructor never sets max_money, so its query goes out with this bound
	/// and min_money 0.
	/// </summary>
	private int									max_money					= 999999999;

	//基本のリストアップ
	public AuctionDisplayListRequest()
	{
		this.limit				= 50;
		this.only_own			= true;
	}

	//検索付きリストアップ
	public AuctionDisplayListRequest(byte limit, int[] search_item_noS, AuctionOrder order, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit						= limit;
		// A null item list becomes an empty array, so WriteRequestBody can read its Length and
		// writes a count of 0.
		this.search_item_noS			= search_item_noS ?? new int[] {};
		this.order						= order;
		this.order_start_index			= order_start_index;
		this.min_money					= min_money;
		this.max_money					= max_money;
		this.exclude_premium_buyer		= exclude_premium_buyer;
		this.exclude_password_product	= exclude_password_product;
	}

	//検索付きリストアップ2(メニューから分類をたどってきた場合)
	public AuctionDisplayListRequest(byte limit, UInt16 fullcategory_min, UInt16 fullcategory_max, AuctionOrder order, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit						= limit;
		this.fullcategory_min			= fullcategory_min;
		this.fullcategory_max			= fullcategory_max;
		this.order						= order;
		this.order_start_index			= order_start_index;
		this.min_money					= min_money;
		this.max_money					= max_money;
		this.exclude_premium_buyer		= exclude_premium_buyer;
		this.exclude_password_product	= exclude_password_product;
	}

	//出品のみリストアップ
	public AuctionDisplayListRequest(byte limit, byte need_recnt_count, int order_start_index, int min_money, int max_money, bool exclude_premium_buyer = false, bool exclude_password_product = false)
	{
		this.limit						= limit;
		this.need_recnt_count			= need_recnt_count;
		this.order						= AuctionOrder.DisplayNoDesc;
		this.order_start_index			= order_start_index;
		this.min_money					= min_money;
		this.max_money					= max_money;
		this.exclude_premium_buyer		= exclude_premium_buyer;
		this.exclude_password_product	= exclude_password_product;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteByte(limit);
		request.WriteBool(only_own);
		request.WriteLongLong((long)start_auction_display_no);
		request.WriteByte(need_recnt_count);
		request.WriteInt(min_item_no);
		request.WriteInt(max_item_no);
		// The count is cast to byte, so the list must hold at most 255 entries for the count to
		// match the ints written after it.
		request.WriteByte((byte)search_item_noS.Length);
		foreach(var search_item_no in search_item_noS)
		{
			request.WriteInt(search_item_no);
		}
		// The fullcategory values come in as UInt16 and go out as short with their bits kept; for
		// example, 40000 is sent as -25536.
		request.WriteShort((short)fullcategory_min);
		request.WriteShort((short)fullcategory_max);
		request.WriteByte((byte)order);
		request.WriteInt(order_start_index);
		request.WriteBool(exclude_premium_buyer);
		request.WriteBool(exclude_password_product);
		request.WriteInt(min_money);
		request.WriteInt(max_money);

	}
	
}
