public class GuilAllMailResponsePacket : ResponsePacket {
	/* public Member Functions */
	public GuilAllMailResponsePacket(){
	}

	/* public Member Variables */
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
