/// <summary>
/// Sends a farm harvest request identified by facility type, farm kind and farm index, written as
/// three ints; the constructor's type, kind and index fill those fields.
/// </summary>
public class GuildRoomFarmHarvestRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST;
		}
	}

	public GuildRoomFarmHarvestRequestPacket(int type, int kind, int index)
	{
		this.facility_type = type;
		this.farm_kind = kind;
		this.farm_index = index;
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
