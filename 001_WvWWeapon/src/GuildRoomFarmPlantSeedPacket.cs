/// <summary>
/// Sends a request to plant a seed item: the farm location (facility type, kind, index) and the
/// item id go out as ints, and the item's unique id goes last as a long via WriteLongLong.
/// </summary>
public class GuildRoomFarmPlantSeedPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED;
		}
	}

	public GuildRoomFarmPlantSeedPacket(int type, int kind, int index, int id, long unique_id)
	{
		this.facility_type = type;
		this.farm_kind = kind;
		this.farm_index = index;
		this.item_id = id;
		this.item_unique_id = unique_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_type);
		request.WriteInt(this.farm_kind);
		request.WriteInt(this.farm_index);
		request.WriteInt(this.item_id);
		request.WriteLongLong(this.item_unique_id);
	}

	private int facility_type;

	private int farm_kind;

	private int farm_index;

	private int item_id;

	private long item_unique_id;
}
