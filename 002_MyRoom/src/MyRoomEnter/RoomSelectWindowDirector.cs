/*
 * Builds a RoomSelectWindow by calling the builder's steps in a fixed order.
 */
namespace MyRoomEnter {
	public class RoomSelectWindowDirector {
		
		public RoomSelectWindow Create(IRoomSelectWindowBuilder builder) {
			// The window must be created first, because the later setters configure it.
			builder.CreateWindow();
			builder.SetRoomEnterManager();
			builder.SetRoomListAcquisition();
			builder.SetBackButtonCommand();

			return builder.GetWindow();
		}
	}
}
