/*
 * Loads the help book master table from a byte buffer or any InputStream. It finds entries by
 * helpNo or by a predicate, and each lookup is a linear search that returns the first match or
 * null. create calls dispose first, so a reload replaces the table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of HelpBookElement rows, one a record, read by seekElementAt; rows are looked up by helpNo.
/// </summary>
public class HelpBookData
{
	public int element_count;
	public HelpBookElement[] elements;

	public HelpBookData()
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
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new HelpBookElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			HelpBookElement element = elements[i] = new HelpBookElement();
			// helpNo is stored as one byte, so it holds values from 0 to 255.
			element.helpNo = dis.readByte();
			element.url = dis.readUtf8Len1();
			element.isPriorityURL = dis.readBool();
			element.contentText = dis.readUtf8Len1();
			element.helpItemName = dis.readUtf8Len1();
			element.released = dis.readBool();
		}
		return true;
	}

	public HelpBookElement find(int helpNo)
	{
		if (elements == null)
		{
			return null;
		}
		// The int argument is compared with the byte field, so a helpNo below 0 or above 255 never
		// matches and the result is null.
		return Array.Find(elements, element => element.helpNo == helpNo);
	}

	public HelpBookElement Find(Predicate<HelpBookElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
