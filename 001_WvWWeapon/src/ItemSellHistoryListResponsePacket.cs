public class ItemSellHistoryListResponsePacket : ResponsePacket
{
	public int capacity;

	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public ItemSellHistoryListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// Returns false without reading, so capacity and dataS keep their defaults.
		return false;
	}
}
