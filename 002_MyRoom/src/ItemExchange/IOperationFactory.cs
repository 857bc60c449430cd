namespace ItemExchange
{
	/// <summary>
	/// Makes the operations one exchange screen shares.
	/// </summary>
	public interface IOperationFactory
	{
		ICategoryListAcquisition CreateCategoryListAcquisition();

		IItemListAcquisition CreateItemListAcquisition();

		IItemExchangeManager CreateItemExchangeManager();
	}
}
