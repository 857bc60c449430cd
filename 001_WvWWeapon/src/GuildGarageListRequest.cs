/// <summary>
/// Lists the guild garage; the body is a single int, always 0.
/// </summary>
public class GuildGarageListRequest : RequestPacket
{
	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_GARAGE_LIST_KBN;

	public GuildGarageListRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
	}
}
