/// <summary>
/// Reads one 32-bit result code and casts it to ServerApiResult.
/// </summary>
public class OPvPAppResponse : ResponsePacket
{
    public ServerApiResult result;

    public OPvPAppResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
