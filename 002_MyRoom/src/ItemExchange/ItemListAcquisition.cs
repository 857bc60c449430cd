/*
 * Holds the exchange lineup for one category, with how many of each entry's cost item the player
 * holds. Initialize and UpdateStart fetch item stacks through a coroutine. They raise the
 * connection counter before the request, lower it in the callback and then call dst.
 * FilteringCategory builds the entries from the global lineup data using the last fetched stacks,
 * so it belongs after Initialize's callback.
 */
using System;
using UnityEngine;


namespace ItemExchange
{
	/// <summary>
    /// アイテム所持数表示拡張パック：取得処理
    /// </summary>	
	public class ItemListAcquisition : IItemListAcquisition
	{
		LineupBar.BarMetaData[] m_itmes = new LineupBar.BarMetaData[0];
		CompactDictionary<int, int> m_item_stacks = new CompactDictionary<int, int>();


		public	LineupBar.BarMetaData[]		items{ get { return m_itmes; }}


		public Coroutine Initialize( System.Action dst )
		{
			// Empties the list at once, so no entries from an earlier category show while the
			// fetch is pending.
			m_itmes = new LineupBar.BarMetaData[0];

			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetItemStacksStart( (CompactDictionary<int, int> item_stacks) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				m_item_stacks = item_stacks;
				dst.Invoke();
			});
		}


		/// <summary>
        /// カテゴリー絞込
        /// </summary>
		public void FilteringCategory( int category_id )
		{
			ItemExchangeLineupElement[] ee = GlobalResources.GLOBAL_RESOURCES.itemExchangeLineupData.FindAll( e => e.category_id == category_id ).ToArray();

			int n = ee.Length;

			m_itmes =  new LineupBar.BarMetaData[n];

			for( int i=0; i<n; ++i )
			{
                var e = ee[i];

				int costItemPossessionCount = 0;

				m_item_stacks.TryGetValue( e.cost_item_id, out costItemPossessionCount );

				m_itmes[i] = new LineupBar.BarMetaData( e, costItemPossessionCount );
			}
		}


		public Coroutine UpdateStart( System.Action dst )
		{
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetItemStacksStart( (item_stacks) =>
			{
                // The list is read when the response arrives, so a category filtered while the
                // request was pending is the one that gets its counts refreshed.
                var items = m_itmes;

				ConnectCounter.GetInstance().MinusCount();
				m_item_stacks = item_stacks;

				for( int i=0; i<items.Length; ++i )
				{
                    var e = items[i];
					int costItemPossessionCount = 0;

					m_item_stacks.TryGetValue( e.costItemNo, out costItemPossessionCount );

					e.costItemPossessionCount = costItemPossessionCount;
				}
				dst.Invoke();
			});
		}
	}
}
