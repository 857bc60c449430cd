/// <summary>
/// Sends a request to use a time item on a house slot: the slot id as an int, then the item's
/// unique id as a long.
/// </summary>
public class GuildRoomHouseTimeItemRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM;
		}
	}

	public GuildRoomHouseTimeItemRequestPacket(int slot_id, long item_unique_id)
	{
		this.slot_id = slot_id;
		this.item_unique_id = item_unique_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.slot_id);
		request.WriteLongLong(this.item_unique_id);
	}

	private int slot_id;

	private long item_unique_id;
}
