/*
 * Wraps server request/response exchanges for point-ranking events, tweet wording, guild battle
 * scores and results, and the item sell history with buyback. Most methods build one request
 * packet, pass it to NetManager.inst.ExchangePacket and forward the typed response to the caller's
 * dst callback; the returned Coroutine lets the caller yield until the exchange finishes.
 * ListupItemSellHistory instead is an IEnumerator that reads page 0, then fetches the remaining
 * pages and merges them in page order into one ItemSellHistoryListResponsePacket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class CommonApi : CommonUtil
{
	public static Coroutine GetTotalPointRankingEventMyRanking(Action<TotalPointRankingEventMyRankingDataResponse> dst)
	{
		return NetManager.inst.ExchangePacket<TotalPointRankingEventMyRankingDataResponse>(delegate(TotalPointRankingEventMyRankingDataResponse obj)
		{
			dst(obj);
		}, new TotalPointRankingEventMyRankingDataRequestPacket(0));
	}

	public static Coroutine UseTotalPointRankingEventStaminaRecoverItem(Action<TotalPointRankingEventStaminaRecoverItemUseResponse> dst, int item_no)
	{
		return NetManager.inst.ExchangePacket<TotalPointRankingEventStaminaRecoverItemUseResponse>(delegate(TotalPointRankingEventStaminaRecoverItemUseResponse obj)
		{
			dst(obj);
		}, new TotalPointRankingEventStaminaRecoverItemUseRequestPacket(item_no));
	}

	public static Coroutine GetTweetBuffWording(System.Action<TweetBuffWordingResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket(delegate(TweetBuffWordingResponsePacket res)
		{
			dst(res);
		}, new TweetBuffWordingRequestPacket());
	}


	public static Coroutine GetBattleDataAndCheatRanking(Action<AsfGuildBattleGetScoreResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetScoreResponsePacket>(delegate(AsfGuildBattleGetScoreResponsePacket obj)
		{
			dst(obj);
		}, new AsfGuildBattleGetScoreRequestPacket(), 10);
	}

	public static Coroutine GetGuildWarBattleResult(Action<AsfGuildBattleGetResultResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetResultResponsePacket>(delegate(AsfGuildBattleGetResultResponsePacket obj)
		{
			dst(obj);
		}, new AsfGuildBattleGetResultRequestPacket());
	}

	/// <summary>
	/// Must be driven as a coroutine; dst is called once at the end with every page merged, and
	/// capacity comes from page 0 only.
	/// </summary>
	public static IEnumerator ListupItemSellHistory(Action<ItemSellHistoryListResponsePacket> dst)
	{
		List<InventoryListResponsePacket.Bag> itemList = new List<InventoryListResponsePacket.Bag>();
		int maxPage = 0;
		int capacity = 0;
		// Page 0 is awaited first because its response supplies maxSplit (the page count) and
		// capacity; until its callback runs both stay 0, which leads to the single-page branch.
		yield return NetManager.inst.ExchangePacket<ItemSellHistoryByPageResponsePacket>(delegate(ItemSellHistoryByPageResponsePacket obj)
		{
			itemList.AddRange(obj.dataS);
			maxPage = obj.maxSplit;
			capacity = obj.capacity;
		}, new ItemSellHistoryByPageRequest(0, 5));
		if (maxPage > 1)
		{
			List<Coroutine> related = new List<Coroutine>();
			List<List<InventoryListResponsePacket.Bag>> pageItemLists = new List<List<InventoryListResponsePacket.Bag>>();
			// Up to 10 pages: every remaining request starts at once, then each is awaited in
			// order and its items appended right after, so itemList keeps page order; e.g. maxPage
			// 4 starts pages 1 to 3 into pageItemLists[0] to [2].
			if (maxPage <= 10)
			{
				for (int page = 1; page < maxPage; page++)
				{
					pageItemLists.Add(new List<InventoryListResponsePacket.Bag>());
					// Index page - 1 is valid because exactly one list is added per page just
					// before it.
					related.Add(ListupItemSellHistoryTask(page, pageItemLists[page - 1]));
				}
				for (int i = 0; i < related.Count; i++)
				{
					yield return related[i];
					itemList.AddRange(pageItemLists[i]);
				}
			}
			else
			{
				// More than 10 pages are requested in two batches. E.g. maxPage 12 gives half 6:
				// pages 1 to 5 start, page becomes 6 == half so those five are awaited; then pages
				// 6 to 11 start and page reaching 12 triggers the second wait.
				int half = maxPage / 2;
				int page = 1;
				while (page < maxPage)
				{
					pageItemLists.Add(new List<InventoryListResponsePacket.Bag>());
					related.Add(ListupItemSellHistoryTask(page, pageItemLists[page - 1]));
					page++;
					if (page == half || page >= maxPage)
					{
						for (int i = 0; i < related.Count; i++)
						{
							yield return related[i];
						}
						// Clearing makes the second wait cover only the second batch's coroutines.
						related.Clear();
					}
				}
				// Merging happens only after both batches finish, appending the lists in page
				// order.
				for (int i = 0; i < pageItemLists.Count; i++)
				{
					itemList.AddRange(pageItemLists[i]);
				}
			}
			ItemSellHistoryListResponsePacket response = new ItemSellHistoryListResponsePacket();
			response.capacity = capacity;
			response.dataS = itemList.ToArray();
			dst(response);
		}
		else
		{
			ItemSellHistoryListResponsePacket response = new ItemSellHistoryListResponsePacket();
			response.capacity = capacity;
			response.dataS = itemList.ToArray();
			dst(response);
		}
	}

	/// <summary>
	/// The three identifiers go into the request unchanged; nothing is checked on this side.
	/// </summary>
	public static Coroutine BuyBack(int inventoryIndex, long itemUid, int itemNo, Action<ItemSellHistoryBuybackResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket(delegate(ItemSellHistoryBuybackResponsePacket res)
		{
			dst(res);
		}, new ItemSellHistoryBuybackRequest(inventoryIndex, itemUid, itemNo), 0);
	}
}
