/*
 * Assembles a furniture-control UI client piece by piece from the managers held by one
 * MyRoomEditManager. CreateUIClient must run before any Set call, since each setter writes into
 * that client. Edit, move and warehouse managers are shared references, while the removal and
 * placement-accessory managers are built fresh around those same shared managers, so all parts act
 * on one edit state.
 */
using GuildRoom;
using GuildRoomEdit;
using FurnitureControl;

namespace MyRoomEdit {
	/// <summary>
	/// 家具操作UIクライアント構築クラス
	/// </summary>
	public class FurnitureControlUIClientBuilder : FurnitureControl.UIClientBuilder {

		private FurnitureControl.UIClient m_client; // 家具操作UIクライアント

		private MyRoomEditManager m_manager;

		public FurnitureControlUIClientBuilder(MyRoomEditManager manager) {
			this.m_manager = manager;
		}

		/// <summary>
		/// Replaces any earlier client; a setter called before the first call here fails on a null
		/// client.
		/// </summary>
		public void CreateUIClient() {
			this.m_client = FurnitureControl.UIClient.Create();
		}

		public void SetSelectFurnitureManager() {
			this.m_client.select_furniture_manager = new FurnitureControl.SelectFurnitureObjectManager();
		}

		public void SetRemovalManager() {
			this.m_client.removal_manager = new GuildRoomEdit.RemovalManager(
				this.m_manager.edit_manager,
				this.m_manager.move_manager,
				this.m_manager.warehouse_manager);
		}

		public void SetEditManager() {
			this.m_client.edit_manager = this.m_manager.edit_manager;
		}

		public void SetMoveManager() {
			this.m_client.move_manager = this.m_manager.move_manager;
		}

		public void SetWarehouseManager() {
			this.m_client.warehouse_manager = this.m_manager.warehouse_manager;
		}

		public void SetPlacementAccessoryManager() {
			this.m_client.placement_accessory_manager = new FurnitureControl.PlacementAccessoryManager(
				this.m_manager.edit_manager,
				this.m_manager.warehouse_manager);
		}

		public void SetStatusManager() {
			this.m_client.status_manager = new HousingStatusManager();
		}

		public void SetRotateAccessoryManager() {
			this.m_client.rotate_accessory_manager = new FurnitureControl.RotateAccessoryManager();
		}

		/// <summary>
		/// Returns null if CreateUIClient was never called.
		/// </summary>
		public FurnitureControl.UIClient GetUIClient() {
			return this.m_client;
		}
	}
}
