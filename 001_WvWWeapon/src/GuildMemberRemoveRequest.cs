/// <summary>
/// Removes a character from a guild. The body is the guild number as an int, sent as 0 when null,
/// then the character number, then a comment string with flag true; a null or empty comment becomes
/// an empty string.
/// </summary>
public class GuildMemberRemoveRequest : RequestPacket
{
	private int? guild_no;
	private int charactor_no;
	private string comment;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_MEMBER_DEL_KBN;
		}
	}

	public GuildMemberRemoveRequest(int? guild_no, int charactor_no, string comment)
	{
		this.guild_no = guild_no;
		this.charactor_no = charactor_no;
		this.comment = comment;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no.HasValue ? guild_no.Value : 0);
		request.WriteInt(charactor_no);
		request.WriteStdString((!string.IsNullOrEmpty(comment)) ? comment : string.Empty, true);
	}
}
