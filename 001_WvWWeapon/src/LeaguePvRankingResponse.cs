/// <summary>
/// Reads the league Pv ranking: a short count of entries with points, character, job, level, name
/// and league rank. An optional trailing block then supplies one more int per entry.
/// </summary>
public class LeaguePvRankingResponse : ResponsePacket
{
	public PvpTotalRanking[] infoS = new PvpTotalRanking[0];

	public LeaguePvRankingResponse()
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
			pvpTotalRanking.job_no = response.ReadByteAsInt();
			pvpTotalRanking.level = response.ReadShortAsInt();
			pvpTotalRanking.name = response.ReadStdString(false);
			pvpTotalRanking.league_rank = response.ReadInt();
			pvpTotalRanking.league_response = true;
			// sort_index records the wire position, so entry 0 gets 0 and later sorting can still
			// recover the order sent.
			pvpTotalRanking.sort_index = i;
			this.infoS[i] = pvpTotalRanking;
		}
		// If present, this block must hold exactly one int per entry read above, in the same
		// order.
		if (!response.EndOfStream())
		{
			for (int j = 0; j < this.infoS.Length; j++)
			{
				this.infoS[j].league_RankingRank = response.ReadInt();
			}
		}
		return true;
	}
}
