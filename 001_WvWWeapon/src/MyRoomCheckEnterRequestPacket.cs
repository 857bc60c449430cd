/// <summary>
/// Sends PACKET_TYPE_MYROOM_CHECK_ENTER with one character number as the whole body, written as an
/// int.
/// </summary>
public class MyRoomCheckEnterRequestPacket : RequestPacket
{
	private int character_no;

	public MyRoomCheckEnterRequestPacket(int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
