/// <summary>
/// Sends a reply code under PACKET_TYPE_MYTOWER_REPLY as a single byte, so NextMap goes out as 1
/// and Quit as 2.
/// </summary>
public class MyTowerReplyRequestPacket : RequestPacket
{
	public enum ReplyCode
	{
		NextMap = 1,
		Quit = 2,
	};
	private ReplyCode outReplyCode;

	public MyTowerReplyRequestPacket(ReplyCode replyCode)
	{
		outReplyCode =  replyCode;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_REPLY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)outReplyCode);
	}
}
