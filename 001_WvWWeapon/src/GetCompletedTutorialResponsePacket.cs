/// <summary>
/// チュートリアルクリア情報を取得する
/// </summary>
public class GetCompletedTutorialResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;
	/// <summary>
	/// 総合チュートリアル完了時間
	/// </summary>
	private string completedTutorialTime;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GetCompletedTutorialResponsePacket() : base()
	{
	}
	/// <summary>
	/// 結果取得
	/// </summary>
	/// <returns>結果</returns>
	public ServerApiResult Result
	{
		// This is read-only. The value is set only by ReadResponse.
		get { return result; }
	}

	/// <summary>
	/// 総合チュートリアル完了時間
	/// </summary>
	public string CompletedTutorialTime
	{
		get { return completedTutorialTime; }
	}
	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// The time is kept as the raw string sent by the server. No parsing is done here, so
		// callers must parse the format themselves.
		completedTutorialTime = response.ReadStdString(false); 
		return true;
	}
}
