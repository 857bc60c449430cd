/// <summary>
/// Reads one 32-bit result code and casts it to ServerApiResult.
/// </summary>
public class MailModifyResponse : ResponsePacket
{
    public ServerApiResult result;

    public MailModifyResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
