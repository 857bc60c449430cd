/// <summary>
/// Reads one int as a ServerApiResult for the seed-planting request and always returns true.
/// </summary>
public class GuildRoomFarmPlantSeedResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFarmPlantSeedResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
