/*
 * Narrows the full mob list to mobs whose monster record has the given race byte, keeping the full
 * list's order. all_mob_list_acquisition must be set first, and each FilteringRace call replaces
 * the previous result.
 */
using System.Collections.Generic;

namespace MobBook
{
	public class FilteringRaceMobListAcquisition : IFilteringRaceMobListAcquisition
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

		public void FilteringRace(byte race_id)
		{
			m_mobs.Clear();
			var whole_data	= m_all_mob_list_acquisition.mobs;
			for(int i = 0; i < whole_data.Length; ++i)
			{
				var mob_data	= whole_data[i];
				var monster		= GlobalResources.GLOBAL_RESOURCES.monsterData.find(mob_data.monster_id);
				// Mobs with no monster record are left out.
				if(monster == null)continue;
				if(monster.race != race_id)continue;
				m_mobs.Add(mob_data);
			}
		}
	}
}
