/// <summary>
/// The teams of the character's friends in the official tournament: a byte count, then each team
/// as OPvPGetCallForJobListResponse sends it.
/// </summary>
public class OPvPFriendTeamInfoResponse : ResponsePacket
{
	public OfficialPvpTeamdata[] infos = new OfficialPvpTeamdata[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infos = new OfficialPvpTeamdata[response.ReadByteAsInt()];
		for (int i = 0; i < infos.Length; i++)
		{
			infos[i].team_no = response.ReadInt();
			infos[i].team_name = response.ReadStdString();
			infos[i].leader_name = response.ReadStdString();
			infos[i].member_num = response.ReadInt();
		}
		return true;
	}
}
