/// <summary>
/// One row of the defense ranking.
/// </summary>
public struct DefenseRanking
{
	public struct CharaInfo
	{
		public int character_no;
		public int job_no;
		public int level;
		public string name;
	}

	public CharaInfo firstCharaInfo;
	public int score;
	public int rankingRank;
	public int dataNo;
}
