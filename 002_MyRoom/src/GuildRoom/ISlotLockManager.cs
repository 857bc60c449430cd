/*
 * Locks or releases the selected frame's slot; LockStart reports a bool, LockRelease nothing.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface ISlotLockManager
	{
		ISelectProductionSituationManager select_frame_manager { set; }
		Coroutine LockRelease(System.Action dst);
		Coroutine LockStart(System.Action<bool> dst);
	}
}
