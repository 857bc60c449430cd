/// <summary>
/// Sends the farm rental info packet type with an empty body.
/// </summary>
public class GuildRoomPeltaTrofoRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
