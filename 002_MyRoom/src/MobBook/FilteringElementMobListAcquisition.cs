/*
 * Narrows the full mob list to mobs whose default element, reduced by CommonUtil.GetElementLevel1,
 * equals the chosen type. all_mob_list_acquisition must be set before FilteringElement runs, and
 * mobs returns a copy of the last result.
 */
using System.Collections.Generic;

namespace MobBook
{
	public class FilteringElementMobListAcquisition : IFilteringElementMobListAcquisition
	{
		private List<MobBar.BarMetaData> m_mobs = new List<MobBar.BarMetaData>();
		private IMobListAcquisiton m_all_mob_list_acquisition;

		public IMobListAcquisiton all_mob_list_acquisition
		{
			set { m_all_mob_list_acquisition = value; }
		}

		public MobBar.BarMetaData[] mobs
		{
			get { return m_mobs.ToArray(); }
		}

		public void FilteringElement(ElementType element_type)
		{
			// Clearing first means each call replaces the result rather than adding to it.
			m_mobs.Clear();
			var whole_data	= m_all_mob_list_acquisition.mobs;
			for(int i = 0; i < whole_data.Length; ++i)
			{
				var mob_data	= whole_data[i];
				var monster		= GlobalResources.GLOBAL_RESOURCES.monsterData.find(mob_data.monster_id);
				// Mobs whose id has no monster record are left out.
				if(monster == null)continue;
				if(CommonUtil.GetElementLevel1((ElementType)monster.def_element_no) != element_type)continue;
				m_mobs.Add(mob_data);
			}
		}
	}
}
