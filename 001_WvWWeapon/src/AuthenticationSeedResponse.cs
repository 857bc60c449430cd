public class AuthenticationSeedResponse : ResponsePacket {
	/* public Member Functions */
	public AuthenticationSeedResponse(){
	}

	/* public Member Variables */
	public AuthenticationSeedResponse.AuthenticationSeedInfo info;

	public override bool ReadResponse(BinaryInputStream response) {
		return true;
	}

	/* public Embedded Classes */
	public struct AuthenticationSeedInfo {
		/* public Member Variables */
		public long authentication;

	}
}
