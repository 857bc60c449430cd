/*
 * Holds one instance of each room-enter operation interface. CreateOperations fills all six from a
 * factory and replaces any earlier values. The public setters let individual operations be
 * assigned on their own.
 */
namespace MyRoomEnter {
	
	public class Operations {
		public IEnterRoomListAcquisition enter_room_list_acquisition { get; set; }
		public MyRoom.IPossessionMoneyAcquisition possession_money_acquisition { get; set; }
		public ILevelConditionAcquisition level_condition_acquisition { get; set; }
		public IRoomOpenStatusAcquisition room_open_status_acquisition { get; set; }
		public IRoomEnterManager room_enter_manager { get; set; }
		public MyRoom.IRoomBuyManager room_buy_manager { get; set; }

		/// <summary>
		/// After this call every property is non-null, provided the factory never returns null.
		/// </summary>
		public void CreateOperations(IOperationFactory factory)
		{
			enter_room_list_acquisition = factory.CreateEnterRoomListAcquisition();
			possession_money_acquisition = factory.CreatePossessionMoenyAcquisition();
			level_condition_acquisition = factory.CreateLevelConditionAcquisition();
			room_open_status_acquisition = factory.CreateRoomOpenStatusAcquisition();
			room_enter_manager = factory.CreateRoomEnterManager();
			room_buy_manager = factory.CreateRoomBuyManager();
		}
	}
}
