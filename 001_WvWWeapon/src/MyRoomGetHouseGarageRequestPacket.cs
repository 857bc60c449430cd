/// <summary>
/// Sends PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET with an empty body, so only the packet type is
/// transmitted.
/// </summary>
public class MyRoomGetHouseGarageRequestPacket : RequestPacket
{
	public MyRoomGetHouseGarageRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
