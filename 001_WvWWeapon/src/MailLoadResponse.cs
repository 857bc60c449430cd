/// <summary>
/// Parses one page of mail for a single group. A group byte and an entry count come first. Each
/// entry then has a number, a sender, a compressed message, a protect flag and an optional attached
/// item. Four trailing sections follow, each read only if bytes remain and each covering every
/// entry in order: title and read flag, then creation time with a source item number, then a
/// multi-post flag, and last the rest-exists flag.
/// </summary>
public class MailLoadResponse : ResponsePacket
{
    public MailGroup group;
    public bool isRestExist;

    public MailInfo[] infoS;

    public MailLoadResponse()
    {
        infoS = new MailInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        group = (MailGroup)response.ReadByteAsInt();
        infoS = new MailInfo[response.ReadShortAsInt()];

        for (int i = 0; i < infoS.Length; i++)
        {
            // The group is read once and copied into every entry.
            infoS[i].group = group;
            infoS[i].mail_no = response.ReadLongLong();
            infoS[i].player_no = response.ReadInt();
            infoS[i].player_name = response.ReadStdString();
            infoS[i].messsage = response.ReadStdString(withZipped: true);
            infoS[i].protected_flg = response.ReadBool();

            // A false flag skips both item fields, which then keep their defaults.
            if (response.ReadBool())
            {
                infoS[i].appended_item_no = response.ReadInt();
                infoS[i].appended_item_count = response.ReadShortAsInt();
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].title = response.ReadStdString();
                infoS[i].is_already_read = response.ReadBool();
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                long num = response.ReadLongLong();

                // Positive values are Unix milliseconds. Zero or negative values take the else
                // branch.
                if (num > 0)
                {
                    infoS[i].create_time = CommonUtilBase.UnixTimeStampToDateTime_msec(num);
                }
                else
                {
                    // 抜けてるとき用
                    infoS[i].create_time = default(System.DateTime);
                }
                infoS[i].src_append_item_no = response.ReadInt();
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].multi_post_flg = response.ReadBool();
            }
        }

        if (response.EndOfStream() == false)
        {
            isRestExist = response.ReadBool();
        }

        return true;
    }


}
