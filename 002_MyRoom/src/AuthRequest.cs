/// <summary> 認証要求。アカウントのIDとトークン、接続先サイトのコードを送る。 </summary>
public class AuthRequest : RequestPacket
{
	private string uniqueId;
	private string token;
	private string webSiteCode;

	public AuthRequest(AccountInfo accinfo, string webSiteCode)
	{
		uniqueId = accinfo.unique_id;
		token = accinfo.token;
		this.webSiteCode = webSiteCode;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_AUTH; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(uniqueId, false);
		request.WriteStdString(token, false);
		request.WriteStdString(webSiteCode, false);
	}
}
