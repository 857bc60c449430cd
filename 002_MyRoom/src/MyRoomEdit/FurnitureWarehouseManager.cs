/*
 * Warehouse manager whose stored furniture comes from the my-room garage, through the manager set
 * in the constructor.
 */
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit {
	/// <summary>
	/// 家具倉庫マネージャクラス.
	/// </summary>
	public class FurnitureWarehouseManager : GuildRoomEdit.FurnitureWarehouseManager {
		public FurnitureWarehouseManager() {

			this.garage_furniture_manager = new GarageFurnitureManager();
		}
	}
}
