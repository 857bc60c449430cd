using System;
using System.Collections.Generic;

/// <summary>
/// Table of BuffIconElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class BuffIconData
{
	public int element_count;
	public BuffIconElement[] elements;

	public BuffIconData()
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
		elements = new BuffIconElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			BuffIconElement element = elements[i] = new BuffIconElement();
			element.id = dis.readInt();
			element.icon_name = dis.readUtf8Len1();
			element.target = dis.readByte();
			element.up = dis.readBool();
		}
		return true;
	}

	public BuffIconElement Get(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The up or down icon of status target, or null.
	/// </summary>
	public BuffIconElement Get(byte target, bool up)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.target == target && element.up == up);
	}

		public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
