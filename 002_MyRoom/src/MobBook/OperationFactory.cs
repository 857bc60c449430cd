/*
 * Supplies concrete implementations for each list-acquisition interface in the mob book.
 * Operations calls every method once to assemble its objects. Each call returns a new instance, so
 * callers can swap this factory for another IOperationFactory.
 */
using UnityEngine;

namespace MobBook {
    public class OperationFactory : IOperationFactory {
        public IFieldListAcquisition CreateFieldListAcquisition ()
        {
            return new FieldListAcquisition();
        }

        public IRaceListAcquisition CreateRaceListAcquisition()
        {
            return new RaceListAcquisition();
        }

        public IElementListAcquisition CreateElementListAcquisition()
        {
            return new ElementListAcquisition();
        }

        public IMobListAcquisiton CreateMobListAcquisition ()
        {
            return new MobListAcquisiton();
        }

        public IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition ()
        {
            return new FilteringFieldMobListAcquisition();
        }

        public IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton ()
        {
            return new FilteringRaceMobListAcquisition();
        }

        public IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition ()
        {
            return new FilteringElementMobListAcquisition();
        }
    }
}
