/*
 * Declares field bars, an Update call and a setter for the field-filtered mob list.
 */
namespace MobBook
{
	public interface IFieldListAcquisition
	{
		IFilteringFieldMobListAcquisition field_mob_list { set; }
		FieldBar.BarMetaData[] fields { get; }
		void Update();
	}
}
