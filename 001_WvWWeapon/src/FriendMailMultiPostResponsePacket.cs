/// <summary>
/// Reads one int from the response as a ServerApiResult and always returns true.
/// </summary>
public class FriendMailMultiPostResponsePacket : ResponsePacket {
	/* public Member Functions */
	public FriendMailMultiPostResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
