using UnityEngine;
namespace WvWWeapon
{
	/// <summary>
    /// WvW搭乗武器搭乗時
    /// </summary>
    /// <remarks>
    /// 結果コード情報
    /// OK：正常終了
    /// NG_INVALID_PARAM：不正な引数
    /// NG_NO_COCKPIT：コックピットが見つからなかった
    /// NG_UNDER_OPERATION：武器が破壊中の場合
    /// NG_ALREADY_WEAPON：武器搭乗中の場合
    /// NG_NOT_RESERVE_MY_SELF：キャラクター予約失敗
    /// NG_ALREADY_EXIST：オブジェクトが存在する
    /// NG_NOT_ALLOW_ALLIANCE：味方武器エリアに搭乗できなかった場合に返却
    /// NG_NOT_EMPTY_ALLIANCE：味方武器エリアに空きがない場合に返却
    /// NG_NOT_ALLOW_HOSTILITY：敵武器エリアに搭乗できなかった場合に返却
    /// NG_NOT_EMPTY_HOSTILITY：敵武器エリアに空きがない場合に返却
    /// </remarks>
    public class WvWWeaponGetIntoResponsePacket : ResponsePacket
    {
        /// <summary>
        /// 結果コード
        /// </summary>
        private ServerApiResult result;
        /// <summary>
        /// 武器MobのシートNO
        /// </summary>
        private SeatNo mobSeatNo;
        /// <summary>
        /// WvW武器ID
        /// </summary>
        private int wvwWeaponId;
        /// <summary>
        /// 生存時間
        /// </summary>
        private int lifeTime;

        /// <summary>
        /// The layout is identical to the create reply: seat word, weapon ID, then an optional
        /// lifetime.
        /// </summary>
        public WvWWeaponGetIntoResponsePacket()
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
        /// 武器MobのシートNO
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

            // Any of the NG codes listed above stops parsing after the result.
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {	//結果OKの場合はオブジェクト情報が乗ってくる
                if (response.EndOfStream() == false)
                {
                    // This must stay in step with WvWWeaponCreateResponsePacket if the shared
                    // layout changes.
                    mobSeatNo = response.ReadSeatNoWord();
                    wvwWeaponId = response.ReadInt();
                    // A missing lifetime keeps its previous value, which is 0 on a new packet.
                    if (response.EndOfStream() == false)
                    {
                        this.lifeTime = response.ReadInt();
                    }
                }
            }
            return true;
        }

    }
}
