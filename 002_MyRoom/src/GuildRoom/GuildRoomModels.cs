/*
 * Plain data holders for the guild room code. Facility and Furniture keep only ids and look up
 * their master-data elements in GlobalResources on every property read, with no caching.
 * FacilityPeltaTrofo derives its status flags from a facility and a remaining time. MaterialInfo
 * counts items across bag and warehouse arrays.
 */
using System;
using System.Collections.Generic;

namespace GuildRoom
{
	public class GuildInfo
	{
		public long gp;
	}
}
namespace GuildRoom
{
	public class Facility
	{
		public int id;
		public int exp;
		/// <summary>
		/// Looks the id up again on every read, so repeated reads repeat the search.
		/// </summary>
		public GuildRoomFacilityElement facility_element
		{
			get
			{
				return GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find(this.id);
			}
		}
	}
}
namespace GuildRoom
{
	public class FacilityPeltaTrofo
	{
		public Facility facility;
		public int frame_index;
		public TimeSpan rest_time;
		public bool is_open;
		public bool is_permanent_open
		{
			get
			{
				GuildRoomFacilityElement facility_element = this.facility.facility_element;
				// False when no master entry is found, so a missing element never counts as
				// permanently open; facility itself must be set.
				return facility_element != null && facility_element.is_permanent_open;
			}
		}
		public bool is_rest_time_more_one_day
		{
			get
			{
				// Truncates to whole days: 1 day 23 hours gives 1, which is true, while 23 hours
				// gives 0, which is false.
				return (int)this.rest_time.TotalDays >= 1;
			}
		}
		public bool is_empty
		{
			get
			{
				// Empty when the time has run out or the slot holds facility id 0; a rest_time of
				// 0 seconds counts as empty even with a real facility.
				return this.rest_time.TotalSeconds <= 0.0 || this.facility.id == 0;
			}
		}
	}
}
namespace GuildRoom
{
	public class MaterialInfo
	{
		public int stone_amount;
		public int wood_amount;
		public Key[] bag_items;
		public Key[] warehouse_items;
		public int GetItemAmountInBag(int item_id)
		{
			return this.GetItemAmount(this.bag_items, item_id);
		}
		public int GetItemAmountInWarehouse(int item_id)
		{
			return this.GetItemAmount(this.warehouse_items, item_id);
		}
		public int GetItemAmountAll(int item_id)
		{
			// Adds the two counts; for example, 3 in the bag plus 5 in the warehouse gives 8.
			return this.GetItemAmountInBag(item_id) + this.GetItemAmountInWarehouse(item_id);
		}
		private int GetItemAmount(Key[] keys, int item_id)
		{
			int result = 0;
			// Only the first key matching item_id counts, so later duplicates are ignored; an id
			// that is not present gives 0.
			int num = Array.FindIndex<Key>(keys, (Key key) => key.item_id == item_id);
			if (num >= 0)
			{
				result = keys[num].amount;
			}
			return result;
		}
	}
}
namespace GuildRoom
{
	public class Key
	{
		public int item_id;
		public int amount;
	}
}
namespace GuildRoom
{
	public class Furniture
	{
		public int id;
		public long uid;
		public List<Accessory> accessorys = new List<Accessory>();
		public FurnitureElement furniture_element
		{
			get
			{
				return GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(this.id);
			}
		}
		public ItemElement item_element
		{
			get
			{
				// Searches the item table with the same id used for the furniture table.
				return GlobalResources.GLOBAL_RESOURCES.itemData.find(this.id);
			}
		}
		public int GetAccessoryCount()
		{
			return this.accessorys.Count;
		}
	}
}
namespace GuildRoom
{
	public class Accessory
	{
		public Furniture furniture;
		public int placement_no;
		public long parent_uid;
		public int angle;
	}
}
namespace GuildRoom
{
	public class ProductionSituation
	{
		public int frame_index;
		public int recipe_id;
		public DateTime finish_time;
		public bool is_open;
	}
}
