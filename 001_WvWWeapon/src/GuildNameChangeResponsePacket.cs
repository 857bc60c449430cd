/// <summary>
/// Reads a single int result cast to ServerApiResult and always returns true.
/// </summary>
public class GuildNameChangeResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuildNameChangeResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
