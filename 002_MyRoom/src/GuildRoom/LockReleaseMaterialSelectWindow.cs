/*
 * A material select window that passes a slot lock manager on to its serialized lock-release
 * furniture create UI. Awake only calls the base.
 */
namespace GuildRoom
{
	public class LockReleaseMaterialSelectWindow : MaterialSelectWindow
	{
		public static readonly string kResourcePath = "Window/CreateFurniture/material_select_window";

		[UnityEngine.SerializeField]
		LockReleaseFurnitureCreateUI m_lock_release_furniture_create;

		public LockReleaseMaterialSelectWindow() : base() {}

		protected override void Awake()
		{
			base.Awake();
		}

		public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
		{
			m_lock_release_furniture_create.SetSlotLockManager(slot_lock_manager);
		}
	}
}
