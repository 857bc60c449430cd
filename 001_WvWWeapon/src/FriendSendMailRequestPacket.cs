/// <summary>
/// Requests a page under PACKET_TYPE_GET_SEND_FRIEND_MAIL. The body is the start index and then the
/// maximum count, each written as a short.
/// </summary>
public class FriendSendMailRequestPacket : RequestPacket
{
	private short fromIndex;
	private short maxCount;

	public FriendSendMailRequestPacket(short fromIndex, short maxCount)
	{
		this.fromIndex = fromIndex;
		this.maxCount = maxCount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_SEND_FRIEND_MAIL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(fromIndex);
		request.WriteShort(maxCount);
	}
}
