/// <summary>
/// Sends PACKET_TYPE_MYROOM_OPEN_CREATE_SLOT with one unique item id as the whole body, written as
/// a 64-bit value.
/// </summary>
public class MyRoomOpenCreateSlotRequestPacket : RequestPacket
{
	private long unique_item_id;

	public MyRoomOpenCreateSlotRequestPacket(long unique_item_id)
	{
		this.unique_item_id = unique_item_id;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_OPEN_CREATE_SLOT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(unique_item_id);
	}
}
