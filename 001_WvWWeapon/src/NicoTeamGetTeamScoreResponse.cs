using System;

/// <summary>
/// Pushed Nico event scores: seconds left and seconds to the start, then a byte count of teams
/// and each team's side and score.
/// </summary>
public class NicoTeamGetTeamScoreResponse : ResponsePacket
{
	public TimeSpan RestTime;

	public TimeSpan RestStartTime;

	public EventPacketDefine.NicoTeamScoreInfo[] InfoS = new EventPacketDefine.NicoTeamScoreInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		RestTime = TimeSpan.FromSeconds(response.ReadInt());
		RestStartTime = TimeSpan.FromSeconds(response.ReadInt());
		InfoS = new EventPacketDefine.NicoTeamScoreInfo[response.ReadByteAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].TeamType = (GameConstants.TeamType)response.ReadByteAsInt();
			InfoS[i].Score = response.ReadInt();
		}
		return true;
	}
}
