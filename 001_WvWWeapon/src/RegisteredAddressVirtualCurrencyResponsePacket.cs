using UnityEngine;
/// <summary>
/// 物販イベント用登録済みメールアドレスを取得する
/// </summary>
public class RegisteredAddressVirtualCurrencyResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;

	/// <summary>
	/// アドレス 
	/// </summary>
	string address;

	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RegisteredAddressVirtualCurrencyResponsePacket() : base()
	{
	}
	
	/// <summary>
	/// 結果取得
	/// </summary>
	/// <returns>結果</returns>
	public ServerApiResult Result
	{
		// Callers should check this before trusting Address.
		get { return result; }
	}
	
	/// <summary>
	/// アドレス取得
	/// </summary>
	/// <returns>アドレス</returns>
	public string Address
	{
		// This is read with true, like the other strings in the virtual-currency packets.
		get { return address; }
	}


	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// The address is read even when the result is not OK. The server is expected to always
		// send the string.
		address = response.ReadStdString(true);
		return true;
	}
}
