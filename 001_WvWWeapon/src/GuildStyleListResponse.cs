/// <summary>
/// Reads a result code, then a count-prefixed list of styles, each with a remaining time and a
/// cancel flag. Only if bytes remain does it read a second count-prefixed list of style numbers
/// with their experience values.
/// </summary>
public class GuildStyleListResponse : ResponsePacket
{
    public ServerApiResult result;
    public GuildStyleEnableInfo[] infoS;
    public GuildStyleStatusInfo[] status_infoS;
    public GuildStyleListResponse()
    {
        infoS  = new GuildStyleEnableInfo[0];
        status_infoS = new GuildStyleStatusInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        int styleCount = response.ReadShortAsInt();
        infoS = new GuildStyleEnableInfo[styleCount];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].style_no  = response.ReadInt();
            // The 64-bit millisecond value becomes an absolute local time at parse time, so 60000
            // gives one minute after now.
            infoS[i].rest_time = System.DateTime.Now.AddMilliseconds(response.ReadLongLong());
            infoS[i].isCancel  = response.ReadBool();
        }

        // Without this section, status_infoS keeps the array it held before, which is empty on a
        // fresh instance.
        if (response.EndOfStream() == false)
        {
            // ユーザーが所持する称号リスト
            int statusCount = response.ReadShortAsInt();
            status_infoS = new GuildStyleStatusInfo[statusCount];

            for (int i = 0; i < status_infoS.Length; i++)
            {
                status_infoS[i].style_no = response.ReadInt();
                status_infoS[i].exp      = response.ReadInt();
            }
        }

        return true;
    }
}
