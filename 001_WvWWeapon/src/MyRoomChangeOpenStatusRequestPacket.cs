/// <summary>
/// Sends PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN with one open flag as the whole body, written as a
/// bool.
/// </summary>
public class MyRoomChangeOpenStatusRequestPacket : RequestPacket
{
	private bool open_flg;

	public MyRoomChangeOpenStatusRequestPacket(bool open_flg)
	{
		this.open_flg = open_flg;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(open_flg);
	}
}
