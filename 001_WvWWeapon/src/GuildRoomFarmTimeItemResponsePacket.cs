/// <summary>
/// Reads one int as a ServerApiResult for the time-item request and always returns true.
/// </summary>
public class GuildRoomFarmTimeItemResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmTimeItemResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
