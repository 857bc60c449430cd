/// <summary>
/// Reads one int as a ServerApiResult into a private field, which is exposed through the read-only
/// Result property.
/// </summary>
public class InspectionDisplayResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InspectionDisplayResponsePacket(){
	}

	public ServerApiResult Result {
		get {
			return this.result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	/* private Member Variables */
	private ServerApiResult result;

}
