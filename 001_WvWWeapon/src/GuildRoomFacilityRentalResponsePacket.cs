/// <summary>
/// Reads one int as a ServerApiResult for the rental request and always returns true.
/// </summary>
public class GuildRoomFacilityRentalResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFacilityRentalResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
