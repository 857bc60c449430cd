/*
 * Builds the mob book's list of monster entries and marks each monster as reachable or not. The
 * coroutine first asks the server for the player's cleared quests. It then keeps the transports
 * for the shop number named by a global constant whose unlock quests are cleared. Finally, for
 * every monster record, it checks whether any field the monster appears in is one of those
 * transports' maps. The connection counter is raised at the start and lowered before the callback
 * runs, and mobs returns the previous array, initially empty, until the new one is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
	public class MobListAcquisiton : IMobListAcquisiton
	{
		public MobBar.BarMetaData[] mobs
		{
			get
			{
				return this.m_mobs;
			}
		}

		/// <summary>
		/// Runs UpdateTask on the shared coroutine runner and hands back the Coroutine so a caller
		/// can yield on it.
		/// </summary>
		public Coroutine UpdateStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(this.UpdateTask(dst));
		}

		public IEnumerator UpdateTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			QuestClearInfo[] questClearInfoArray = null;
			// The server call is awaited before filtering, because the filter below reads the
			// cleared quest array that this callback fills.
			yield return CommonApi.QuestClearListStart(delegate(QuestClearListResponse arg)
			{
				questClearInfoArray = arg.infoS;
			});
			MainTowerTransportElement[] transportElementArray = null;
			ConstElement enable_flag = GlobalResources.GLOBAL_RESOURCES.constData.Find("global_post_ac_shop_no");
			if (enable_flag != null)
			{
				int shop_no = 0;
				if (int.TryParse(enable_flag.value[0], out shop_no))
				{
					transportElementArray = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.FindAll(delegate(MainTowerTransportElement ele)
					{
						if (ele.shop_no != shop_no)
						{
							return false;
						}
						// An unlock id of zero or less means no requirement; a positive id must
						// appear among the cleared quests. For example, unlock ids 5 and 0 keep
						// the transport only if quest 5 is cleared.
						if (ele.unlock_quest_id1 > 0 && Array.FindIndex<QuestClearInfo>(questClearInfoArray, (QuestClearInfo info) => ele.unlock_quest_id1 == info.quest_id) < 0)
						{
							return false;
						}
						if (ele.unlock_quest_id2 > 0 && Array.FindIndex<QuestClearInfo>(questClearInfoArray, (QuestClearInfo info) => ele.unlock_quest_id2 == info.quest_id) < 0)
						{
							return false;
						}
						return true;
					});
				}
			}
			yield return null;
			List<MonsterCollectsElement> eles = GlobalResources.GLOBAL_RESOURCES.monsterCollectsData.AllData();
			// The array has one slot per monster record, in record order, so entry i always
			// describes eles[i].
			this.m_mobs = new MobBar.BarMetaData[eles.Count];
			int i = 0;
			while (i < eles.Count)
			{
				List<int> field_list = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.GetFieldListInMobNo(eles[i].id);
				// A monster counts as reachable when any of its fields matches the map of a
				// transport left after filtering. If the shop constant is missing or unparsable,
				// the transport array stays null and no monster counts as reachable.
				int index = (transportElementArray == null) ? -1 : field_list.FindIndex((int fieldNo) => Array.FindIndex<MainTowerTransportElement>(transportElementArray, (MainTowerTransportElement ele) => fieldNo == ele.mapId) >= 0);
				this.m_mobs[i] = new MobBar.BarMetaData(eles[i].id, index >= 0);
				i++;
			}
			// The counter is lowered before dst runs, so the callback sees the connection count
			// already released.
			ConnectCounter.GetInstance().MinusCount();
			dst();
			yield break;
		}

		private MobBar.BarMetaData[] m_mobs = new MobBar.BarMetaData[0];
	}
}
