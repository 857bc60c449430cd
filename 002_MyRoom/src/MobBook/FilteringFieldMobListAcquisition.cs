/*
 * Collects the mobs that appear in one field, in the order the field monster data lists them, and
 * counts how many of them are opened. Each FilteringField call resets both the list and
 * register_count, so they describe only the latest field.
 */
using System.Collections.Generic;

namespace MobBook
{
	public class FilteringFieldMobListAcquisition : IFilteringFieldMobListAcquisition
	{
		private List<MobBar.BarMetaData> m_mobs = new List<MobBar.BarMetaData>();
		private IMobListAcquisiton m_all_mob_list_acquisition;
		private int m_register_count;

		public IMobListAcquisiton all_mob_list_acquisition
		{
			set { m_all_mob_list_acquisition = value; }
		}

		public int register_count
		{
			get { return m_register_count; }
		}

		public MobBar.BarMetaData[] mobs
		{
			get { return m_mobs.ToArray(); }
		}

		public void FilteringField(int field_no)
		{
			MobBar.BarMetaData[] all_mobs	= m_all_mob_list_acquisition.mobs;
			
			m_register_count = 0;
			m_mobs.Clear();
			List<int >mob_no_list = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.GetMobNoListInField(field_no);

			foreach (var mob_no in mob_no_list)
			{
				// FindIndex takes the first match, so a number listed twice for the field adds and
				// counts the same mob twice.
				int index = System.Array.FindIndex(all_mobs, mob_info => mob_info.monster_id == mob_no);
				// Numbers listed for the field but missing from the full list are skipped and not
				// counted.
				if (index < 0)continue;
				m_mobs.Add(all_mobs[index]);
				if(all_mobs[index].is_opened)m_register_count++;
			}
		}	
	}
}
