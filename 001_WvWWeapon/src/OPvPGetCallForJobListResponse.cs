/// <summary>
/// Parses a one-byte count of teams. Each team is read as a team number, team name, leader name and
/// member count into a new OfficialPvpTeamdata.
/// </summary>
public class OPvPGetCallForJobListResponse : ResponsePacket
{
	
	public OfficialPvpTeamdata[] infoS;

    public OPvPGetCallForJobListResponse()
    {
        infoS = new OfficialPvpTeamdata[0];
	}

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new OfficialPvpTeamdata[response.ReadByte()];
        for (int i = 0; i < infoS.Length; i++)
        {
			// This reply does not read fields such as leader_no and score.
			OfficialPvpTeamdata data = new OfficialPvpTeamdata();
			data.team_no = response.ReadInt();
			data.team_name = response.ReadStdString();
			data.leader_name = response.ReadStdString();
			data.member_num = response.ReadInt(); 

            infoS[i] = data;
        }

        return true;
	}
}
