/// <summary>
/// Sends PACKET_TYPE_MYROOM_REDUCE_TIME with a slot id, an item id and an amount. They are written
/// as an int, a 64-bit value and an int, in that order.
/// </summary>
public class MyRoomFurnitureBuildShorteningRequestPacket : RequestPacket
{
	private int slotID;
	private long itemID;
	private int amount;

	public MyRoomFurnitureBuildShorteningRequestPacket(int slotID, long itemID, int amount)
	{
		this.slotID = slotID;
		this.itemID = itemID;
		this.amount = amount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(slotID);
		request.WriteLongLong(itemID);
		request.WriteInt(amount);
	}
}
