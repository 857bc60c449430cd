/// <summary>
/// Reads a Gv ranking as a short count of entries, each holding points, a character number and a
/// name.
/// </summary>
public class LeagueGvRankingResponse : ResponsePacket
{
	public PvpTotalRanking[] infoS = new PvpTotalRanking[0];

	public LeagueGvRankingResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.infoS = new PvpTotalRanking[response.ReadShortAsInt()];
		for (int i = 0; i < this.infoS.Length; i++)
		{
			PvpTotalRanking pvpTotalRanking = default(PvpTotalRanking);
			pvpTotalRanking.pvp_point = response.ReadInt();
			pvpTotalRanking.character_no = response.ReadInt();
			pvpTotalRanking.name = response.ReadStdString(false);
			// Every entry is marked league_response, while fields not sent, such as job and level,
			// keep their defaults.
			pvpTotalRanking.league_response = true;
			this.infoS[i] = pvpTotalRanking;
		}
		return true;
	}
}
