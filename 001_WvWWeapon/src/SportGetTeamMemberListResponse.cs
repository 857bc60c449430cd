/// <summary>
/// Reads a team number and a 16-bit member count, then for each TeamMemberInfo a player number, a
/// name read with withZipped false, 16-bit job number and level, and a main-member flag.
/// </summary>
public class SportGetTeamMemberListResponse : ResponsePacket
{
	public int TeamNo;

	public SportDefine.TeamMemberInfo[] TeamMemberS;

	public SportGetTeamMemberListResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		TeamNo = response.ReadInt();
		TeamMemberS = new SportDefine.TeamMemberInfo[response.ReadShort()];
		for (int i = 0; i < TeamMemberS.Length; i++)
		{
			TeamMemberS[i].PlayerNo = response.ReadInt();
			TeamMemberS[i].Name = response.ReadStdString(withZipped: false);
			TeamMemberS[i].JobNo = response.ReadShort();
			TeamMemberS[i].Lv = response.ReadShort();
			TeamMemberS[i].IsMainMember = response.ReadBool();
		}
		return true;
	}
}
