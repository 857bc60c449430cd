/*
 * Holds the mob book's acquisition objects and connects them. CreateOperations must run before any
 * property is read, because until then they are null. It first builds every object from the
 * factory, and then it links them. The field list gets the field-filtering acquisition, and all
 * three filters share the one mob list acquisition as their source. The race and element list
 * acquisitions receive no filter link here.
 */
using UnityEngine;

namespace MobBook {
    public class Operations {
        public IFieldListAcquisition field_list_acquisition { get; set; }
        public IRaceListAcquisition race_list_acquisition { get; set; }
        public IElementListAcquisition element_list_acquisition {  get; set; }
        public IMobListAcquisiton mob_list_acquisition { get; set; }
        public IFilteringFieldMobListAcquisition filtering_field_mob_list_acquisition { get; set; }
        public IFilteringRaceMobListAcquisition filtering_race_mob_list_acquisition { get; set; }
        public IFilteringElementMobListAcquisition filtering_element_mob_list_acquisition { get; set; }

        public void CreateOperations (IOperationFactory factory)
        {
            field_list_acquisition = factory.CreateFieldListAcquisition();
            race_list_acquisition = factory.CreateRaceListAcquisition();
            element_list_acquisition = factory.CreateElementListAcquisition();
            mob_list_acquisition = factory.CreateMobListAcquisition();

            filtering_field_mob_list_acquisition = factory.CreateFilteringFieldMobListAcquisition();
            filtering_race_mob_list_acquisition = factory.CreateFilteringRaceMobListAcquisiton();
            filtering_element_mob_list_acquisition = factory.CreateFilteringElementMobListAcquisition();

            // The links below need all objects to exist, which is why they come after every create
            // call.
            field_list_acquisition.field_mob_list = filtering_field_mob_list_acquisition;

            filtering_field_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
            filtering_race_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
            filtering_element_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
        }
    }
}
