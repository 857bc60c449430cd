/*
 * Declares a mob list filtered by race ID, which is set from the full mob list.
 */
namespace MobBook
{
	public interface IFilteringRaceMobListAcquisition
	{
		IMobListAcquisiton all_mob_list_acquisition { set; }
		MobBar.BarMetaData[] mobs { get; }
		void FilteringRace(byte race_id);
	}
}
