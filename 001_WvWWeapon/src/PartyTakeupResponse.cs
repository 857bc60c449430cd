/// <summary>
/// Reads a 32-bit result into a plain int, which starts at 0.
/// </summary>
public class PartyTakeupResponse : ResponsePacket
{
    public int result;

    public PartyTakeupResponse()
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
