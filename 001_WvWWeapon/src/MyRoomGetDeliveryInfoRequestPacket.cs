/// <summary>
/// Sends PACKET_TYPE_MYROOM_GET_DELIVERY_INFO with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyRoomGetDeliveryInfoRequestPacket : RequestPacket
{
	public MyRoomGetDeliveryInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_DELIVERY_INFO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
