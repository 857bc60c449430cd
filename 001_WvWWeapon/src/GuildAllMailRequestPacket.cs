/// <summary>
/// Builds a guild-wide mail request: the title and then the message are each written with
/// WriteStdString, but with a different second flag for each.
/// </summary>
public class GuildAllMailRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ALL_MAIL;
		}
	}

	public GuildAllMailRequestPacket(string inTitle, string inMessage)
	{
		this.title = inTitle;
		this.message = inMessage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.title, false);
		request.WriteStdString(this.message, true);
	}

	private string title;

	private string message;
}
