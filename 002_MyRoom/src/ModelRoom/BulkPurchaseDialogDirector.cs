/*
 * Runs the builder's steps in a fixed order, creating the window before the steps that use it, and
 * returns the finished dialog.
 */
namespace ModelRoom
{
	public class BulkPurchaseDialogDirector
	{
		public BulkPurchaseDialog Create(IBulkPurchaseDialogBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomEnterManager();
			builder.SetProductID();
			builder.SetCloseButtonCommand();
			builder.SetHelpBookElement();
			return builder.GetWindow();
		}
	}
}
