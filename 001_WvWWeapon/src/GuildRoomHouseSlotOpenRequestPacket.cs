/// <summary>
/// Sends a house slot open request whose body is only the slot id, written as an int.
/// </summary>
public class GuildRoomHouseSlotOpenRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_OPEN;
		}
	}

	public GuildRoomHouseSlotOpenRequestPacket(int slot_id)
	{
		this.slot_id = slot_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.slot_id);
	}

	private int slot_id;
}
