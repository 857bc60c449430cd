/*
 * Loads the exchange shop's lineup rows from a binary table and searches them. Each row is an item
 * with its cost item, cost count and category. create empties the table, reads a header and a row
 * count, then seeks to each record and reads it. find, Find and FindAll search the loaded rows in
 * array order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemExchangeLineupElement rows, one a record, read by seekElementAt; rows are looked up by item_id.
/// </summary>
public class ItemExchangeLineupData
{
	public int element_count;
	public ItemExchangeLineupElement[] elements;

	public ItemExchangeLineupData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new ItemExchangeLineupElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemExchangeLineupElement element = elements[i] = new ItemExchangeLineupElement();
			// Reads follow the record's stored order, with item_id first and id third, and
			// changing that order mixes up the values.
			element.item_id = dis.readInt();
			element.cost_item_count = dis.readInt();
			element.id = dis.readInt();
			element.cost_item_id = dis.readInt();
			element.category_id = dis.readInt();
		}
		return true;
	}

	public ItemExchangeLineupElement find(int item_id)
	{
		if (elements == null)
		{
			return null;
		}
		// A linear search that returns the first row for the item, so with duplicate item_ids only
		// the earliest counts. It returns null before create.
		return Array.Find(elements, element => element.item_id == item_id);
	}

	public ItemExchangeLineupElement Find(Predicate<ItemExchangeLineupElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<ItemExchangeLineupElement> FindAll(Predicate<ItemExchangeLineupElement> match)
	{
		return elements == null ? new List<ItemExchangeLineupElement>() : new List<ItemExchangeLineupElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
