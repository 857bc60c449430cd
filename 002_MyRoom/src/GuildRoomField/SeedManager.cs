/*
 * Builds seed lists for the guild room farm facility described by the status manager, running each
 * query as a coroutine on the supplied MonoBehaviour. Both tasks wait one frame, read server time,
 * and take the seed ids the global seed table offers for the facility kind, level and that time.
 * GetSeeds matches garage and inventory bags against those ids to give held amounts and unique
 * ids, while GetNotPossessionSeeds drops ids found in either list. Each task raises the connection
 * counter once and lowers it before calling back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	public class SeedManager : ISeedManager
	{
		private IStatusManager m_status_manager;
		private MonoBehaviour m_behaviour;
		public SeedManager(IStatusManager status_manager, MonoBehaviour behaviour)
		{
			m_status_manager = status_manager;
			m_behaviour = behaviour;
		}
		
		public Coroutine GetSeeds(System.Action<PossessionSeedInfo[]> dst)
		{
			return m_behaviour.StartCoroutine(GetSeedsTask(dst));
		}
		public IEnumerator GetSeedsTask(System.Action<PossessionSeedInfo[]> dst)
		{
			yield return 0;
			ConnectCounter.GetInstance().PlusCount();
			
			System.DateTime now_time = default(System.DateTime);
			yield return CommonApi.GetServerTime((System.DateTime time)=>{ now_time = time; });
			int[] data = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.FindAll(m_status_manager.kind, m_status_manager.level, now_time);
			// Every offered seed starts with amount 0 and uid 0, so seeds the player does not hold
			// stay in the result with those values.
			PossessionSeedInfo[] result = new PossessionSeedInfo[data.Length];
			for(int i = (data.Length - 1); i >= 0; i--)
			{ result[i] = new PossessionSeedInfo() { seed_id = data[i], item_uid = 0, amount = 0 }; }
			
			yield return CommonApi.ListupGarageStart
			(
				(InventoryListResponsePacket.Bag[] obj, int num)=>
				{
					InventoryListResponsePacket.Bag[] items = obj;
					for(int i = 0; i < items.Length; i++)
					{
						InventoryListResponsePacket.Bag item = items[i];
						// Only the first entry with a matching id receives the counts; bags for
						// seeds not offered are ignored.
						int first_index = System.Array.FindIndex(result, (PossessionSeedInfo seed_info)=>{ return (seed_info.seed_id == item.itemNo); });
						if(first_index < 0) { continue; }
						
						result[first_index].item_uid = item.itemUniqueNo;
						result[first_index].amount += item.itemCount;
					}
				}
			);
			
			yield return CommonApi.GetInventoryItemListStart
			(
				(InventoryListResponsePacket response)=>
				{
					InventoryListResponsePacket.Bag[] items = response.inBag;
					for(int i = 0; i < items.Length; i++)
					{
						InventoryListResponsePacket.Bag item = items[i];
						int first_index = System.Array.FindIndex(result, (PossessionSeedInfo seed_info)=>{ return (seed_info.seed_id == item.itemNo); });
						if(first_index < 0) { continue; }
						
						// Amounts add across both sources while the uid is overwritten, so 3 in
						// the garage and 2 in the inventory give amount 5 with the inventory bag's
						// uid.
						result[first_index].amount += item.itemCount;
						result[first_index].item_uid = item.itemUniqueNo;
					}
				}
			);
			
			ConnectCounter.GetInstance().MinusCount();
			
			dst(result);
		}
		
		public Coroutine GetNotPossessionSeeds(System.Action<int[]> dst)
		{
			return m_behaviour.StartCoroutine(GetNotPossessionSeedsTask(dst));
		}
		public IEnumerator GetNotPossessionSeedsTask(System.Action<int[]> dst)
		{
			yield return 0;
			ConnectCounter.GetInstance().PlusCount();
			System.DateTime now_time = default(System.DateTime);
			yield return CommonApi.GetServerTime((System.DateTime time)=>{ now_time = time; });
			
			List<int> result = new List<int>(GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.FindAll(m_status_manager.kind, m_status_manager.level, now_time));
			yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int type)=>
			{
				for(int i = 0; i < items.Length; i++)
				{
					InventoryListResponsePacket.Bag item = items[i];
					int index = result.FindIndex((int seed)=>{ return (item.itemNo == seed); });
					if(index < 0) { continue; }
					// Each matching bag removes one occurrence of its id, whatever its count, so
					// the list ends with offered seeds absent from both garage and inventory.
					result.RemoveAt(index);
				}
			});
			yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket response)=>
			{
				for(int i = 0; i < response.inBag.Length; i++)
				{
					InventoryListResponsePacket.Bag item = response.inBag[i];
					int index = result.FindIndex((int seed)=>{ return (item.itemNo == seed); });
					if(index < 0) { continue; }
					result.RemoveAt(index);
				}
			});
			ConnectCounter.GetInstance().MinusCount();
			dst(result.ToArray());
		}
	}
}
