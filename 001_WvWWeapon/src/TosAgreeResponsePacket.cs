/// <summary>
/// 利用規約に同意しパスをとる
/// </summary>
public class TosAgreeResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TosAgreeResponsePacket()
		: base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool
	ReadResponse( BinaryInputStream response )
	{
		// 結果コード
		this.result = (ServerApiResult)response.ReadInt();
		// 成功
		return true;
	}
}
