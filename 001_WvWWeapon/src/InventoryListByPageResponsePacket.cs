/// <summary>
/// Receives one page of a split inventory list, with all parsing delegated to
/// InventoryListResponsePacket.ReadV2.
/// </summary>
public class InventoryListByPageResponsePacket : ResponsePacket
{
	public int capacity;

	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public int maxSplit;

	public int splitIdx;

	public InventoryListByPageResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// ReadV2 fills every field through out parameters and its boolean becomes this packet's
		// result.
		return InventoryListResponsePacket.ReadV2(out this.capacity, out this.dataS, out this.maxSplit, out this.splitIdx, response);
	}
}
