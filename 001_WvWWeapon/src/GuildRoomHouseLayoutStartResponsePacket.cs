/// <summary>
/// Reads one int as a ServerApiResult for the layout start and always returns true.
/// </summary>
public class GuildRoomHouseLayoutStartResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseLayoutStartResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
