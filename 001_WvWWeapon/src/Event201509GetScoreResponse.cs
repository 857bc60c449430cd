using System;

/// <summary>
/// The character's 2015-09 event score: the result, then kills, rank, players left, the phase and the times left to the start and the next phase.
/// </summary>
public class Event201509GetScoreResponse : ResponsePacket
{
	public struct Info
	{
		public int kill_cnt;
		public int rank;
		public int rest_player_num;
		public int now_phase;
	}

	public ServerApiResult result;

	public Info info;

	public TimeSpan StartRestTime;

	public TimeSpan NextPhaseRestTime;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			info.kill_cnt = response.ReadInt();
			info.rank = response.ReadInt();
			info.rest_player_num = response.ReadInt();
			info.now_phase = response.ReadInt();
			StartRestTime = TimeSpan.FromSeconds(response.ReadInt());
			NextPhaseRestTime = TimeSpan.FromSeconds(response.ReadInt());
		}
		return true;
	}
}
