/*
 * Locks or unlocks the guild room slot chosen by the select-frame manager through one server call,
 * keeping the connect counter raised until the reply arrives. select_frame_manager must be
 * assigned before either method is used.
 */
using UnityEngine;

namespace GuildRoom
{
    public class SlotLockManager : ISlotLockManager
    {

        private ISelectProductionSituationManager m_select_frame_manager;
        public SlotLockManager()
        {
        }

        public ISelectProductionSituationManager select_frame_manager
        {
            set
            {
                m_select_frame_manager = value;
            }
        }

        public Coroutine LockRelease(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // Passes false to unlock, ignores the server result and only tells dst that the call
            // finished.
            return CommonApi.GuildRoomHouseSlotLock
            (
                (result) =>
                {
                    ConnectCounter.GetInstance().MinusCount();
                    dst();
                },
                m_select_frame_manager.situation.frame_index,
                false
            );
        }

        public Coroutine LockStart(System.Action<bool> dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // Passes true to lock, and dst learns whether the server answered OK.
            return CommonApi.GuildRoomHouseSlotLock
            (
                (result) =>
                {
                    ConnectCounter.GetInstance().MinusCount();
                    dst(result == ServerApiResult.GAMEAPIRESULT_OK);
                },
                m_select_frame_manager.situation.frame_index,
                true
            );
        }
    }
}
