/// <summary>
/// Reads a single team record field by field: team number, team name, leader number, leader name,
/// score, final score, member count and rec_flg, each number a 32-bit int.
/// </summary>
public class OffisialPvPGetTeaminfoResponse : ResponsePacket
{
	
	public OfficialPvpTeamdata infoS;
	public bool exist_repeat;

    public OffisialPvPGetTeaminfoResponse()
    {
	}

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
		// infoS is null until this runs, because the constructor does not create it.
		infoS = new OfficialPvpTeamdata();
		infoS.team_no = response.ReadInt();
		infoS.team_name = response.ReadStdString();
		infoS.leader_no = response.ReadInt();
		infoS.leader_name = response.ReadStdString();
		infoS.score = response.ReadInt();
		infoS.final_score = response.ReadInt();
		infoS.member_num = response.ReadInt();
		infoS.rec_flg = response.ReadInt();

        return true;
	}
}
