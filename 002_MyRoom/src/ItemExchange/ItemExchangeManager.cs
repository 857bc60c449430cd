/*
 * Runs a requested number of item exchanges as a coroutine, sending one server request per unit
 * and stopping at the first failure. It then builds a message from the string tables and the
 * exchanged item's data, and passes the last result and that message to the callback. The connect
 * counter is raised before the first request and lowered after the callback.
 */
using System;
using System.Collections;

namespace ItemExchange
{
	public class ItemExchangeManager : IItemExchangeManager
	{
		public IEnumerator ExchangeItemTask(Action<ServerApiResult, string> callBack, int exchangeItemID, int exchangeCount)
		{
			ServerApiResult result = ServerApiResult.None;
			string text = null;
			int exchangedCount = 0;
			ConnectCounter.GetInstance().PlusCount();
			// exchangedCount ends as the number of successful requests: requesting 5 with the
			// third failing breaks at 2. A count of 0 sends nothing, leaves result as None and
			// falls through to the success text.
			for (exchangedCount = 0; exchangedCount < exchangeCount; exchangedCount++)
			{
				yield return CommonApi.ItemExchangeStart(delegate(ItemExchangeExecResponsePacket response)
				{
					result = response.Result;
				}, exchangeItemID);
				if (result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					break;
				}
			}
			ItemElement itemElement = null;
			ItemExchangeLineupElement itemExchangeLineupElement = GlobalResources.GLOBAL_RESOURCES.itemExchangeLineupData.Find(e => e.id == exchangeItemID);
			if (itemExchangeLineupElement != null)
			{
				itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemExchangeLineupElement.item_id);
			}
			// If the lineup id or its item is not found, text stays null and the callback still
			// receives the result.
			if (itemElement != null)
			{
				// On a shortfall, the partial-result prefix appears only when at least one
				// exchange succeeded. The failure reason is appended to that prefix, or stands
				// alone when text is still null.
				if (exchangedCount < exchangeCount)
				{
					if (0 < exchangedCount)
					{
						text = string.Format(StringTable.GetStringTable(StringTable.TableData.ItemExchange_PartialResult), exchangeCount, exchangedCount, itemElement.jpName);
					}
					string reason = StringTable.GetStringTable(StringTable.TableData.ItemExchange_Error);
					// TOO_MANY_AMOUNT gets a type-specific reason; ordinary items also map INVENTRY_WEIGHT_OVER,
					// and other results keep the generic error text.
					if (itemElement.isPet)
					{
						if (result == ServerApiResult.GAMEAPIRESULT_TOO_MANY_AMOUNT)
						{
							reason = StringTable.GetStringTable(StringTable.TableData.ItemExchange_PetError);
						}
					}
					else if (itemElement.isFurniture)
					{
						if (result == ServerApiResult.GAMEAPIRESULT_TOO_MANY_AMOUNT)
						{
							reason = StringTable.GetStringTable(StringTable.TableData.ItemExchange_FurnitureError);
						}
					}
					else if (result == ServerApiResult.GAMEAPIRESULT_TOO_MANY_AMOUNT || result == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER)
					{
						reason = StringTable.GetStringTable(StringTable.TableData.ItemExchange_ItemError);
					}
					text = text + reason;
				}
				else if (itemElement.isPet)
				{
					text = string.Format(StringTable.GetStringTable(StringTable.TableData.ItemExchange_PetResult), itemElement.jpName, exchangeCount);
				}
				else if (itemElement.isFurniture)
				{
					text = string.Format(StringTable.GetStringTable(StringTable.TableData.ItemExchange_FurnitureResult), itemElement.jpName, exchangeCount);
				}
				else
				{
					text = string.Format(StringTable.GetStringTable(StringTable.TableData.ItemExchange_ItemResult), itemElement.jpName, exchangeCount);
				}
			}
			callBack(result, text);
			ConnectCounter.GetInstance().MinusCount();
		}
	}
}
