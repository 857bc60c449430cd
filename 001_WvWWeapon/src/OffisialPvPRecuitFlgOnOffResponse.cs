/// <summary>
/// Reads one 32-bit result code from the reply and casts it to ServerApiResult.
/// </summary>
public class OffisialPvPRecuitFlgOnOffResponse : ResponsePacket
{
    public ServerApiResult result;

    public OffisialPvPRecuitFlgOnOffResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
