namespace WvWWeapon
{
	/// <summary>
	/// WvW搭乗武器 強制下車
	/// </summary>
	/// <remarks>
	/// 結果コード情報
	/// OK：正常終了
	/// NG_INVALID_PARAM：不正な引数
	/// </remarks>
	public class WvWWeaponForceGetOutResponsePacket : ResponsePacket
	{
		/// <summary>
		/// 結果コード
		/// </summary>
		private ServerApiResult result;

		/// <summary>
		/// A forced exit uses the same result-only layout as a normal exit.
		/// </summary>
		public WvWWeaponForceGetOutResponsePacket()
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
		/// サーバーからのレスポンスをパースする
		/// </summary>
		/// <param name="response">バイナリ</param>
		/// <returns>パースの成否</returns>
		public override bool ReadResponse(BinaryInputStream response)
		{
			// The reply is always reported as parsed. Failure is signalled only through Result.
			result = (ServerApiResult)response.ReadInt();
			return true;
		}
	}
}
