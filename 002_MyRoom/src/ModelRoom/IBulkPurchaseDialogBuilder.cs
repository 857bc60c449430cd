/*
 * Declares the build steps and the result of the model room's bulk purchase dialog.
 */
using MyRoomEnter;

namespace ModelRoom
{
	public interface IBulkPurchaseDialogBuilder
	{
		void CreateWindow();
		void SetRoomEnterManager();
		void SetProductID();
		void SetCloseButtonCommand();
		void SetHelpBookElement();
		BulkPurchaseDialog GetWindow();
	}
}
