/// <summary>
/// Requests data for one farm, identified by facility type, farm kind and farm index written as
/// three ints, the same layout as the harvest and clear requests.
/// </summary>
public class GuildRoomFarmSingleGetRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_SINGLE_GET;
		}
	}

	public GuildRoomFarmSingleGetRequestPacket(int facility_type, int farm_kind, int farm_index)
	{
		this.facility_type = facility_type;
		this.farm_kind = farm_kind;
		this.farm_index = farm_index;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_type);
		request.WriteInt(this.farm_kind);
		request.WriteInt(this.farm_index);
	}

	private int facility_type;

	private int farm_kind;

	private int farm_index;
}
