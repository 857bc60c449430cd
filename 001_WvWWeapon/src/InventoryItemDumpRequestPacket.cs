/// <summary>
/// Sends a request to dump a count of one item: the item uid as a long, the count, then the
/// inventory type cast to int, unlike the full list request, which writes the type as a byte.
/// </summary>
public class InventoryItemDumpRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORY_ITEM_DUMP2;
		}
	}

	public InventoryItemDumpRequestPacket(long item_uid, int item_count, InventoryType type)
	{
		this.item_uid = item_uid;
		this.item_count = item_count;
		this.type = type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.item_uid);
		request.WriteInt(this.item_count);
		request.WriteInt((int)this.type);
	}

	private long item_uid;

	private int item_count;

	private InventoryType type;
}
