/// <summary>
/// Sends PACKET_TYPE_MYROOM_OPEN with the chosen room type as the only body value, written as an
/// int.
/// </summary>
public class MyRoomOpenRoomRequestPacket : RequestPacket
{
	private int myroom_type;

	public MyRoomOpenRoomRequestPacket(int myroom_type)
	{
		this.myroom_type = myroom_type;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_OPEN; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(myroom_type);
	}
}
