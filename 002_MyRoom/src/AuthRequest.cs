/// <summary> 認証要求。アカウントのIDとトークン、接続先サイトのコード (なければ Unknown) を送る。 </summary>
public class AuthRequest : RequestPacket
{
	private string uniqueId;
	private string token;
	private ProxyWebSiteCode webSiteCode;

	public AuthRequest(AccountInfo accinfo, ProxyWebSiteCode? webSiteCode)
	{
		// The id and token are copied here, so a later SetGarnorexToken leaves this request
		// unchanged.
		uniqueId = accinfo.unique_id;
		token = accinfo.token;
		// A missing site code is sent as Unknown.
		this.webSiteCode = webSiteCode ?? ProxyWebSiteCode.Unknown;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_AUTH; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The body is the unique id, then the token, then the site code as a single byte.
		request.WriteStdString(uniqueId, false);
		request.WriteStdString(token, false);
		request.WriteByte((byte)webSiteCode);
	}
}
