/// <summary>
/// Sends PACKET_TYPE_MYROOM_GET_FRIEND with an empty body, so only the packet type is transmitted.
/// </summary>
public class MyRoomGetFriendRequestPacket : RequestPacket
{
	public MyRoomGetFriendRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_FRIEND; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
