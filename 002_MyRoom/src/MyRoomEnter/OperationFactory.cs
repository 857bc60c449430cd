/*
 * Creates a new concrete implementation for each operation interface the room-enter flow uses.
 * Operations.CreateOperations calls each method once to fill its properties.
 */
namespace MyRoomEnter {
	public class OperationFactory : IOperationFactory {
		public IEnterRoomListAcquisition CreateEnterRoomListAcquisition()
		{
			return new EnterRoomListAcquisition();
		}

		public MyRoom.IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition()
		{
			return new MyRoom.PossessionMoneyAcquisition();
		}

		public ILevelConditionAcquisition CreateLevelConditionAcquisition()
		{
			return new LevelConditionAcquisition();
		}

		public IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition()
		{
			return new RoomOpenStatusAcquisition();
		}

		public IRoomEnterManager CreateRoomEnterManager()
		{
			return new RoomEnterManager();
		}

		public MyRoom.IRoomBuyManager CreateRoomBuyManager()
		{
			return new MyRoom.RoomBuyManager();
		}
	}
}
