/// <summary>
/// Sends PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyRoomGetEnableRoomsRequestPacket : RequestPacket
{
	public MyRoomGetEnableRoomsRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
