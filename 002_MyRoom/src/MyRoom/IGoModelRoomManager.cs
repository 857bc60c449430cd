/*
 * Holds a settable field_no. GoModelRoom is a plain call with no callback or Coroutine.
 */
namespace MyRoom
{
	public interface IGoModelRoomManager
	{
		int field_no { get; set; }
		void GoModelRoom();
	}
}
