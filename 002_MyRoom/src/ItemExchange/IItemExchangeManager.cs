using System;
using System.Collections;

namespace ItemExchange
{
	/// <summary>
	/// Exchanges an item from the lineup a number of times.
	/// </summary>
	public interface IItemExchangeManager
	{
		IEnumerator ExchangeItemTask(Action<ServerApiResult, string> callBack, int exchangeItemID, int exchangeCount);
	}
}
