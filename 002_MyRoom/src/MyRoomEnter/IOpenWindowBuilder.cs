/*
 * Builder for an OpenWindow. It attaches a room buy manager, possessed money, a level, a buy
 * dialog OK command, a cancel command, and a sample room button state and command.
 */
namespace MyRoomEnter
{
	public interface IOpenWindowBuilder
	{
		void CreateWindow();
		void SetRoomBuyManager();
		void SetPossessionMoney();
		void SetLevel();
		void SetRoomBuyDialogOKCommand();
		void SetCancelButtonCommand();
		OpenWindow GetWindow();
		void SetSampleRoomButtonState();
		void SetSampleRoomButtonCommand();
	}
}
