/// <summary>
/// Sends PACKET_TYPE_MYROOM_GET_CREATE_INFO with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyRoomGetCreateInfoRequestPacket : RequestPacket
{
	public MyRoomGetCreateInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
