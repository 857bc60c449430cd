/// <summary>
/// Sends a house slot lock request: the slot index as an int followed by lock_start as a bool, in
/// the constructor's order.
/// </summary>
public class GuildRoomHouseSlotLockRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_LOCK;
		}
	}

	public GuildRoomHouseSlotLockRequestPacket(int slot_index, bool lock_start)
	{
		this.slot_index = slot_index;
		this.lock_start = lock_start;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.slot_index);
		request.WriteBool(this.lock_start);
	}

	private int slot_index;

	private bool lock_start;
}
