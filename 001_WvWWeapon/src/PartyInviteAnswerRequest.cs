/// <summary>
/// Answers a party invitation: the body writes the target character number as an int, then the
/// answer as a bool.
/// </summary>
public class PartyInviteAnswerRequest : RequestPacket
{
	private int target_chara_no;
	private bool yes;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PARTY_INVITE_ANSWER_KBN;
		}
	}

	public PartyInviteAnswerRequest(int target_chara_no, bool yes)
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
