/// <summary>
/// Requests guild room material information; the body is empty.
/// </summary>
public class GuildRoomMaterialInfoRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_MATERIAL_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
