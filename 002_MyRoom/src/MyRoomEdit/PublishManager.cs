/*
 * Sends the editor's current room layout to the server as a series of change requests inside one
 * coroutine. The three patterns are sent first, and then the server layout is fetched. Server
 * items that are missing from the local layout are deleted. Every local item is then sent as Add
 * when the server had none, or otherwise as Replace. After all requests finish, the callback
 * receives OK or the first refused result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildRoomEdit;

namespace MyRoomEdit
{
	public class PublishManager : IPublishManager 
	{
		IEditManager m_edit_manager = null;
		GridWorld m_grid_world = null;
		/// <summary>
		/// Server layout from the latest fetch in PublishTask. It starts empty, so
		/// LayoutChangePlacementRoom treats every uid as new before any fetch.
		/// </summary>
		MyRoomLayoutInfo[] m_layout_infos = new MyRoomLayoutInfo[0];

		public PublishManager(IEditManager edit_manager, GridWorld grid_world)
		{
			m_edit_manager = edit_manager;
			m_grid_world = grid_world;
		}

		public Coroutine Publish(Action<ServerApiResult> dst) 
		{
			// The coroutine runs on CommonUtilBase, so Publish returns at once and the result
			// arrives through dst.
			return CommonUtilBase.StartCoroutine(PublishTask(dst));
		}

		public IEnumerator PublishTask(Action<ServerApiResult> dst)
		{
			var layout_infos = new List<MyRoomLayoutInfo>();

			// Flattens the layout into one list with each placed item followed by its accessories.
			// Placed items use -1 for parent and attach point; a ceiling or wall piece's slot goes in
			// x, where PlacementFurnitureManager reads it back.
			var ceilings = m_edit_manager.ceiling_furnitures;
			for (var i = 0; i < ceilings.Length; i++)
			{
				var ceiling = ceilings[i];
				layout_infos.Add(new MyRoomLayoutInfo(ceiling.furniture.uid, 0, -1, -1, ceiling.furniture.id, ceiling.placement_no, 0));
				foreach (var accessory in ceiling.furniture.accessorys)
				{
					layout_infos.Add(new MyRoomLayoutInfo(accessory.furniture.uid, accessory.angle, accessory.parent_uid, accessory.placement_no, accessory.furniture.id, accessory.placement_no, 0));
				}
			}

			var walls = m_edit_manager.wall_furnitures;
			for (var i = 0; i < walls.Length; i++)
			{
				var wall = walls[i];
				layout_infos.Add(new MyRoomLayoutInfo(wall.furniture.uid, 0, -1, -1, wall.furniture.id, wall.placement_no, 0));
				foreach (var accessory in wall.furniture.accessorys)
				{
					layout_infos.Add(new MyRoomLayoutInfo(accessory.furniture.uid, accessory.angle, accessory.parent_uid, accessory.placement_no, accessory.furniture.id, accessory.placement_no, 0));
				}
			}

			var floors = m_edit_manager.floor_furnitures;
			for (var i = 0; i < floors.Length; i++)
			{
				var floor = floors[i];
				layout_infos.Add(new MyRoomLayoutInfo(floor.furniture.uid, floor.angle, -1, -1, floor.furniture.id, floor.placement_x, floor.placement_z));
				foreach (var accessory in floor.furniture.accessorys)
				{
					layout_infos.Add(new MyRoomLayoutInfo(accessory.furniture.uid, accessory.angle, accessory.parent_uid, accessory.placement_no, accessory.furniture.id, accessory.placement_no, 0));
				}
			}

			// Patterns are sent one at a time before the server layout is fetched, so
			// m_layout_infos still holds the earlier fetch, or is empty, when Add or Replace is
			// chosen for them.
			// The first change the server refuses is the result reported.
			ServerApiResult publish_result = ServerApiResult.GAMEAPIRESULT_OK;
			Action<ServerApiResult> keep = (result) => {if (publish_result == ServerApiResult.GAMEAPIRESULT_OK) {publish_result = result;}};
			yield return LayoutChangePlacementRoom(keep, m_edit_manager.ceiling_pattern.id, m_edit_manager.ceiling_pattern.uid, 0, 0, 0, 0, 0);
			yield return LayoutChangePlacementRoom(keep, m_edit_manager.wall_pattern.id, m_edit_manager.wall_pattern.uid, 0, 0, 0, 0, 0);
			yield return LayoutChangePlacementRoom(keep, m_edit_manager.floor_pattern.id, m_edit_manager.floor_pattern.uid, 0, 0, 0, 0, 0);
			yield return CommonApi.GetMyRoomLayoutInfos((result, infos) => {m_layout_infos = infos;}, 0);

			// One change type is used for every local item: Add only when the fetched server
			// layout is empty, otherwise Replace.
			var change_type = MyRoomLayoutChangeType.Replace;
			if (m_layout_infos.Length == 0)
			{
				change_type = MyRoomLayoutChangeType.Add;
			}

			foreach (var info in m_layout_infos)
			{
				// A null result means no local entry has this uid, so the server item is deleted
				// before any local item is sent.
				var index = System.Array.Find(layout_infos.ToArray(), item => item.ItemUniqueId == info.ItemUniqueId);
				if (index == null)
				{
					yield return CommonApi.ChangeMyRoomLayout(keep, (int)MyRoomLayoutChangeType.Delete, info);
				}
			}
			foreach (var layout_info in layout_infos)
			{
				// Each request is awaited before the next, so changes go out in list order:
				// ceiling items, then wall items, then floor items, each followed by its
				// accessories.
				yield return CommonApi.ChangeMyRoomLayout(keep, (int)change_type, layout_info);
			}
			dst(publish_result);
		}

		Coroutine LayoutChangePlacementRoom(
			Action<ServerApiResult> dst,
			int item_no,
			long uid,
			int position1,
			int position2,
			int angle,
			long parent_uid,
			int attach_point
		)
		{
			// A miss sends Add and a hit sends Replace. Example: on a first publish m_layout_infos
			// is empty, so all three patterns are sent as Add.
			var index = Array.FindIndex<MyRoomLayoutInfo>(m_layout_infos, info=>info.ItemUniqueId == uid);
			var change_type = MyRoomLayoutChangeType.Replace;
			if (index < 0)
			{
				change_type = MyRoomLayoutChangeType.Add;
			}
			var layout_info = new MyRoomLayoutInfo(uid, angle, parent_uid, attach_point, item_no, position1, position2);
			return CommonApi.ChangeMyRoomLayout(dst, (int)change_type, layout_info);
		}
	}
}
