/*
 * Builds the guild hall furniture list by fetching the placed layout and then the garage stock
 * from the server. It merges both into one metadata array with the placed items first.
 * UpdateFurniture runs UpdateFurnitureTask as a coroutine on the MonoBehaviour given to the
 * constructor, and the callback fires after the array is replaced. Until then, furnitures returns
 * the previous array, which starts empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	// 管理家具の持ち物管理クラス.
	public class AllFurnitureManager: IAllFurnitureManager
	{
		// IAllFurnitureManager として公開している分には垂直統合にならない.


		// ギルド会館家具のメタデータ.
		private FurnitureBar.BarMetaData[] m_furnitures = new FurnitureBar.BarMetaData[0];


		// コンストラクタ.
		public AllFurnitureManager(MonoBehaviour behavioiur)
		{
			m_behaviour = behavioiur;
		}
		private MonoBehaviour m_behaviour;


		// 家具のメタデータ.
		public FurnitureBar.BarMetaData[] furnitures
		{
			get
			{
				return m_furnitures;
			}
		}


		// 開始.
		public Coroutine UpdateFurniture(System.Action dst)
		{
			return m_behaviour.StartCoroutine(this.UpdateFurnitureTask(dst));
		}


		// 家具を更新.
		public IEnumerator UpdateFurnitureTask(System.Action dst)
		{
			// レイアウト情報取得.
			GuildRoomLayoutInfo[] layout_infos = null;
			// The counter is raised once here and lowered only after both requests and the
			// conversion finish, so it covers the whole sequence.
			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.GuildRoomHouseLayoutGet((GuildRoomHouseLayoutGetResponsePacket response) =>
			{
				layout_infos = response.info;
			});

			// ガレージアイテム情報取得.
			InventoryListResponsePacket.Bag[] garage_items = null;
			yield return CommonApi.GuildRoomHouseGarageGet((GuildRoomHouseGarageGetResponsePacket response) =>
			{
				garage_items = response.dataS;
			});

			// メタデータに変換.
			m_furnitures = new FurnitureBar.BarMetaData[layout_infos.Length + garage_items.Length];
			for (var i = 0; i < layout_infos.Length; ++i)
			{
				m_furnitures[i] = new FurnitureBar.BarMetaData
				{
					furniture = new Furniture
					{
						id = layout_infos[i].item_no,
						uid = layout_infos[i].item_unique_id,
					},
					is_arranged = true,
				};
			}
			for (var i = 0; i < garage_items.Length; ++i)
			{
				m_furnitures[layout_infos.Length + i] = new FurnitureBar.BarMetaData
				{
					furniture = new Furniture
					{
						id = garage_items[i].itemNo,
						uid = garage_items[i].itemUniqueNo,
					},
					is_arranged = false,
				};
			}

			ConnectCounter.GetInstance().MinusCount();
			dst.Invoke();
		}
	}
}
