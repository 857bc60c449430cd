/// <summary>
/// Deletes a guild; the constructor takes no argument and sets the only field to 0, so the body is
/// always a single int 0.
/// </summary>
public class GuildDeleteRequest : RequestPacket
{
	private int guild_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_DELETE_KBN;
		}
	}

	public GuildDeleteRequest()
	{
		guild_no = 0;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no);
	}
}
