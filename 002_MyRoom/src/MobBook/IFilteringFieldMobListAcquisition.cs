/*
 * Declares a mob list filtered by field number, with a register count.
 */
namespace MobBook
{
	public interface IFilteringFieldMobListAcquisition
	{
		IMobListAcquisiton all_mob_list_acquisition { set; }
		int register_count { get; }
		MobBar.BarMetaData[] mobs { get; }
		void FilteringField(int field_no);
	}
}
