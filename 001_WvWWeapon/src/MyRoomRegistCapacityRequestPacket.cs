/// <summary>
/// Sends PACKET_TYPE_MYROOM_REGIST_CAPACITY with the capacity as the only body value, written as an
/// int.
/// </summary>
public class MyRoomRegistCapacityRequestPacket : RequestPacket
{
	private int capacity;

	public MyRoomRegistCapacityRequestPacket(int capacity)
	{
		this.capacity = capacity;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(capacity);
	}
}
