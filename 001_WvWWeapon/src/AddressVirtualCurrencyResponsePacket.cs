using UnityEngine;
/// <summary>
/// 物販イベント用メールアドレスを登録する
/// </summary>
public class AddressVirtualCurrencyResponsePacket : ResponsePacket
{

	/// <summary>
	/// 結果コード
	/// </summary>

	private ServerApiResult result;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AddressVirtualCurrencyResponsePacket() : base()
	{
	}
	
	/// <summary>
	/// 結果取得
	/// </summary>
	/// <returns>結果</returns>
	public ServerApiResult Result
	{
		// The address reply carries only a result code.
		get { return result; }
	}
	
	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The code is stored unchecked. Callers decide what a non-OK value means.
		result = (ServerApiResult)response.ReadInt();

		return true;
	}
}
