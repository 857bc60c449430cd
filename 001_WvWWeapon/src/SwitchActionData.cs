using System;
using System.Collections.Generic;

/// <summary>
/// Table of SwitchActionElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class SwitchActionData
{
	public int element_count;
	public SwitchActionElement[] elements;

	public SwitchActionData()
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
		elements = new SwitchActionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SwitchActionElement element = elements[i] = new SwitchActionElement();
			element.id = dis.readInt();
			element.clear_condition = dis.readInt();
			element.action_position = dis.readInt();
			element.action_value = dis.readInt();
			element.clear_value = dis.readInt();
			element.angle = dis.readFloat();
			element.action_type = dis.readInt();
			element.loop = dis.readBool();
			element.switch_condition = dis.readInt();
			element.map_no = dis.readInt();
		}
		return true;
	}

	public SwitchActionElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public SwitchActionElement Find(Predicate<SwitchActionElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
