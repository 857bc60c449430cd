/// <summary>
/// Answers a friend request: the body is the target character number as an int, then a bool
/// carrying the yes-or-no answer.
/// </summary>
public class FrinedAnswerRequest : RequestPacket
{
	private int target_chara_no;
	private bool yes;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_FRIEND_ANSWER_KBN;
		}
	}

	public FrinedAnswerRequest(int target_chara_no, bool yes)
	{
		this.target_chara_no = target_chara_no;
		this.yes = yes;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_chara_no);
		request.WriteBool(yes);
	}
}
