using UnityEngine;

namespace ItemExchange
{
	/// <summary>
	/// Fetches the exchange lineup and the stacks of its cost items.
	/// </summary>
	public interface IItemListAcquisition
	{
		LineupBar.BarMetaData[] items { get; }

		Coroutine Initialize( System.Action dst );

		void FilteringCategory( int category_id );

		Coroutine UpdateStart( System.Action dst );
	}
}
