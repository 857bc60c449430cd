/*
 * Groups the operation objects the WvW menu uses: force info, recent log, simple command lists,
 * field info and the simple and rescue command managers, all made together by one
 * IOperationFactory.
 */
namespace WvWMenu
{
    public class Operations
    {
        public IForceInfoAcquisition force_info_acquisition { get; set; }
        public IRacentLogListAcquisition racent_log_list_acquisition { get; set; }
        public ISimpleCommandListAcquisition[] simple_command_list_acquisitions { get; set; }
        public IFieldInfoAcquisition field_info_acquisition { get; set; }
        public ISimpleCommandManager simple_command_manager { get; set; }
        public IRescueCommandManager rescue_command_manager { get; set; }

        /// <summary>
        /// Calls each factory method once, replacing all six properties, then calls Initialize on
        /// every simple command list acquisition in array order. An empty array initializes none.
        /// </summary>
        public void CreateOperations(IOperationFactory factory)
        {
            force_info_acquisition = factory.CreateForceInfoAcquisition();
            racent_log_list_acquisition = factory.CreateRacentLogListAcquisition();
            simple_command_list_acquisitions = factory.CreateSimpleCommandListAcquisitions();
            field_info_acquisition = factory.CreateFieldInfoAcquisition();
            simple_command_manager = factory.CreateSimpleCommandManager();
            rescue_command_manager = factory.CreateRescueCommandManager();

            var simple_command_list_acquisition_count = 0;
            while (simple_command_list_acquisition_count < simple_command_list_acquisitions.Length)
            {
                var simple_command_list_acquisition = simple_command_list_acquisitions[simple_command_list_acquisition_count];
                simple_command_list_acquisition.Initialize();
                simple_command_list_acquisition_count++;
            }
        }
    }
}
