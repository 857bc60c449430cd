/// <summary>
/// The PvP total ranking: a short count, then each character's rank, point and name.
/// </summary>
public class PvpTotalRankingResponsePacket : ResponsePacket
{
	public PvpTotalRanking[] rankings = new PvpTotalRanking[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		rankings = new PvpTotalRanking[response.ReadShortAsInt()];
		for (int i = 0; i < rankings.Length; i++)
		{
			rankings[i].character_no = response.ReadInt();
			rankings[i].job_no = response.ReadByteAsInt();
			rankings[i].level = response.ReadShortAsInt();
			rankings[i].pvp_point = response.ReadInt();
			rankings[i].name = response.ReadStdString();
			rankings[i].rankingRank = response.ReadInt();
			rankings[i].sort_index = i;
		}
		return true;
	}
}
