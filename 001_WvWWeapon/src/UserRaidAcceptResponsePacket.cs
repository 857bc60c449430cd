/// <summary>
/// ユーザーレイド受付リクエスト
/// </summary>
public class UserRaidAcceptResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult	result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserRaidAcceptResponsePacket() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// 結果コード
		this.result = (ServerApiResult)response.ReadInt();
		// 成功
		return true;
	}
}
