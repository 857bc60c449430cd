/// <summary>
/// The teams entered in a sport: the sport, then a short count of teams, each with its name,
/// guild, entry and leader.
/// </summary>
public class SportGetTeamListResponse : ResponsePacket
{
	public int SportNo;

	public SportDefine.SportTeamInfo[] InfoS = new SportDefine.SportTeamInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		SportNo = response.ReadInt();
		InfoS = new SportDefine.SportTeamInfo[response.ReadShortAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].TeamNo = response.ReadInt();
			InfoS[i].TeamName = response.ReadStdString();
			InfoS[i].GuildNo = response.ReadInt();
			InfoS[i].EntrySportNo = response.ReadInt();
			InfoS[i].LeaderPlayerNo = response.ReadInt();
			InfoS[i].LeaderPlayerName = response.ReadStdString();
			InfoS[i].LeaderPlayerJob = response.ReadShort();
			InfoS[i].LeaderPlayerLv = response.ReadShort();
		}
		return true;
	}
}
