/// <summary>
/// The teams of the Nico event: a byte count, then each team's side, name, score and icon; then
/// the seconds left in the game and the seconds until it starts.
/// </summary>
public class NicoTeamGetTeamDetailResponse : ResponsePacket
{
	public EventPacketDefine.NicoTeamDetailInfo[] InfoS = new EventPacketDefine.NicoTeamDetailInfo[0];
	public System.TimeSpan RestTime;
	public System.TimeSpan RestStartTime;

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new EventPacketDefine.NicoTeamDetailInfo[response.ReadByteAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].TeamType = (GameConstants.TeamType)response.ReadByteAsInt();
			InfoS[i].Name = response.ReadStdString();
			InfoS[i].Score = response.ReadInt();
			InfoS[i].ViewIconPath = response.ReadStdString();
		}
		RestTime = System.TimeSpan.FromSeconds(response.ReadInt());
		RestStartTime = System.TimeSpan.FromSeconds(response.ReadInt());
		return true;
	}
}
