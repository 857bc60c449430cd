/// <summary>
/// Sends PACKET_TYPE_MYROOM_GET_TYPE with an empty body, so only the packet type is transmitted.
/// </summary>
public class MyRoomGetSelectableTypeRequestPacket : RequestPacket
{
	public MyRoomGetSelectableTypeRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_TYPE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
