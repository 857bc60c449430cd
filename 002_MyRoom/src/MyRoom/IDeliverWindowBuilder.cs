/*
 * Builder for a DeliverWindow whose Set steps attach a deliver manager, items and a cancel
 * command. GetWindow returns the window.
 */
namespace MyRoom
{
	public interface IDeliverWindowBuilder
	{
		void CreateWindow();
		void SetDeliverManager();
		void SetDeliverItems();
		void SetCancelButtonCommand();
		DeliverWindow GetWindow();
	}
}
