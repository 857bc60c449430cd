/// <summary>
/// Requests the guild room facility rental enable action with an empty body.
/// </summary>
public class GuildRoomFacilityEnableRentalRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENABLE_RENTAL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
