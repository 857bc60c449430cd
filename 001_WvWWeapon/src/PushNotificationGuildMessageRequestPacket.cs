/// <summary>
/// Sends a push notification message to one guild: the message string, the guild id as an int, then
/// the title string. Both strings go through WriteStdString with flag true.
/// </summary>
public class PushNotificationGuildMessageRequestPacket : RequestPacket
{
	public PushNotificationGuildMessageRequestPacket(string message, int _guildId, string title)
	{
		this.message = message;
		this.guildId = _guildId;
		this.title = title;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PUSH_NOTIFICATION_GUILD_MESSAGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.message, true);
		request.WriteInt(this.guildId);
		request.WriteStdString(this.title, true);
	}

	public string message;

	public int guildId;

	public string title;
}
