public class AuthenticationCookieResponse : ResponsePacket {
	/* public Member Functions */
	public AuthenticationCookieResponse(){
	}

	/* public Member Variables */
	public AuthenticationCookieResponse.AuthenticationCookieInfo info;

	public override bool ReadResponse(BinaryInputStream response) {
		this.info = default(AuthenticationCookieResponse.AuthenticationCookieInfo);
		this.info.isAuthentication = response.ReadInt();
		return true;
	}

	/* public Embedded Classes */
	public struct AuthenticationCookieInfo {
		/* public Member Variables */
		public int isAuthentication;

	}
}
