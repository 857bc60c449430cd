/// <summary>
/// Reads one 32-bit result code and casts it to ServerApiResult.
/// </summary>
public class GuildStyleUseResponse : ResponsePacket
{
    public ServerApiResult result;

    public GuildStyleUseResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
