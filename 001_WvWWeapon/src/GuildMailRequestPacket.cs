/// <summary>
/// Requests a page of guild mail. The body holds the start index and then the maximum count, both
/// written as shorts in that order.
/// </summary>
public class GuildMailRequestPacket : RequestPacket
{
	private short fromIndex;
	private short maxCount;

	public GuildMailRequestPacket(short fromIndex, short maxCount)
	{
		this.fromIndex = fromIndex;
		this.maxCount = maxCount;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_GET_GUILD_MAIL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(fromIndex);
		request.WriteShort(maxCount);
	}
}
