/// <summary>
/// Four reply parsers for the block list, reports and item locks. BlackListGetResponsePacket reads
/// a count-prefixed list of character number and name pairs. Then, only if bytes remain, it reads a
/// second pass with each entry's level and job in the same order. The other three classes each read
/// one 32-bit result code and cast it to ServerApiResult. Every ReadResponse here returns true once
/// its reads finish, whatever result value arrives.
/// </summary>
public class BlackListGetResponsePacket : ResponsePacket
{
    public BlackListElement[] infoS;

    public BlackListGetResponsePacket()
    {
        infoS = new BlackListElement[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        // A count of zero leaves an empty array and skips both loops.
        infoS = new BlackListElement[response.ReadShortAsInt()];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].charactor_no = response.ReadInt();
            infoS[i].name = response.ReadStdString();
        }

        // Older replies end after the names, and then level and job stay unset.
        if (response.EndOfStream() == false)
        {
            // 職業とレベルをreadしていく
            for (int i = 0; i < infoS.Length; i++)
            {
                // This pass walks the entries in the same order as the first loop, so index i here
                // matches the name read at index i.
                infoS[i].level = response.ReadShort();
                infoS[i].job_no = response.ReadByte();
            }
        }

        return true;
    }
}


public class BlackListChangeResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public BlackListChangeResponsePacket()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

public class BlackReportResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public BlackReportResponsePacket()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

public class ItemLockResponse : ResponsePacket
{
    public ServerApiResult result;

    public ItemLockResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
