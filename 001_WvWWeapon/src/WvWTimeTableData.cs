using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWTimeTableElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWTimeTableData
{
	public int element_count;
	public WvWTimeTableElement[] elements;

	public WvWTimeTableData()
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
		elements = new WvWTimeTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWTimeTableElement element = elements[i] = new WvWTimeTableElement();
			element.id = dis.readInt();
			element.StartDate = dis.readUtf8Len1();
			element.EndDate = dis.readUtf8Len1();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
