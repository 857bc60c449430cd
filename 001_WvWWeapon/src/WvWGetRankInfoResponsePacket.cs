using System.Text;
using UnityEngine;

/// <summary>
/// 指定のランクの情報を取得する
/// </summary>
public class WvWGetRankInfoResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;
	/// <summary>
	/// ランクID
	/// </summary>
	private int rankId;
	/// <summary>
	/// プレイヤー撃破数
	/// </summary>
	private int defeatPlayerCount;
	/// <summary>
	/// オブジェクト破壊数
	/// </summary>
	private int destroyObeliskCount;
	/// <summary>
	/// コア破壊数
	/// </summary>
	private int destroyCoreCount;
	/// <summary>
	/// ランクを取得してからの経過時間
	/// </summary>
	private int playRankTime;

	/// <summary>
	/// Rank stats are filled only for an OK result with a body. The elapsed time is an optional
	/// tail.
	/// </summary>
	public WvWGetRankInfoResponsePacket() : base()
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
	/// ランクID取得
	/// </summary>
	/// <returns>ランクID</returns>
	public int RankId
	{
		get { return rankId; }
	}
	/// <summary>
	/// プレイヤー撃破数 取得
	/// </summary>
	/// <returns>プレイヤー撃破数</returns>
	public int DefeatPlayerCount
	{
		get { return defeatPlayerCount; }
	}
	/// <summary>
	/// オブジェクト破壊数取得
	/// </summary>
	/// <returns>オブジェクト破壊数</returns>
	public int DestroyObeliskCount
	{
		get { return destroyObeliskCount; }
	}
	/// <summary>
	/// コア破壊数取得
	/// </summary>
	/// <returns>コア破壊数</returns>
	public int DestroyCoreCount
	{
		get { return destroyCoreCount; }
	}
    /// <summary>
    /// WvWバトル
    /// ランクを取得してからの経過時間
    /// </summary>
    public int PlayRankTime
    {
        get { return playRankTime; }
    }

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();

		// For a non-OK result, the four stat fields are skipped entirely and keep their previous
		// values.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{	//結果OKの場合はランクIDが乗ってくる
			// Even an OK reply may omit the stats, leaving them at 0.
			if (response.EndOfStream() == false)
			{
				rankId = response.ReadInt();
				defeatPlayerCount = response.ReadInt();
				destroyObeliskCount = response.ReadInt();
				destroyCoreCount = response.ReadInt();
			}
		}
        // The elapsed time is checked outside the OK branch. A non-OK reply with exactly four
        // trailing bytes still sets it.
        if( response.EndOfStream() == false )
        {
            this.playRankTime = response.ReadInt();            
        }
		return true;
	}
	/// <summary>
	/// デバッグログメッセージ取得
	/// </summary>
	public override string ToString()
	{
		// The full stats are formatted only when the result is OK. Otherwise only the code is
		// printed.
		if (Result == ServerApiResult.GAMEAPIRESULT_OK)
			return new StringBuilder().Append("Result:").Append(Result).Append(" rankId:").Append(RankId).Append(" defeatPlayerCount:").Append(
				DefeatPlayerCount).Append(
				" destroyObeliskCount:").Append(DestroyObeliskCount).Append(
					" destroyCoreCount:").Append(DestroyCoreCount).Append(" play_rank_time:").Append(PlayRankTime).ToString();
		else
			return "Result:" + result;
	}
}
