/// <summary>
/// Parses guild messages: each entry has a character number, a name and a compressed message body.
/// Two optional sections follow, each read only when bytes remain: a timestamp for each entry, then
/// a more-pages flag.
/// </summary>
public class GuildMessageListResponse : ResponsePacket
{
    public bool isNext;

    public GuildMessageElement[] infoS;

    public GuildMessageListResponse()
    {
        infoS = new GuildMessageElement[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new GuildMessageElement[response.ReadShortAsInt()];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].charactor_no = response.ReadInt();
            infoS[i].name = response.ReadStdString();
            infoS[i].message = response.ReadStdString(withZipped: true);
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                long num = response.ReadLongLong();

                // Positive values are Unix milliseconds. Zero or a negative value gives
                // default(DateTime).
                if (num > 0)
                {
                    infoS[i].update_date = CommonUtilBase.UnixTimeStampToDateTime_msec(num);
                }
                else
                {
                    infoS[i].update_date = default(System.DateTime);
                }
            }

        }

        if (response.EndOfStream() == false)
        {
            // If the reply ends before this flag, isNext keeps its previous value, which is false
            // on a fresh instance.
            isNext = response.ReadBool();
        }

        return true;
    }
}
