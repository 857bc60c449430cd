/// <summary>
/// Sends a house creation request for a slot: slot index, category, guild point amount and key item
/// are written as ints, then the use_key_from_bag flag as a bool, in constructor order.
/// </summary>
public class GuildRoomHouseCreateRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE;
		}
	}

	public GuildRoomHouseCreateRequestPacket(int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
	{
		this.slot_index = slot_index;
		this.category = category;
		this.use_guild_point = use_guild_point;
		this.use_key_item = use_key_item;
		this.use_key_from_bag = use_key_from_bag;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.slot_index);
		request.WriteInt(this.category);
		request.WriteInt(this.use_guild_point);
		request.WriteInt(this.use_key_item);
		request.WriteBool(this.use_key_from_bag);
	}

	private int slot_index;

	private int category;

	private int use_guild_point;

	private int use_key_item;

	private bool use_key_from_bag;
}
