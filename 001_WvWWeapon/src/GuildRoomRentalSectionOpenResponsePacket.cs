/// <summary>
/// Reads one int as a ServerApiResult for the rental section opening and always returns true.
/// </summary>
public class GuildRoomRentalSectionOpenResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomRentalSectionOpenResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
