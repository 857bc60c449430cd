/// <summary>
/// Reads one int as a ServerApiResult for the furniture selection and always returns true.
/// </summary>
public class GuildRoomFurnitureSelResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomFurnitureSelResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
