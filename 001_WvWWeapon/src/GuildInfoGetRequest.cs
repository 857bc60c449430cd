/// <summary>
/// Fetches guild information for a guild number, followed by three bools in a fixed order: include
/// members, request login data, request ability data. The body is an int and then those three
/// bools, so the write order fixes its layout.
/// </summary>
public class GuildInfoGetRequest : RequestPacket
{
	private int guild_no;
	private bool include_member;
	private bool request_login;
	private bool request_ability;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN;
		}
	}

	public GuildInfoGetRequest(int guild_no, bool include_member, bool request_login, bool request_ability)
	{
		this.guild_no = guild_no;
		this.include_member = include_member;
		this.request_login = request_login;
		this.request_ability = request_ability;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no);
		request.WriteBool(include_member);
		request.WriteBool(request_login);
		request.WriteBool(request_ability);
	}
}
