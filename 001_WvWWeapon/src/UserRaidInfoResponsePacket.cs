/// <summary>
/// USER RAID情報を取得する
/// </summary>
public class UserRaidInfoResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult	result;
	/// <summary>
	/// 表示するボスMOB No
	/// </summary>
    public int bossMobNo;
    /// <summary>
    /// ボスの残りHP割合(0~1)
    /// </summary>
    public float restHpRate;
    /// <summary>
    /// ユーザーレイドで実行中の内部タイマーの残り時間
    /// </summary>
    public System.TimeSpan restTime;
    /// <summary>
    /// 1スタートのレイドの受付位置
    /// </summary>
    public int receptionIndex;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserRaidInfoResponsePacket() : base()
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
		// 表示するボスMOB No
		this.bossMobNo = response.ReadInt();
        // ボスの残りHP割合(0~1)
        this.restHpRate = response.ReadFloat();
        // ユーザーレイドで実行中の内部タイマーの残り時間
        this.restTime = System.TimeSpan.FromSeconds(response.ReadInt());
        // 1スタートのレイドの受付位置
        this.receptionIndex = response.ReadInt();
		// 成功
		return true;
	}
}
