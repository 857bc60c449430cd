namespace GuildRoomField {
    /// <summary>
    /// 畑管理クラス
    /// </summary>
    public class FrameManager : IFrameManager {
        /// <summary>
        /// 畑の種別
        /// </summary>
        private int m_farm_kind;

        /// <summary>
        /// farm_kind is a GuildRoomMining.GuildRoomFarmKind value; it picks which plots situations returns.
        /// </summary>
        public FrameManager( int farm_kind ) {
            m_farm_kind = farm_kind;
        }

        /// <summary>
        /// Init時に与えた情報を元に、各畑の状況を配列で返します。
        /// </summary>
        /// <value>The situations.</value>
        public FrameSituation[] situations {
            // Read anew from the controller on each access, never cached.
            get {
                var farm = GuildRoomFarmController.instance;
                if (null != farm) {
                    return farm.GetSituations( m_farm_kind );
                }

                // Without a farm controller this returns an empty array, never null.
                return new FrameSituation[] { };
                
            }
        }


    } // End Of Class

} // End Of Namespace
