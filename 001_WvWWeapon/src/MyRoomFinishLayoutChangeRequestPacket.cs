/// <summary>
/// Sends only the packet type; the body is empty.
/// </summary>
public class MyRoomFinishLayoutChangeRequestPacket : RequestPacket
{
	public MyRoomFinishLayoutChangeRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_FINISH_LAYOUT_CHANGE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
