/// <summary>
/// Sends a facility rental request: index, type and day count as ints, then the bNewRental flag, in
/// the same order the constructor takes them.
/// </summary>
public class GuildRoomFacilityRentalRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL;
		}
	}

	public GuildRoomFacilityRentalRequestPacket(int index, int type, int day, bool bNew)
	{
		this.facility_index = index;
		this.facility_type = type;
		this.rental_day = day;
		this.bNewRental = bNew;
	}

	/// <summary>
	/// The write order here defines the body layout, so it cannot change unless the reader of this
	/// packet changes with it.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.facility_index);
		request.WriteInt(this.facility_type);
		request.WriteInt(this.rental_day);
		request.WriteBool(this.bNewRental);
	}

	private int facility_index;

	private int facility_type;

	private int rental_day;

	private bool bNewRental;
}
