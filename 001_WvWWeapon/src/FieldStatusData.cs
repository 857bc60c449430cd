using System;
using System.Collections.Generic;

/// <summary>
/// Table of FieldStatusElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FieldStatusData
{
	public int element_count;
	public FieldStatusElement[] elements;

	public FieldStatusData()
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
		elements = new FieldStatusElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FieldStatusElement element = elements[i] = new FieldStatusElement();
			element.id = dis.readInt();
		}
		return true;
	}

	/// <summary>Whether the field is listed, so that status is adjusted on it.</summary>
	public bool IsAdjustStatusField(int fieldNo)
	{
		return elements != null && System.Array.Exists(elements, element => element.id == fieldNo);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
