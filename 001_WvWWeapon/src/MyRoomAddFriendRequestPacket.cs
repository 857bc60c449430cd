/// <summary>
/// Sends PACKET_TYPE_MYROOM_ADD_FRIEND with one friend character number as the whole body, written
/// as an int.
/// </summary>
public class MyRoomAddFriendRequestPacket : RequestPacket
{
	private int friend_character_no;

	public MyRoomAddFriendRequestPacket(int friend_character_no)
	{
		this.friend_character_no = friend_character_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_ADD_FRIEND; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(friend_character_no);
	}
}
