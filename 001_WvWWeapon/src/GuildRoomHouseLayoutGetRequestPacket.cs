/// <summary>
/// Requests the current house layout; the request body is empty.
/// </summary>
public class GuildRoomHouseLayoutGetRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
