/// <summary>
/// Refuses a guild application: the body writes the guild number as an int, sent as 0 when null,
/// then the applicant's character number as an int.
/// </summary>
public class GuildApplicationRefuseRequest : RequestPacket
{
	private int? guild_no;
	private int charactor_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_REFUSE_KBN;
		}
	}

	public GuildApplicationRefuseRequest(int? guild_no, int charactor_no)
	{
		this.guild_no = guild_no;
		this.charactor_no = charactor_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no.HasValue ? guild_no.Value : 0);
		request.WriteInt(charactor_no);
	}
}
