using System;
using System.Collections.Generic;

/// <summary>
/// Table of CustomNPCElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class CustomNPCData
{
	public int element_count;
	public CustomNPCElement[] elements;

	public CustomNPCData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes, int size)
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
		elements = new CustomNPCElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			CustomNPCElement element = elements[i] = new CustomNPCElement();
			element.id = dis.readInt();
			element.avatar_display = dis.readInt();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
