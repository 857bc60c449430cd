/// <summary>
/// Sends a house layout start request whose entire body is the single bStart flag, written as a
/// bool.
/// </summary>
public class GuildRoomHouseLayoutStartRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_START;
		}
	}

	public GuildRoomHouseLayoutStartRequestPacket(bool bStart)
	{
		this.bStart = bStart;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(this.bStart);
	}

	private bool bStart;
}
