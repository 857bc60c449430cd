/*
 * Declares a factory for the mob book's operations: the field, race and element lists, the full
 * mob list, and three mob lists filtered by field, race or element.
 */
namespace MobBook
{
	public interface IOperationFactory
	{
		IFieldListAcquisition CreateFieldListAcquisition();
		IRaceListAcquisition CreateRaceListAcquisition();
		IElementListAcquisition CreateElementListAcquisition();
		IMobListAcquisiton CreateMobListAcquisition();
		IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition();
		IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton();
		IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition();
	}
}
