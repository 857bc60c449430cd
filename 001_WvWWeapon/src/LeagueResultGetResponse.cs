/// <summary>
/// Reads league match history: free death match play count and a list of per-match ranks, team
/// death match totals, and, if bytes remain, eight rank match counters.
/// </summary>
public class LeagueResultGetResponse : ResponsePacket
{
	public int freeDeathMatchTotalPlay;

	public int[] freeDeathMatchMatchRankS;

	public int teamDeathMatchTotalPlay;

	public int teamDeathMatchWin;

	public int teamDeathMatchLose;

	public int rankMatchTotalTotalPlay;

	public int rankMatchTotalWin;

	public int rankMatchTotalLose;

	public int rankMatchTotalDraw;

	public int rankMatchSeasonTotalPlay;

	public int rankMatchSeasonWin;

	public int rankMatchSeasonLose;

	public int rankMatchSeasonDraw;

	public LeagueResultGetResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.freeDeathMatchTotalPlay = response.ReadInt();
		// The rank list length is a short, and each element is a 4-byte rank.
		this.freeDeathMatchMatchRankS = new int[response.ReadShortAsInt()];
		for (int i = 0; i < this.freeDeathMatchMatchRankS.Length; i++)
		{
			this.freeDeathMatchMatchRankS[i] = response.ReadInt();
		}
		this.teamDeathMatchTotalPlay = response.ReadInt();
		this.teamDeathMatchWin = response.ReadInt();
		this.teamDeathMatchLose = response.ReadInt();
		// All eight rank match counters are present or none are; without them they stay 0.
		if (!response.EndOfStream())
		{
			this.rankMatchTotalTotalPlay = response.ReadInt();
			this.rankMatchTotalWin = response.ReadInt();
			this.rankMatchTotalLose = response.ReadInt();
			this.rankMatchTotalDraw = response.ReadInt();
			this.rankMatchSeasonTotalPlay = response.ReadInt();
			this.rankMatchSeasonWin = response.ReadInt();
			this.rankMatchSeasonLose = response.ReadInt();
			this.rankMatchSeasonDraw = response.ReadInt();
		}
		return true;
	}
}
