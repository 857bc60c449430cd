/*
 * Starts the exchange screen for a shop. It wires operations into a UI factory, resets the connect
 * counter and loads the categories, then creates the exchange window from the item list
 * initialization callback.
 */
using System;

namespace ItemExchange
{
	public class UIClient
	{
		public void Start(Action dst, int shop_no)
		{
			UIFactory factory = new UIFactory(dst);
			Operations operations = new Operations();
			operations.CreateOperations(new OperationFactory());
			factory.operations = operations;
			ConnectCounter.GetInstance().ResetCount();
			operations.category_list_acquisiton.Initialize(shop_no);
			operations.item_list_acquisition.Initialize(delegate
			{
				factory.CreateItemExchangeWindow();
			});
		}
	}
}
