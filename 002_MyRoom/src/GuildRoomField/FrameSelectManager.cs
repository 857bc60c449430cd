/*
 * Holds the selected plot's FrameSituation in one mutable field, which is null until set. UIClient
 * gives the same instance to its harvest, plant and shorten managers, so all of them share one
 * selection.
 */
namespace GuildRoomField {
    /// <summary>
    /// 畑状況をキープする
    /// </summary>
    public class FrameSelectManager : ISelectFrameManager {

        /// <summary>
        /// 選択された畑の施設IDと畑のInde絵アが格納されている
        /// </summary>
        private FrameSituation m_situation;

        public FrameSelectManager() {
        }

        /// <summary>
        /// 選択された畑の施設IDと畑のInde絵アを返す
        /// </summary>
        /// <returns>選択された畑</returns>
        public FrameSituation situation
        {
            get
            {
                return m_situation;
            }
            set
            {
                m_situation = value;
            }
        }

    }
}
