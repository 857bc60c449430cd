/// <summary>
/// Reads one int as a ServerApiResult for the harvest-clear request and always returns true.
/// </summary>
public class GuildRoomFarmHarvestClearResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmHarvestClearResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
