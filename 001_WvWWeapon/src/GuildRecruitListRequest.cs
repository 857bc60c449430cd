/// <summary>
/// Requests the guild recruitment list starting from a given guild number, which is the only int in
/// the body.
/// </summary>
public class GuildRecruitListRequest : RequestPacket
{
	private int start_guild_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_KBN;
		}
	}

	public GuildRecruitListRequest(int start_guild_no)
	{
		this.start_guild_no = start_guild_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(start_guild_no);
	}
}
