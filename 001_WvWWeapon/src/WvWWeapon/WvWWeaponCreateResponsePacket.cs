using UnityEngine;
namespace WvWWeapon
{
	/// <summary>
	/// WvW武器作成
	/// </summary>
	/// <remarks>
	/// 結果コード情報
	/// OK：正常終了
	/// NG_JUDGEMENT:オブジェクト設置時に再判定を行ったが、設置に適さない場所のため失敗した場合に返却
	/// </remarks>
	public class WvWWeaponCreateResponsePacket : ResponsePacket
	{
		/// <summary>
		/// 結果コード
		/// </summary>
		private ServerApiResult result;
		/// <summary>
		/// 武器MobシートNO
		/// </summary>
		private SeatNo mobSeatNo;
		/// <summary>
		/// WvW武器ID
		/// </summary>
		private int wvwWeaponId;
		/// <summary>
		/// 生存時間
		/// </summary>
		/// <remarks>result = OKの場合に設定されます</remarks>
		private int lifeTime;

		/// <summary>
		/// lifeTime is optional even on success. It remains 0 when the reply ends after the weapon
		/// ID.
		/// </summary>
		public WvWWeaponCreateResponsePacket()
			: base()
		{
		}
		/// <summary>
		/// 結果
		/// </summary>
		public ServerApiResult Result
		{
			get { return result; }
		}
		/// <summary>
		/// 武器MobシートNO
		/// </summary>
		public SeatNo MobSeatNo
		{
			get { return mobSeatNo; }
		}
		/// <summary>
		/// WvW武器ID
		/// </summary>
		public int WvWWeaponId
		{
			get { return wvwWeaponId; }
		}
		/// <summary>
		/// 生存時間
		/// </summary>
		public int LifeTime
		{
			get { return lifeTime; }
		}
		/// <summary>
		/// サーバーからのレスポンスをパースする
		/// </summary>
		/// <param name="response">バイナリ</param>
		/// <returns>パースの成否</returns>
		public override bool ReadResponse(BinaryInputStream response)
		{
			result = (ServerApiResult)response.ReadInt();

			// A non-OK code such as NG_JUDGEMENT leaves the seat, ID and lifetime unread.
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{	//結果OKの場合は武器情報が乗ってくる
				if (response.EndOfStream() == false)
				{
					// The seat is read as a word, followed by the weapon ID as an int.
					mobSeatNo = response.ReadSeatNoWord();
					wvwWeaponId = response.ReadInt();

					if (response.EndOfStream() == false)
					{
						lifeTime = response.ReadInt();
					}
				}
			}

			return true;
		}

	}
}
