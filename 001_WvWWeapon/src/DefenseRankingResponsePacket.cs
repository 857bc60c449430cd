/// <summary>
/// Parses a ranking list. A short count is followed by that many entries, each a first-character
/// record plus score, rank and data number. Then an optional section for the caller's own entry and
/// an optional best score follow, each read only if bytes remain.
/// </summary>
public class DefenseRankingResponsePacket : ResponsePacket
{
	public bool isExistMyRankData;

	public DefenseRanking[] dataS = new DefenseRanking[0];

	public DefenseRanking myRankData;

	public int bestScore;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.dataS = new DefenseRanking[response.ReadShortAsInt()];
		for (int i = 0; i < this.dataS.Length; i++)
		{
			this.dataS[i].firstCharaInfo.character_no = response.ReadInt();
			this.dataS[i].firstCharaInfo.job_no = response.ReadByteAsInt();
			this.dataS[i].firstCharaInfo.level = response.ReadShortAsInt();
			this.dataS[i].firstCharaInfo.name = response.ReadStdString(false);
			this.dataS[i].score = response.ReadInt();
			this.dataS[i].rankingRank = response.ReadInt();
			this.dataS[i].dataNo = response.ReadInt();
		}
		// The existence flag and the caller's record are read together. The record is read even
		// when the flag is false, so the flag, not the fields, tells whether it is meaningful.
		if (!response.EndOfStream())
		{
			this.isExistMyRankData = response.ReadBool();
			this.myRankData.firstCharaInfo.character_no = response.ReadInt();
			this.myRankData.firstCharaInfo.job_no = response.ReadByteAsInt();
			this.myRankData.firstCharaInfo.level = response.ReadShortAsInt();
			this.myRankData.firstCharaInfo.name = response.ReadStdString(false);
			this.myRankData.score = response.ReadInt();
			this.myRankData.rankingRank = response.ReadInt();
			this.myRankData.dataNo = response.ReadInt();
		}
		// Stays 0 when the reply ends before this value.
		if (!response.EndOfStream())
		{
			this.bestScore = response.ReadInt();
		}
		return true;
	}
}
