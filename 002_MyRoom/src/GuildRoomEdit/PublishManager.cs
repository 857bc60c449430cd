// GuildRoomEdit.PublishManager
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoomEdit
{
	public partial class PublishManager : IPublishManager
	{
		private MonoBehaviour m_behaviour;

		private ServerApiResult m_publish_result;

		private IEditManager m_edit_manager;

		private GridWorld m_grid_world;

		private GuildRoomLayoutInfo[] m_layout_infos = new GuildRoomLayoutInfo[0];

		public PublishManager(MonoBehaviour behaviour, IEditManager edit_manager, GridWorld grid_world)
		{
			m_behaviour = behaviour;
			m_edit_manager = edit_manager;
			m_grid_world = grid_world;
		}

		public Coroutine Publish(Action<ServerApiResult> dst)
		{
			return m_behaviour.StartCoroutine(PublishTask(dst));
		}

		/// <summary>
		/// Fetches the server's layout, then sends the whole edited layout piece by piece: the
		/// three patterns, each ceiling and wall piece (position1 is its slot), each floor piece
		/// (its cell and angle), and after each piece its accessories (parent and attach point).
		/// dst gets the first change the server refuses, or OK once every change is taken.
		/// </summary>
		private IEnumerator PublishTask(Action<ServerApiResult> dst)
		{
			m_publish_result = ServerApiResult.GAMEAPIRESULT_OK;
			yield return CommonApi.GuildRoomHouseLayoutGet((GuildRoomHouseLayoutGetResponsePacket response) =>
			{
				m_layout_infos = response.info;
			});

			foreach (GuildRoom.Furniture pattern in new GuildRoom.Furniture[] { m_edit_manager.ceiling_pattern, m_edit_manager.wall_pattern, m_edit_manager.floor_pattern })
			{
				if (pattern != null)
				{
					yield return LayoutChangePlacementRoom(pattern.uid, 0, 0, 0, -1, -1);
				}
			}
			foreach (CeilingWallPlaceInfo ceiling in m_edit_manager.ceiling_furnitures)
			{
				yield return LayoutChangePlacementRoom(ceiling.furniture.uid, ceiling.placement_no, 0, 0, -1, -1);
				yield return PublishAccessorys(ceiling.furniture);
			}
			foreach (CeilingWallPlaceInfo wall in m_edit_manager.wall_furnitures)
			{
				yield return LayoutChangePlacementRoom(wall.furniture.uid, wall.placement_no, 0, 0, -1, -1);
				yield return PublishAccessorys(wall.furniture);
			}
			foreach (FloorPlaceInfo floor in m_edit_manager.floor_furnitures)
			{
				yield return LayoutChangePlacementRoom(floor.furniture.uid, floor.placement_x, floor.placement_z, floor.angle, -1, -1);
				yield return PublishAccessorys(floor.furniture);
			}
			dst(m_publish_result);
		}

		private IEnumerator PublishAccessorys(GuildRoom.Furniture furniture)
		{
			foreach (GuildRoom.Accessory accessory in furniture.accessorys)
			{
				yield return LayoutChangePlacementRoom(accessory.furniture.uid, accessory.placement_no, 0, accessory.angle, accessory.parent_uid, accessory.placement_no);
			}
		}

		/// <summary>
		/// An item already in m_layout_infos is sent as CHANGE, anything else as PUR; the list
		/// starts empty, so every item counts as PUR until it is filled.
		/// </summary>
		private Coroutine LayoutChangePlacementRoom(long uid, int position1, int position2, int angle, long parent_uid, int attach_point)
		{
			GuildRoomLayoutChangeType change_type;
			int num = Array.FindIndex(m_layout_infos, (GuildRoomLayoutInfo info) => info.item_unique_id == uid);
			if (0 <= num)
			{
				change_type = GuildRoomLayoutChangeType.CHANGE;
			}
			else
			{
				change_type = GuildRoomLayoutChangeType.PUR;
			}
			// The position is always sent as Vector3.zero with placement given by position1 and
			// position2.
			return CommonApi.GuildRoomHouseLayoutChange(delegate(ServerApiResult result)
			{
				if (m_publish_result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					m_publish_result = result;
				}
			}, uid, change_type, Vector3.zero, angle, parent_uid, attach_point, position1, position2);
		}
	}
}
