/*
 * Delays the base window change until LockRelease calls back when a slot lock manager is set, and
 * runs it at once otherwise.
 */
using System.Runtime.CompilerServices;
namespace GuildRoom
{
    public class LockReleaseChangeWindowComponent : ChangeWindowComponent
    {
        private ISlotLockManager m_slot_lock_manager;

        public LockReleaseChangeWindowComponent()
        {
        }

        public ISlotLockManager slot_lock_manager
        {
            set { m_slot_lock_manager = value; }
        }

        public override void Execute()
        {
            if ( m_slot_lock_manager != null)
            {
                m_slot_lock_manager.LockRelease( () => 
                {
                    base.Execute(); 
                } );

                // Returning here keeps base.Execute from also running right away.
                return;
            }

            base.Execute();
        }
    }
}
