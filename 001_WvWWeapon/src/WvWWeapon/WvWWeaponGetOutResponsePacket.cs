namespace WvWWeapon
{
	/// <summary>
    /// WvW搭乗武器降車時
    /// </summary>
    /// <remarks>
    /// 結果コード情報
    /// OK：正常終了
    /// NG_INVALID_PARAM：不正な引数
    /// </remarks>
    public class WvWWeaponGetOutResponsePacket : ResponsePacket
    {
        /// <summary>
        /// 結果コード
        /// </summary>
        private ServerApiResult result;

        /// <summary>
        /// A result code is the whole reply, with OK or NG_INVALID_PARAM as the listed values.
        /// </summary>
        public WvWWeaponGetOutResponsePacket()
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
            // The code is stored as-is. Interpreting it is left to callers.
            result = (ServerApiResult)response.ReadInt();
            return true;
        }
    }
}
