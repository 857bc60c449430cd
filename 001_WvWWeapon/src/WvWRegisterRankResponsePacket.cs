using UnityEngine;

/// <summary>
/// WvW終了時の成績を登録する
/// </summary>
public class WvWRegisterRankResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;

	/// <summary>
	/// This reply carries only the result code.
	/// </summary>
	public WvWRegisterRankResponsePacket() : base()
	{
	}
	
	/// <summary>
	/// 結果取得
	/// </summary>
	/// <returns>結果</returns>
	public ServerApiResult Result
	{
		get { return result; }
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The result is stored as-is and the reply is always reported as parsed.
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
