public class ItemSellHistoryListResponsePacket : ResponsePacket
{
	public int capacity;

	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public ItemSellHistoryListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// Same layout as the garage list: capacity, then the bags.
		return InventoryListResponsePacket.Read(out this.capacity, out this.dataS, response);
	}
}
