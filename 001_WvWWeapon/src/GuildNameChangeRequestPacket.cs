/// <summary>
/// Sends a guild rename request whose body is only the new name, written as one string.
/// </summary>
public class GuildNameChangeRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_NAME_CHANGE;
		}
	}

	public GuildNameChangeRequestPacket(string name)
	{
		this.name = name;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.name, false);
	}

	private string name;
}
