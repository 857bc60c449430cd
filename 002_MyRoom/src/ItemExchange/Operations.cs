/*
 * Holds the category list, item list and exchange manager services, all created together from one
 * factory by CreateOperations.
 */
namespace ItemExchange
{
	public class Operations
	{
		public ICategoryListAcquisition category_list_acquisiton { get; set; }

		public IItemListAcquisition item_list_acquisition { get; set; }

		public IItemExchangeManager item_exchange_manager { get; set; }

		public void CreateOperations(IOperationFactory factory)
		{
			this.category_list_acquisiton = factory.CreateCategoryListAcquisition();
			this.item_list_acquisition = factory.CreateItemListAcquisition();
			this.item_exchange_manager = factory.CreateItemExchangeManager();
		}
	}
}
