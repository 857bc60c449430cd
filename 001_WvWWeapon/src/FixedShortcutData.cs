using System;
using System.Collections.Generic;

/// <summary>
/// Table of FixedShortcutElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FixedShortcutData
{
	public int element_count;
	public FixedShortcutElement[] elements;

	public FixedShortcutData()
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
		elements = new FixedShortcutElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FixedShortcutElement element = elements[i] = new FixedShortcutElement();
			element.id = dis.readInt();
			element.index = dis.readInt();
			element.kind = dis.readInt();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
