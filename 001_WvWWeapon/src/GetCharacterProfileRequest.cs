/// <summary>
/// Fetches a character's profile; the body is just the character number, written as an int.
/// </summary>
public class GetCharacterProfileRequest : RequestPacket
{
	private int character_no;

	public PacketType packetType => PacketType.PACKET_TYPE_PARTY_CHARACTER_PROFILE_GET;

	public GetCharacterProfileRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
