/*
 * Plants a seed in the selected farm slot of a guild room facility and then refreshes that slot
 * from the server. Callers set item_id, item_uid, select_frame_manager and status_manager before
 * calling Plant, which runs PlantTask as a coroutine on the supplied MonoBehaviour. The task sends
 * the plant request, fetches the slot's state, copies the seed id and finish time into the
 * selected situation, and reports through the callback. The connection counter is raised once on
 * entry and lowered once on each of the three exit paths.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoomField
{
	public class PlantManager : IPlantManager
	{
		private MonoBehaviour m_behaviour;
		public PlantManager(MonoBehaviour behaviour) { m_behaviour = behaviour; }
		private int m_item_id = 0;
		public int item_id
		{
			get { return m_item_id; }
			set { m_item_id = value; }
		}
		
		private long m_item_uid = 0;
		public long item_uid
		{
			get { return m_item_uid; }
			set { m_item_uid = value; }
		}
		
		private ISelectFrameManager m_select_frame_manager = null;
		public ISelectFrameManager select_frame_manager
		{
			get { return m_select_frame_manager; }
			set { m_select_frame_manager = value; }
		}
		
		private IStatusManager m_status_manager = null;
		public IStatusManager status_manager
		{
			get { return m_status_manager; }
			set { m_status_manager = value; }
		}
		
		public Coroutine Plant(System.Action<ServerApiResult> dst)
		{
			return m_behaviour.StartCoroutine(PlantTask(dst));
		}
		
		private IEnumerator PlantTask(System.Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			
			GuildRoomFarmController farm_controller = GuildRoomFarmController.instance;
			// Both managers must be assigned before Plant is called, since they are read here and
			// in every request; the farm controller, when present, gets the target situation and
			// kind before anything is sent.
			if(farm_controller != null) { farm_controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind); }
			
			ServerApiResult result = ServerApiResult.None;
			yield return CommonApi.GuildRoomFarmPlantSeed
			(
				(ServerApiResult plant_result)=>{ result = plant_result; },
				m_status_manager.facility_id,
				m_status_manager.kind,
				m_select_frame_manager.situation.id,
				m_item_id,
				m_item_uid
			);
			
			if(result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				ConnectCounter.GetInstance().MinusCount();
				dst(result);
				yield break;
			}
			
			GuildRoomFarmSingleGetResponsePacket packet = null;
			yield return CommonApi.GuildRoomFarmSingleGet
			(
				(GuildRoomFarmSingleGetResponsePacket response)=>{ packet = response; },
				m_status_manager.facility_id,
				m_status_manager.kind,
				m_select_frame_manager.situation.id
			);
			
			if(packet.result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				ConnectCounter.GetInstance().MinusCount();
				dst(result);
				yield break;
			}
			
			m_select_frame_manager.situation.seed_id = packet.info.seed_item_id;
			// time_left is read as seconds and added to the local clock, so 90 gives now plus one
			// minute thirty.
			m_select_frame_manager.situation.finish_time = System.DateTime.Now + new System.TimeSpan(0, 0, packet.info.time_left);
			
			ConnectCounter.GetInstance().MinusCount();
			dst(result);
		}
	}
}
