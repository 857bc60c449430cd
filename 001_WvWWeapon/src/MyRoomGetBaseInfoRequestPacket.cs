/// <summary>
/// Sends PACKET_TYPE_MYROOM_BASE_INFO with one character number as the whole body, written as an
/// int.
/// </summary>
public class MyRoomGetBaseInfoRequestPacket : RequestPacket
{
	private int character_no;

	public MyRoomGetBaseInfoRequestPacket(int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_BASE_INFO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
