/// <summary>
/// Sets a character's profile message: the character number as an int, sent as 0 when null, then
/// the message string with flag true.
/// </summary>
public class SetCharacterProfileRequest : RequestPacket
{
	private int? character_no;

	private string message;

	public PacketType packetType => PacketType.PACKET_TYPE_PARTY_CHARACTER_PROFILE_SET;

	public SetCharacterProfileRequest(int? character_no, string message)
	{
		this.character_no = character_no;
		this.message = message;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no.HasValue ? character_no.Value : 0);
		request.WriteStdString(message, true);
	}
}
