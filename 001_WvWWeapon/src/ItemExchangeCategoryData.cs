/*
 * Loads the exchange shop's category rows from a binary table and filters them on request. create
 * empties the table, reads a header and a row count, then seeks to each record and reads its
 * fields in their stored order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemExchangeCategoryElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemExchangeCategoryData
{
	public int element_count;
	public ItemExchangeCategoryElement[] elements;

	public ItemExchangeCategoryData()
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
		elements = new ItemExchangeCategoryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			// Fields are read in the order the record stores them, so reordering these reads
			// shifts the later values of the row.
			ItemExchangeCategoryElement element = elements[i] = new ItemExchangeCategoryElement();
			element.id = dis.readInt();
			element.ui_title_name = dis.readUtf8Len1();
			element.category_name = dis.readUtf8Len1();
			element.shop_no = dis.readInt();
		}
		return true;
	}

	public List<ItemExchangeCategoryElement> FindAll(Predicate<ItemExchangeCategoryElement> match)
	{
		// Before create, or after Dispose, this gives an empty list rather than null.
		return elements == null ? new List<ItemExchangeCategoryElement>() : new List<ItemExchangeCategoryElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
