/// <summary>
/// Updates guild details. The guild number and leader number are written as ints, each sent as 0
/// when null. The new name and new message follow as strings, with a null or empty value replaced
/// by an empty string; the name is written with flag false and the message with flag true.
/// </summary>
public class GuildInfoSetRequest : RequestPacket
{
	private int? guild_no;
	private int? leader_no;
	private string new_name;
	private string new_message;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_INFO_SET_KBN;
		}
	}

	public GuildInfoSetRequest(int? guild_no, int? leader_no, string new_name, string new_message)
	{
		this.guild_no = guild_no;
		this.leader_no = leader_no;
		this.new_name = new_name;
		this.new_message = new_message;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no.HasValue ? guild_no.Value : 0);
		request.WriteInt(leader_no.HasValue ? leader_no.Value : 0);
		request.WriteStdString((!string.IsNullOrEmpty(new_name)) ? new_name : string.Empty, false);
		request.WriteStdString((!string.IsNullOrEmpty(new_message)) ? new_message : string.Empty, true);
	}
}
