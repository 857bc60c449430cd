/// <summary>
/// Requests the recommended guild recruitment list; it carries no fields and writes an empty body.
/// </summary>
public class GuildRecruitListRecommended : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED;
		}
	}

	public GuildRecruitListRecommended()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
