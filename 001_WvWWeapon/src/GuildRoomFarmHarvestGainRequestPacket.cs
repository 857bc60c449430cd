/// <summary>
/// Sends a harvest gain request: four ints locate the harvest (facility type, farm kind, farm
/// index, harvest index), then the request_get and is_bag flags, then gain_count.
/// </summary>
public class GuildRoomFarmHarvestGainRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN;
		}
	}

	public GuildRoomFarmHarvestGainRequestPacket(int type, int farm_kind, int index, int harvest_index, bool request_get, bool is_bag, int gain_count)
	{
		this.facility_type = type;
		this.farm_kind = farm_kind;
		this.farm_index = index;
		this.harvest_index = harvest_index;
		this.request_get = request_get;
		this.is_bag = is_bag;
		this.gain_count = gain_count;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_type);
		request.WriteInt(this.farm_kind);
		request.WriteInt(this.farm_index);
		request.WriteInt(this.harvest_index);
		// The two bools sit between the locating ints and gain_count, so gain_count is the last
		// field of the body.
		request.WriteBool(this.request_get);
		request.WriteBool(this.is_bag);
		request.WriteInt(this.gain_count);
	}

	private int facility_type;

	private int farm_kind;

	private int farm_index;

	private int harvest_index;

	private bool request_get;

	private bool is_bag;

	private int gain_count;
}
