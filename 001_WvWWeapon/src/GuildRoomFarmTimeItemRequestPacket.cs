/// <summary>
/// Sends a request to use a time item on a farm: the three ints that locate the farm (facility
/// type, kind, index), followed by the item's unique id written as a long.
/// </summary>
public class GuildRoomFarmTimeItemRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_TIME_ITEM;
		}
	}

	public GuildRoomFarmTimeItemRequestPacket(int facility_type, int farm_kind, int farm_index, long item_unique_id)
	{
		this.facility_type = facility_type;
		this.farm_kind = farm_kind;
		this.farm_index = farm_index;
		this.item_unique_id = item_unique_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_type);
		request.WriteInt(this.farm_kind);
		request.WriteInt(this.farm_index);
		request.WriteLongLong(this.item_unique_id);
	}

	private int facility_type;

	private int farm_kind;

	private int farm_index;

	private long item_unique_id;
}
