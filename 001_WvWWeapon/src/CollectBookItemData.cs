/*
 * Loads collection-book item rows from a binary table and looks them up. Create(byte[], int) wraps
 * the bytes in a stream for create(InputStream). That method clears old rows, reads a header and a
 * row count, then reads each row at its own offset. find and Find then scan the loaded rows.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of CollectBookItemElement rows, one a record, read by seekElementAt; rows are looked up by itemUniqueNo.
/// </summary>
public class CollectBookItemData
{
	public int element_count;
	public CollectBookItemElement[] elements;

	public CollectBookItemData()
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
		elements = new CollectBookItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Each row is read from its own offset, so fields must be read in their stored order.
			dis.seekElementAt(i);
			CollectBookItemElement element = elements[i] = new CollectBookItemElement();
			element.itemUniqueNo = dis.readInt();
			element.cat1_name = dis.readUtf8Len1();
			element.cat2_name = dis.readUtf8Len1();
			element.itemNo = dis.readInt();
		}
		return true;
	}

	public CollectBookItemElement find(int itemUniqueNo)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first row with this itemUniqueNo, or null when none matches.
		return Array.Find(elements, element => element.itemUniqueNo == itemUniqueNo);
	}

	public CollectBookItemElement Find(Predicate<CollectBookItemElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
