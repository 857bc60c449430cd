/// <summary>
/// Reads one int as a ServerApiResult for the house creation request and always returns true.
/// </summary>
public class GuildRoomHouseCreateResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseCreateResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
