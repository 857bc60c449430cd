using System;

/// <summary>
/// The alliance's ASF guild battle score: cores broken, rank, leading guild, and the seconds
/// until the battle starts and until it ends.
/// </summary>
public class AsfGuildBattleGetScoreResponsePacket : ResponsePacket
{
	public int totalCoreKill;

	public int rank;

	public string leaderGuildName = string.Empty;

	public TimeSpan startRestTime;

	public TimeSpan restTime;

	public override bool ReadResponse(BinaryInputStream response)
	{
		totalCoreKill = response.ReadInt();
		rank = response.ReadInt();
		leaderGuildName = response.ReadStdString();
		startRestTime = TimeSpan.FromSeconds(response.ReadInt());
		restTime = TimeSpan.FromSeconds(response.ReadInt());
		return true;
	}
}
