/// <summary>
/// Reads one int as a ServerApiResult for the layout change and always returns true.
/// </summary>
public class GuildRoomHouseLayoutChangeResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseLayoutChangeResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
