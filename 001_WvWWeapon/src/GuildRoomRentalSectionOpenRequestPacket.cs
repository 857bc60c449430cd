/// <summary>
/// Sends a rental section open request whose body is only the section id, written as one int.
/// </summary>
public class GuildRoomRentalSectionOpenRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_RENTAL_SECTION_OPEN;
		}
	}

	public GuildRoomRentalSectionOpenRequestPacket(int section_id)
	{
		this.section_id = section_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.section_id);
	}

	private int section_id;
}
