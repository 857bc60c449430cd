/// <summary>
/// Reuses the garage paging request for the sell history inventory, with version 5 unless the
/// caller passes another.
/// </summary>
public class ItemSellHistoryByPageRequest : GarageListByPageRequest
{
	public ItemSellHistoryByPageRequest(int page_, short version_ = 5) : base(InventoryType.ITEM_SELL_HISTORY, page_, version_)
	{
	}

	public override PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ITEM_SELL_HISTORY_BY_PAGE;
		}
	}
}
