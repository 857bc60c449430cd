/*
 * Holds the my-room garage contents and capacity, refreshed by a server request: both keep their
 * initial values until the first response, which rebuilds the array and then runs the caller's
 * callback.
 */
using System;
using UnityEngine;
using GuildRoom;

namespace MyRoomEdit {
	/// <summary>
	/// 倉庫家具マネージャークラス.
	/// </summary>
	public class GarageFurnitureManager : IGarageFurnitureManager {
		private GuildRoom.Furniture[] m_furnitures = new GuildRoom.Furniture[]{}; // マイルーム家具配列

		private int m_garage_max = 100;

		public GarageFurnitureManager() {
		}

		public int garage_max {
			get {
				return this.m_garage_max;
			}
		}

		public GuildRoom.Furniture[] furnitures {
			get {
				return this.m_furnitures;
			}
		}

		public Coroutine UpdateFurniture(Action dst) {
			// The connection counter rises here and falls only in the response callback, so it
			// stays raised while the request is in flight.
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomGarage((response) => {
				ConnectCounter.GetInstance().MinusCount();
				m_garage_max = response.Capaciy;
				InventoryListResponsePacket.Bag[] furnitures = response.BagItems;
				this.m_furnitures = new GuildRoom.Furniture[furnitures.Length];
				for (int i = 0, lim = furnitures.Length; i < lim; i++) {
					InventoryListResponsePacket.Bag bag = furnitures[i];
					this.m_furnitures[i] = new GuildRoom.Furniture() {
						id = bag.itemNo,
						uid = bag.itemUniqueNo,
					};
				}
				dst();
			});
		}
	}
}
