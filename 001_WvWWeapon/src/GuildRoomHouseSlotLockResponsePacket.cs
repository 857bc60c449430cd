/// <summary>
/// Reads one int as a ServerApiResult for the slot lock request and always returns true.
/// </summary>
public class GuildRoomHouseSlotLockResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildRoomHouseSlotLockResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
