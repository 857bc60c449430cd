/// <summary>
/// Fetches guild application data for a character; a null character number is sent as 0 in the
/// single int body.
/// </summary>
public class GuildApplicationGetRequest : RequestPacket
{
	private int? charactor_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN;
		}
	}

	public GuildApplicationGetRequest(int? charactor_no)
	{
		this.charactor_no = charactor_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(charactor_no.HasValue ? charactor_no.Value : 0);
	}
}
