/*
 * Rebuilds the race bar list from the race records the mob book displays, one entry per record in
 * the same order; races stays empty until Update runs.
 */
using UnityEngine;

namespace MobBook
{
	public class RaceListAcquisition : IRaceListAcquisition
	{
		public RaceBar.BarMetaData[] races
		{
			get
			{
				return this.m_races;
			}
		}

		public void Update()
		{
			MonsterRaceElement[] elements = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.GetDisplayMobBookElements();
			int num = elements.Length;
			this.m_races = new RaceBar.BarMetaData[num];
			for (int i = 0; i < num; i++)
			{
				MonsterRaceElement element = elements[i];
				// The record id is narrowed to a byte to fit the bar's constructor.
				this.m_races[i] = new RaceBar.BarMetaData((byte)element.id);
			}
		}

		private RaceBar.BarMetaData[] m_races = new RaceBar.BarMetaData[0];
	}
}
