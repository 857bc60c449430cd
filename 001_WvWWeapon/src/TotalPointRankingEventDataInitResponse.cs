/// <summary>
/// トータルポイントランキングイベントのデータ初期化
/// </summary>
public class TotalPointRankingEventDataInitResponse : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult	result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TotalPointRankingEventDataInitResponse() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Only the result code is sent, and the reply is always reported as parsed.
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
