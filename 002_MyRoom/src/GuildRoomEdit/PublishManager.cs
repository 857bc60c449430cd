// GuildRoomEdit.PublishManager
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public partial class PublishManager : IPublishManager
	{
		private MonoBehaviour m_behaviour;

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
			// The result callback ignores the server reply, and the position is always sent as
			// Vector3.zero with placement given by position1 and position2.
			return CommonApi.GuildRoomHouseLayoutChange(delegate(ServerApiResult result)
			{
			}, uid, change_type, Vector3.zero, angle, parent_uid, attach_point, position1, position2);
		}
	}
}
