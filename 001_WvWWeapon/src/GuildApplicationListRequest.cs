/// <summary>
/// Lists the applications for a guild; the body is one int, the guild number, or 0 when it is null.
/// </summary>
public class GuildApplicationListRequest : RequestPacket
{
	private int? guild_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_LIST_KBN;
		}
	}

	public GuildApplicationListRequest(int? guild_no)
	{
		this.guild_no = guild_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no.HasValue ? guild_no.Value : 0);
	}
}
