/*
 * Loads slot buff rows from a binary master file and looks them up by id or by predicate. create
 * resets the table, reads the header and a row count, then seeks to each row and reads its id,
 * info text and two flags in that fixed order. find and Find return null until create has run, and
 * again after Clear.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SlotBuffElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class SlotBuffData
{
	public int element_count;
	public SlotBuffElement[] elements;

	public SlotBuffData()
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
		// Clear runs first, so a reload never keeps rows from the previous load.
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new SlotBuffElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SlotBuffElement element = elements[i] = new SlotBuffElement();
			element.id = dis.readInt();
			element.buff_info_text = dis.readUtf8Len1();
			element.isOverlap = dis.readBool();
			element.isReflectedCrystalCase = dis.readBool();
		}
		return true;
	}

	public SlotBuffElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public SlotBuffElement Find(Predicate<SlotBuffElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
