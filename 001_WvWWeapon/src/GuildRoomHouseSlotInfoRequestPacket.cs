/// <summary>
/// Requests house slot information with an empty request body.
/// </summary>
public class GuildRoomHouseSlotInfoRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
