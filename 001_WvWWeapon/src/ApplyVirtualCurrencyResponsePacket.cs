/// <summary>
/// 仮想通貨の獲得を申請する
/// </summary>
public class ApplyVirtualCurrencyResponsePacket : ResponsePacket
{

	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ApplyVirtualCurrencyResponsePacket() : base()
	{
	}
	
	/// <summary>
	/// 結果取得
	/// </summary>
	/// <returns>結果</returns>
	public ServerApiResult Result
	{
		// This is the only data in the reply.
		get { return result; }
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The reply is reported as parsed whatever the result code is.
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
