/// <summary>
/// Reads one byte as the result and casts it to PacketResult, unlike the replies here that read a
/// 32-bit ServerApiResult.
/// </summary>
public class CharaDelResponse : ResponsePacket
{
    public PacketResult result;

    public CharaDelResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (PacketResult)response.ReadByte();
        return true;
    }
}
