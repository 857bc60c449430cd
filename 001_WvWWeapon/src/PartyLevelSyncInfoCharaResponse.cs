/// <summary>
/// Reads a 32-bit result code and then one boolean, in that order. Callers get both only through
/// read-only getters.
/// </summary>
public class PartyLevelSyncInfoCharaResponse : ResponsePacket
{
    // 結果
    private ServerApiResult result;
    public ServerApiResult Result
    {
        get { return result; }
    }

    // ステータス補正がかかっているかどうか
    private bool isStatusCorrect;
    public bool IsStatusCorrect
    {
        get { return isStatusCorrect; }
    }

    public PartyLevelSyncInfoCharaResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        isStatusCorrect = response.ReadBool();
        return true;
    }
}
