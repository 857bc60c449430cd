/// <summary>
/// Sends a friend request to a character: the body writes the target character number as an int,
/// then the message string with flag false.
/// </summary>
public class FrinedAskRequest : RequestPacket
{
	private int target_chara_no;
	private string message;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_FRIEND_ASK_KBN;
		}
	}

	public FrinedAskRequest(int target_chara_no, string message)
	{
		this.target_chara_no = target_chara_no;
		this.message = message;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_chara_no);
		request.WriteStdString(message, false);
	}
}
