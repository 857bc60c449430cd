/*
 * Builder for the MyRoomEnter MenuWindow with a room enter manager, go-other-room, close and help
 * book element.
 */
namespace MyRoomEnter
{
	public interface IMenuWindowBuilder
	{
		void CreateWindow();
		void SetRoomEnterManager();
		void SetGoOtherRoomButtonCommand();
		void SetCloseButtonCommand();
		void SetHelpBookElement();
		MenuWindow GetWindow();
	}
}
