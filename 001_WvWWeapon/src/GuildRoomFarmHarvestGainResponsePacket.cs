/// <summary>
/// Reads one int as a ServerApiResult for the harvest-gain request and always returns true.
/// </summary>
public class GuildRoomFarmHarvestGainResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmHarvestGainResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
