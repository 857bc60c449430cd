/// <summary>
/// Requests the house creation categories; the body is empty, so only the packet type is sent.
/// </summary>
public class GuildRoomHouseCreateCategoryGetRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
