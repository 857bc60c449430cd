/// <summary>
/// Parses a party snapshot. It reads the leader and own player numbers, a one-byte member count,
/// and for each member a number, low seat part, name, job, level and HP/MP bytes. Optional trailing
/// sections follow, each read only if bytes remain: login state and channel, party type, high seat
/// parts, a 64-bit party id and a status byte for each member. leaderInfo is then chosen by
/// matching the leader number.
/// </summary>
public class PartyInfoResponse : ResponsePacket
{
    public PartyMemberInfo leaderInfo;
    public PartyMemberInfo[] memberInfoS;
    public int party_type;
    public long party_id = 0;

    public PartyInfoResponse()
    {
        memberInfoS	= new PartyMemberInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        int leaderNo = response.ReadInt();
        int myNo = response.ReadInt();

        // 人数
        int num = response.ReadByte();

        memberInfoS = new PartyMemberInfo[num];
        leaderInfo = new PartyMemberInfo();

        for (int i = 0; i < num; i++)
        {
            PartyMemberInfo cell = new PartyMemberInfo();
            cell.playerNo   = response.ReadInt();
            cell.seatNo     = response.ReadSeatNoLo();
            cell.name       = response.ReadStdString();
            cell.jobNo      = response.ReadInt();
            cell.lv         = response.ReadInt();
            // These bytes are percentages, so 75 becomes 0.75.
            cell.hpRate     = response.ReadByte() / 100.0f;
            cell.mpRate     = response.ReadByte() / 100.0f;

            memberInfoS[i]	= cell;
        }

        // The flag byte is used up even when it is false. A false flag skips both login sections,
        // but the later sections are still read.
        if (response.EndOfStream() == false && response.ReadBool() == true)
        {
            for (int i = 0; i < num; i++)
            {
                PartyMemberInfo cell = memberInfoS[i];

                cell.logined = response.ReadBool();
                memberInfoS[i] = cell;
            }

            if (response.EndOfStream() == false)
            {
                for (int i = 0; i < num; i++)
                {
                    PartyMemberInfo cell = memberInfoS[i];

                    cell.login_channel = (int)response.ReadByte();
                    memberInfoS[i] = cell;
                }
            }
        }

        if (response.EndOfStream() == false)
        {
            party_type = response.ReadInt();
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < memberInfoS.Length; i++)
            {
                // Takes the low part from the first loop as input.
                memberInfoS[i].seatNo = response.ReadSeatNoHi(memberInfoS[i].seatNo);
            }
        }

        // パーティーID追加
        if (response.EndOfStream() == false)
        {
            party_id = response.ReadLongLong();
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < num; i++)
            {
                // This is checked for each member, so a reply that ends partway leaves the
                // remaining members at their default status.
                if (response.EndOfStream() == false)
                {
                    memberInfoS[i].autohunt_status = response.ReadByte();
                }
            }
        }

        // リーダーを取る
        for (int i = 0; i < num; i++)
        {
            PartyMemberInfo pt = memberInfoS[i];
            // If no member matches, leaderInfo stays the empty PartyMemberInfo created above. If
            // several match, the last one wins.
            if (leaderNo == pt.playerNo)
            {
                leaderInfo = pt;
            }
        }

        return true;
    }

}
