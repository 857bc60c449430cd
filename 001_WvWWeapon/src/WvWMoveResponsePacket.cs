using UnityEngine;

/// <summary>
/// WvW移動
/// </summary>
public class WvWMoveResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	private ServerApiResult result;
	
	/// <summary>
	/// 対象とするプレイヤーのキャラクター番号
	/// </summary>
	private SeatNo seatNumber;
	
	/// <summary>
	/// 移動位置
	/// </summary>
	private Vector3 position;
	
	/// <summary>
	/// Y軸回転角度
	/// </summary>
	private float rotY;
	
	/// <summary>
	/// 視界範囲外判定フラグ
	/// </summary>
	private bool ignore_range;
	
	/// <summary>
	/// 強制サーバー振り分けフラグ
	/// </summary>
	private bool force_prefer;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WvWMoveResponsePacket() : base()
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
	/// 対象とするプレイヤーのキャラクター番号
	/// </summary>
	public SeatNo SeatNumber
	{
		get { return seatNumber; }
	}

	/// <summary>
	/// 移動先の位置
	/// </summary>
	public Vector3 Position
	{
		get { return position; }
	}

	/// <summary>
	/// Y軸回転角度
	/// </summary>
	public float RotY
	{
		get { return rotY; }
	}
	/// <summary>
	/// 視界範囲外判定フラグ
	/// </summary>
	public bool IgnoreRange
	{
		get { return ignore_range; }
	}

	/// <summary>
	/// 強制サーバー振り分けフラグ
	/// </summary>
	public bool ForcePrefer
	{
		get { return force_prefer; }
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The move data follows only on an OK result, and only if bytes remain.
		result = (ServerApiResult)response.ReadInt();

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{	// 結果OKの場合は対象とするプレイヤーのキャラクター番号が乗ってくる
			if (response.EndOfStream() == false)
			{
				// The seat number uses the Lo reader here, while the weapon packets use the Word
				// reader. These are not interchangeable.
				seatNumber = response.ReadSeatNoLo();
				// The order is seat, Vector3 position, Y rotation, then the two flags. Any change
				// shifts all later fields.
				position = response.ReadVector3();
				rotY = response.ReadFloat();
				ignore_range = response.ReadBool();
				force_prefer = response.ReadBool();
			}
		}

		return true;
	}
}
