/// <summary>
/// Sends PACKET_TYPE_MYROOM_CHANGE_TYPE with the chosen room type as the only body value, written
/// as an int.
/// </summary>
public class MyRoomChangeTypeRequestPacket : RequestPacket
{
	private int myroomType;

	public MyRoomChangeTypeRequestPacket(int myroomType)
	{
		this.myroomType = myroomType;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(myroomType);
	}
}
