/// <summary>
/// The members of an official PvP team: a byte count, then each member's number, name, level
/// and job.
/// </summary>
public class OPvPTeamMemberInfoResponse : ResponsePacket
{
	public OfficialPvPteamMemberData[] infoS = new OfficialPvPteamMemberData[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new OfficialPvPteamMemberData[response.ReadByteAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].char_no = response.ReadInt();
			infoS[i].charName = response.ReadStdString();
			infoS[i].level = response.ReadShortAsInt();
			infoS[i].featureNo = response.ReadInt();
		}
		return true;
	}
}
