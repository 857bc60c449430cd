/// <summary>
/// Reads one int from the response and casts it to ServerApiResult without a range check, then
/// always reports success.
/// </summary>
public class EventCharacterResetResponse : ResponsePacket {
	/* public Member Functions */
	public EventCharacterResetResponse(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
