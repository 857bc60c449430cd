/*
 * Issues the take-furniture request for the selected frame's index and runs the callback straight
 * after; select_frame_manager must be set first.
 */
namespace GuildRoom
{
    public class FurnitureTakeManager : IFurnitureTakeManager
    {
        private ISelectProductionSituationManager m_select_frame_manager;

        public FurnitureTakeManager()
        {
        }

        public ISelectProductionSituationManager select_frame_manager
        {
            get { return m_select_frame_manager; }
            set { m_select_frame_manager = value; }
        }

        public UnityEngine.Coroutine Take(System.Action dst)
        {
            CommonApi.GuildRoomTakeFurniture(m_select_frame_manager.situation.frame_index);
            dst();
            // No coroutine is started, so there is nothing to wait on.
            return null;
        }
    }
}
