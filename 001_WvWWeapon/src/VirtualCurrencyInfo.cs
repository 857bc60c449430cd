/// <summary>
/// An immutable entry of the virtual-currency list. Fields are set only through the constructor.
/// </summary>
public struct VirtualCurrencyInfo
{
	/// <summary>
	/// 物販イベント用 イベント番号
	/// </summary>
	public readonly int eventNo;

	/// <summary>
	/// 物販情報 アカウントナンバー
	/// </summary>
	public readonly int accountNo;

	/// <summary>
	/// 物販情報 キャラクターナンバー
	/// </summary>
	public readonly int characterNo;

	/// <summary>
	/// 物販情報 獲得申請可能数
	/// </summary>
	public readonly int applyCount;
	
	/// <summary>
	/// 物販情報 イベント開始時間
	/// </summary>
	public readonly string startTime;
	
	/// <summary>
	/// 物販情報 イベント終了時間
	/// </summary>
	public readonly string endTime;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_eventNo"> 物販イベント用 イベント番号</param>
	/// <param name="_accountNo">物販情報 アカウントナンバー</param>
	/// <param name="_characterNo">物販情報 キャラクターナンバー</param>
	/// <param name="_applyCount"> 獲得申請可能数</param>
	/// <param name="_startTime">物販情報 イベント開始時間</param>
	/// <param name="_endTime">物販情報 イベント終了時間</param>
	public VirtualCurrencyInfo(int _eventNo,int _accountNo,int _characterNo,int _applyCount,string _startTime,string _endTime)
	{	
		// The parameter order matches the wire read order in GetVirtualCurrencyListResponsePacket.
		eventNo = _eventNo;	
		accountNo = _accountNo;	
		characterNo = _characterNo;	
		applyCount = _applyCount;		
		// The times stay as the raw strings from the reply.
		startTime = _startTime;		
		endTime = _endTime;
	}
}
