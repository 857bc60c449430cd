/// <summary>
/// トータルポイントランキングイベントのランキング情報
/// </summary>
public class TotalPointRankingEventRankingResponse : ResponsePacket
{
	/// <summary>
	/// ランキング情報
	/// </summary>
	public TotalPointRankingEventRanking[]	dataS = new TotalPointRankingEventRanking[0];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TotalPointRankingEventRankingResponse() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Same wire layout as the my-ranking response: an int count, then for each entry the
		// account number, character number, a name read with ReadStdString(false), ranking point
		// and rank.
		this.dataS = new TotalPointRankingEventRanking[response.ReadInt()];
		for( int i = 0; i < this.dataS.Length; ++i )
		{
			this.dataS[i].accountNo		= response.ReadInt();
			this.dataS[i].characterNo	= response.ReadInt();
			this.dataS[i].characterName	= response.ReadStdString(false);
			this.dataS[i].rankingPoint	= response.ReadInt();
			this.dataS[i].rankingRank	= response.ReadInt();
		}
        
		// Because no result code comes before the list, an empty ranking arrives as a count of
		// zero and yields an empty dataS.
		return true;
	}
}
