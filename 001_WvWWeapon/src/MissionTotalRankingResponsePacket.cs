/// <summary>
/// Parses one kind of ranking, chosen by a leading type byte: 1 fills single_dataS, 2 fills
/// party_dataS and 3 fills guild_dataS. Only the matching array is replaced, and the other two keep
/// what they held, empty on a fresh instance. Any other type byte reads nothing more, and the
/// method still returns true.
/// </summary>
public class MissionTotalRankingResponsePacket : ResponsePacket
{
    public MissionTotalRankingGuild[] guild_dataS;
    public MissionTotalRankingSingle[] single_dataS;
    public MissionTotalRankingParty[] party_dataS;

    public MissionTotalRankingResponsePacket()
    {
        guild_dataS  = new MissionTotalRankingGuild[0];
        single_dataS = new MissionTotalRankingSingle[0];
        party_dataS  = new MissionTotalRankingParty[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        byte list_type = response.ReadByte();

        // Single-player entries hold a clear time, a job byte, a 16-bit level, a character number
        // and a name, read in that order.
        if( list_type == 1 )
        {
            int single_num	= response.ReadShortAsInt();
            single_dataS 	= new MissionTotalRankingSingle[single_num];

            for(int i = 0; i < single_dataS.Length; i++)
            {
                single_dataS[i].clear_time_ms = response.ReadInt();
                single_dataS[i].job_no        = response.ReadByteAsInt();
                single_dataS[i].level         = response.ReadShortAsInt();
                single_dataS[i].character_no  = response.ReadInt();
                single_dataS[i].name          = response.ReadStdString();
            }
        }

        // Party entries contain a nested one-byte member count. A party of 4 reads its clear time
        // and then 4 groups of job, level, character number and name.
        if( list_type == 2 )
        {
            int party_num = response.ReadShortAsInt();
            party_dataS   = new MissionTotalRankingParty[party_num];

            for(int i = 0; i < party_dataS.Length; i++)
            {
                party_dataS[i].clear_time_ms = response.ReadInt();
                // Each party has its own member array, sized by this byte.
                party_dataS[i].memberS       = new MissionTotalRankingParty.Info[response.ReadByteAsInt()];

                for( int j = 0; j < party_dataS[i].memberS.Length; j++ )
                {
                    party_dataS[i].memberS[j].job_no         = response.ReadByteAsInt();
                    party_dataS[i].memberS[j].level          = response.ReadShortAsInt();
                    party_dataS[i].memberS[j].character_no   = response.ReadInt();
                    party_dataS[i].memberS[j].name           = response.ReadStdString();
                }
            }
        }

        // Guild entries hold only a clear time, a guild number and a name, with no member list.
        if( list_type == 3 )
        {
            int guild_num = response.ReadShortAsInt();
            guild_dataS   = new MissionTotalRankingGuild[guild_num];

            for(int i = 0; i < guild_dataS.Length; i++)
            {
                guild_dataS[i].clear_time_ms = response.ReadInt();
                guild_dataS[i].guild_no      = response.ReadInt();
                guild_dataS[i].name          = response.ReadStdString();
            }
        }

        return true;
    }

}
