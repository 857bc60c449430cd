/*
 * Declares a mob list filtered by element, which is set from the full mob list.
 */
namespace MobBook
{
	public interface IFilteringElementMobListAcquisition
	{
		IMobListAcquisiton all_mob_list_acquisition { set; }
		MobBar.BarMetaData[] mobs { get; }
		void FilteringElement(ElementType element_type);
	}
}
