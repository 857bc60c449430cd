/*
 * Declares a builder with CreateUIClient, eight Set methods for the managers, and GetUIClient,
 * which returns the UIClient.
 */
namespace FurnitureControl
{
	public interface UIClientBuilder
	{
		void CreateUIClient();
		void SetSelectFurnitureManager();
		void SetRemovalManager();
		void SetEditManager();
		void SetMoveManager();
		void SetWarehouseManager();
		void SetPlacementAccessoryManager();
		void SetStatusManager();
		void SetRotateAccessoryManager();
		UIClient GetUIClient();
	}
}
