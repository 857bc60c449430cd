/// <summary>
/// トータルポイントランキングイベントのランキング情報
/// </summary>
public class TotalPointRankingEventMyRankingDataResponse : ResponsePacket
{
	/// <summary>
	/// ランキング情報
	/// </summary>
	public TotalPointRankingEventRanking[]	dataS = new TotalPointRankingEventRanking[0];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TotalPointRankingEventMyRankingDataResponse() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The entry count is the first int in the stream, with no result code before it. Each
		// entry then takes two ints, a name read with ReadStdString(false) and two more ints, so
		// the field order here must match the server's layout exactly.
		this.dataS = new TotalPointRankingEventRanking[response.ReadInt()];
		for( int i = 0; i < this.dataS.Length; ++i )
		{
			this.dataS[i].accountNo		= response.ReadInt();
			this.dataS[i].characterNo	= response.ReadInt();
			this.dataS[i].characterName	= response.ReadStdString(false);
			this.dataS[i].rankingPoint	= response.ReadInt();
			this.dataS[i].rankingRank	= response.ReadInt();
		}
        
		// Returns true without any status check, since this response carries no result code.
		return true;
	}
}
