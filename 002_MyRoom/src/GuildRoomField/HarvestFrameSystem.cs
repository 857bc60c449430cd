/*
 * Data holders for flowerbed harvesting: harvested item entries, a bed's situation whose state is
 * derived from its seed and finish time on each read, and an owned seed entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Debug = UnityEngine.Debug;

namespace GuildRoomField
{
	/// <summary>
	/// 収穫物のデータ
	/// </summary>
	public class HarvestInfo
	{
		public int item_id = 0;
		public int amount  = 0;
		public int harvest_index = 0;
	}

	/// <summary>
	/// 花壇の状況データ
	/// </summary>
	public class FrameSituation
	{
		public int id = 0;
		public int seed_id = 0;
		public DateTime finish_time;

		public bool is_empty{
			get{
				return state == EMPTY;
			}
		}

		public const int EMPTY = 1;
		public const int GROW = 2;
		public const int HARVEST = 3;

		/// <summary>
		/// Precedence: a determined item gives HARVEST regardless of the seed. Otherwise a positive
		/// seed_id gives GROW before finish_time and HARVEST at or after it. Anything else is
		/// EMPTY.
		/// </summary>
		public int state{
			get{
				int result = EMPTY;
				if(is_determine_item){
					result = HARVEST;
				}else if(seed_id > 0){
					if(DateTime.Now < finish_time){
						result = GROW;
					}else{
						result = HARVEST;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Turns negative once finish_time has passed.
		/// </summary>
		public TimeSpan rest_time{
			get{
				return finish_time - DateTime.Now;
			}
		}

		public bool is_determine_item;
		public int bonus_value = 0;
		public List<HarvestInfo> harvest_items = new List<HarvestInfo>();

		public void Copy(FrameSituation value)
		{
			id               = value.id;
			seed_id          = value.seed_id;
			finish_time      = value.finish_time;
			is_determine_item = value.is_determine_item;
			bonus_value	     = value.bonus_value;
			// The list reference is assigned, not duplicated, so both situations share one list of
			// harvest items.
			harvest_items    = value.harvest_items;
		}
	} 

	public class PossessionSeedInfo
	{
		public int seed_id = 0;
		public long item_uid = 0;
		public int amount = 0;
	}
}
