public class AchiveAccountListResponse : ResponsePacket
{
    public AchieveClearInfo[] clearS;
    public AchieveStatus[] statusS;

    public AchiveAccountListResponse()
    {
        clearS = new AchieveClearInfo[0];
        statusS = new AchieveStatus[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        // Two lists follow in turn, each with its own count: cleared achievement numbers (each with
        // its reward-taken flag), then
        // progress values as 64-bit longs.
        clearS = new AchieveClearInfo[response.ReadShortAsInt()];
        for (int i = 0; i < clearS.Length; i++)
        {
            clearS[i].achive_no = response.ReadInt();
            clearS[i].gained = response.ReadBool();
        }

        statusS = new AchieveStatus[response.ReadShortAsInt()];
        for (int i = 0; i < statusS.Length; i++)
        {
            statusS[i].achive_no = response.ReadInt();
            statusS[i].value_a = response.ReadLongLong();
        }

        return true;
    }
}
