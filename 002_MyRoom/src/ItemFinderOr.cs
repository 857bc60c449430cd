/*
 * Filters items with OR logic: an item is kept when any added rule accepts it, so an empty rule
 * list keeps nothing.
 */
using System;
using System.Collections.Generic;

public class ItemFinderOr : ItemFinder
{
	List<ItemFindRule> m_item_find_rules = new List<ItemFindRule>();

	protected ItemFindRule[] item_find_rules
	{
		// Returns a new array each time, so callers cannot change the rule list through it.
		get { return m_item_find_rules.ToArray(); }
	}

	public void AddItemFindRule( ItemFindRule item_find_rule )
	{
		m_item_find_rules.Add( item_find_rule );
	}

	public FullItemInfo[] FindItems( FullItemInfo[] items )
	{
		return Array.FindAll( items, item =>
		{
			// Rules run in the order they were added and stop at the first acceptance.
			foreach( var item_find_rule in m_item_find_rules )
			{
				if( item_find_rule.IsOK( item ) ) return true;
			}

			return false;
		} );
	}
}
