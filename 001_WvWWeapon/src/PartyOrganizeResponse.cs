/// <summary>
/// Reads a single byte as the result into a plain int, which is 0 until a reply has been read.
/// </summary>
public class PartyOrganizeResponse : ResponsePacket
{
    public int result;

    public PartyOrganizeResponse()
    {
        result = 0;
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = response.ReadByte();
        return true;
    }
}
