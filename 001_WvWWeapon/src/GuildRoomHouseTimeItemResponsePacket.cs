/// <summary>
/// Reads one int as a ServerApiResult for the house time-item request and always returns true.
/// </summary>
public class GuildRoomHouseTimeItemResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseTimeItemResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
