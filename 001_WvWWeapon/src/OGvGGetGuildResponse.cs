/// <summary>
/// The guild's team in the official tournament: number, name, leader, scores and members.
/// </summary>
public class OGvGGetGuildResponse : ResponsePacket
{
	public OfficialPvpTeamdata data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		data.team_no = response.ReadInt();
		data.team_name = response.ReadStdString();
		data.leader_no = response.ReadInt();
		data.leader_name = response.ReadStdString();
		data.score = response.ReadInt();
		data.final_score = response.ReadInt();
		data.member_num = response.ReadInt();
		data.rec_flg = response.ReadInt();
		return true;
	}
}
