/// <summary>
/// Parses a one-byte count of open parties, each with a low seat part, a size, a one-byte level
/// range, a comment and a password. Optional trailing sections follow, each read only if bytes
/// remain and each covering every entry: leader number and name behind a flag, high seat parts,
/// 64-bit party number, reincarnation range, 16-bit level range and fighting-power range.
/// </summary>
public class PartyListAcceptResponse : ResponsePacket
{
    public PartyAcceptInfo[] infoS;

    public PartyListAcceptResponse()
    {
        infoS = new PartyAcceptInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        int num = response.ReadByte();

        infoS = new PartyAcceptInfo[num];
        for (int i = 0; i < num; i++)
        {
            PartyAcceptInfo townInfo	= new PartyAcceptInfo();

            townInfo.seatNo			= response.ReadSeatNoLo();
            townInfo.amount			= response.ReadByte();
            townInfo.minLv			= response.ReadByte();
            townInfo.maxLv			= response.ReadByte();
            townInfo.comment		= response.ReadStdString();
            townInfo.password		= response.ReadStdString();
            // This placeholder stays when the leader section is missing or its flag is false.
            townInfo.leader_name	= "????";

            infoS[i] = townInfo;
        }

        // The flag byte is used up even when it is false, and the later sections are read either
        // way.
        if (response.EndOfStream() == false && response.ReadBool() == true)
        {
            for (int i = 0; i < num; i++)
            {
                infoS[i].leader_no		= response.ReadInt();
                infoS[i].leader_name	= response.ReadStdString();
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].seatNo = response.ReadSeatNoHi(infoS[i].seatNo);
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].party_no = response.ReadLongLong();
            }
        }

        if( response.EndOfStream() == false )
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].minReincarnation = response.ReadByte();
                infoS[i].maxReincarnation = response.ReadByte();
            }
        }

        if( response.EndOfStream() == false )
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                // Replaces the one-byte levels from the first loop with 16-bit values, so a level
                // such as 300 can be carried.
                infoS[i].minLv = response.ReadShort();
                infoS[i].maxLv = response.ReadShort();
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                infoS[i].min_fighting_power = response.ReadInt();
                infoS[i].max_fighting_power = response.ReadInt();
            }
        }

        return true;
    }

}
