/// <summary>
/// Moves an amount of one item between inventories. The body is the item UID as 64 bits, the amount
/// as an int, then the source and destination inventory types as one byte each; the destination
/// defaults to the bag.
/// </summary>
public class GarageMovetoBagRequest : RequestPacket
{
	public long item_uid;

	public int amount;

	public InventoryType type;

	public InventoryType to_type = InventoryType.BAG;

	public PacketType packetType => PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN;

	public GarageMovetoBagRequest(InventoryType type, long item_uid, int amount, InventoryType to_type = InventoryType.BAG)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.type = type;
		this.to_type = to_type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)type);
		request.WriteByte((byte)to_type);
	}
}
