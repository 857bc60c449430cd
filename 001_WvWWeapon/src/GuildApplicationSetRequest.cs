/// <summary>
/// Sets a character's guild application: the character number (0 when null), the enable flag, the
/// guild number, then last_result as a single byte. That byte has three states: null gives the byte
/// form of -1, which is 255, true gives 1 and false gives 0.
/// </summary>
public class GuildApplicationSetRequest : RequestPacket
{
	private int? charactor_no;
	private bool enable;
	private int guild_no;
	private bool? last_result;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN;
		}
	}

	public GuildApplicationSetRequest(int? charactor_no, bool enable, int guild_no, bool? last_result)
	{
		this.charactor_no = charactor_no;
		this.enable = enable;
		this.guild_no = guild_no;
		this.last_result = last_result;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		bool flag = true;
		request.WriteInt(charactor_no.HasValue ? charactor_no.Value : 0);
		request.WriteBool(enable);
		request.WriteInt(guild_no);
		request.WriteByte((byte)((!last_result.HasValue) ? (-1) : ((last_result.GetValueOrDefault() == flag && last_result.HasValue) ? 1 : 0)));
	}
}
