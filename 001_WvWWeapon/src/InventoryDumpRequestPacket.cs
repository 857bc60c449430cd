/// <summary>
/// Sends an inventory dump request: the item's unique number as a long, then the dump count, which
/// is taken as a short but stored and written as an int.
/// </summary>
public class InventoryDumpRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORYDUMP;
		}
	}

	public InventoryDumpRequestPacket(long uniqueNo, short itemDumpNum)
	{
		this.outUniqueNo = uniqueNo;
		this.outItemDumpNum = (int)itemDumpNum;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.outUniqueNo);
		request.WriteInt(this.outItemDumpNum);
	}

	public long outUniqueNo;

	public int outItemDumpNum;
}
