/// <summary>
/// Reads one int as a ServerApiResult for the slot open request and always returns true.
/// </summary>
public class GuildRoomHouseSlotOpenResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseSlotOpenResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
