/// <summary>
/// Reads a 32-bit result into a plain int, which is 0 until a reply has been read.
/// </summary>
public class PartyTakeupAllChannelResponse : ResponsePacket
{
    public int result;

    public PartyTakeupAllChannelResponse()
    {
        result = 0;
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = response.ReadInt();
        return true;
    }
}
