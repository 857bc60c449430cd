/*
 * Loads item level rows, each an id, exp and needExp, from a binary table and looks them up.
 * create calls Clear, reads a header and a row count, then seeks to each record and reads its
 * three ints in their stored order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemLevelElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class ItemLevelData
{
	public int element_count;
	public ItemLevelElement[] elements;

	public ItemLevelData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new ItemLevelElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ItemLevelElement element = elements[i] = new ItemLevelElement();
			element.id = dis.readInt();
			element.exp = dis.readInt();
			element.needExp = dis.readInt();
		}
		return true;
	}

	public ItemLevelElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		// A linear search in array order: the first row with the id wins. It returns null when no
		// row matches or nothing is loaded.
		return Array.Find(elements, element => element.id == id);
	}

	public ItemLevelElement Find(Predicate<ItemLevelElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
