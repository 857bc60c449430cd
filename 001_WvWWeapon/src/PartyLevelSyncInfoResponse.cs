/// <summary>
/// Reads a 32-bit result code followed by one boolean, in that order. Both are exposed only through
/// read-only getters.
/// </summary>
public class PartyLevelSyncInfoResponse : ResponsePacket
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

    public PartyLevelSyncInfoResponse()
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
