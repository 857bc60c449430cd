/*
 * Replaces the window-change components on the furniture-create and close buttons with
 * lock-release variants that point at this window. Awake must run before SetSlotLockManager, which
 * fetches those components to give each of them the slot lock manager.
 */
using UnityEngine;

namespace GuildRoom
{
	public class LockReleaseFurnitureCreateUI : FurnitureCreateUI
	{
		public LockReleaseFurnitureCreateUI() : base()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			// DestroyImmediate removes the base components at once, so later GetComponent calls
			// find only the lock-release ones.
			DestroyImmediate(furniture_create_button.GetComponent<ChangeWindowComponent>());
			DestroyImmediate(close_button.GetComponent<ChangeWindowComponent>());

			furniture_create_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
			close_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
		}

		public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
		{
			furniture_create_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
			close_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
		}
	}
}
