/// <summary>
/// USER RAIDバトル開始を要求する
/// </summary>
public class UserRaidStartUIDResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult	result;
    /// <summary>
    /// レイドバトル識別用のUID
    /// </summary>
    public int raid_uid;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserRaidStartUIDResponsePacket() : base()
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
        // レイドバトル識別用のUID
        this.raid_uid = response.ReadInt();
		// 成功
		return true;
	}
}
