/// <summary>
/// Buys back an item from the sell history: the history index, the item uid as a long, then the
/// item number.
/// </summary>
public class ItemSellHistoryBuybackRequest : RequestPacket
{
	public ItemSellHistoryBuybackRequest(int inventoryIndex_, long itemUid_, int itemNo_)
	{
		// The constructor's inventoryIndex_ argument is stored as historyIndex.
		this.historyIndex = inventoryIndex_;
		this.itemUid = itemUid_;
		this.itemNo = itemNo_;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_SELL_HISTORY_BUYBACK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.historyIndex);
		request.WriteLongLong(this.itemUid);
		request.WriteInt(this.itemNo);
	}

	public int historyIndex;

	public long itemUid;

	public int itemNo;
}
