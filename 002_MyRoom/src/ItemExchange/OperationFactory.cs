/*
 * Supplies the item exchange screen's operations and returns a new instance of the concrete class
 * on every call.
 */
namespace ItemExchange
{
    public class OperationFactory : IOperationFactory
	{
		public ICategoryListAcquisition		CreateCategoryListAcquisition()	{ return new CategoryListAcquisition(); }
		public IItemListAcquisition			CreateItemListAcquisition()		{ return new ItemListAcquisition(); }
		public IItemExchangeManager			CreateItemExchangeManager()		{ return new ItemExchangeManager(); }
	}
}
