/// <summary>
/// Receives one page of the sell history; parsing is delegated to
/// InventoryListResponsePacket.ReadV2.
/// </summary>
public class ItemSellHistoryByPageResponsePacket : ResponsePacket
{
	public int capacity;

	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public int maxSplit;

	public int splitIdx;

	public ItemSellHistoryByPageResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// ReadV2 fills capacity, dataS, maxSplit and splitIdx through out parameters and decides
		// the returned boolean.
		return InventoryListResponsePacket.ReadV2(out this.capacity, out this.dataS, out this.maxSplit, out this.splitIdx, response);
	}
}
