/// <summary>
/// Fetches a guild member's permissions; the body is only the character number, written as an int.
/// </summary>
public class GuildPermissionGetRequest : RequestPacket
{
	private int charactor_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_PERMISSION_GET_KBN;
		}
	}

	public GuildPermissionGetRequest(int charactor_no)
	{
		this.charactor_no = charactor_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(charactor_no);
	}
}
