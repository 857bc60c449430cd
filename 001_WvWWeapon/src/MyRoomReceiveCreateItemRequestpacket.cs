/// <summary>
/// Sends PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM with the create slot index as the only body value,
/// written as an int.
/// </summary>
public class MyRoomReceiveCreateItemRequestpacket : RequestPacket
{
	private int create_slot_index;

	public MyRoomReceiveCreateItemRequestpacket(int create_slot_index)
	{
		this.create_slot_index = create_slot_index;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(create_slot_index);
	}
}
