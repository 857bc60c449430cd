/// <summary>
/// Sends a guild room facility entry request carrying the facility index as an int followed by the
/// bFix flag as a bool.
/// </summary>
public class GuildRoomFacilityEntryRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY;
		}
	}

	public GuildRoomFacilityEntryRequestPacket(int index, bool fix)
	{
		this.facility_index = index;
		this.bFix = fix;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_index);
		request.WriteBool(this.bFix);
	}

	private int facility_index;

	private bool bFix;
}
