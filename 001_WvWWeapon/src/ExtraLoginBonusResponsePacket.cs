/// <summary>
/// Reads a message string and then an int result cast to ServerApiResult. The string comes first on
/// the wire, so the two reads must not be swapped.
/// </summary>
public class ExtraLoginBonusResponsePacket : ResponsePacket {
	/* public Member Functions */
	public ExtraLoginBonusResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public string message;

	public override bool ReadResponse(BinaryInputStream response) {
		this.message = response.ReadStdString(false);
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
