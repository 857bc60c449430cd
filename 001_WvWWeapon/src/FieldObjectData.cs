using System;
using System.Collections.Generic;

/// <summary>
/// Table of FieldObjectElement rows, one a record, read by seekElementAt; rows are looked up by quest_id.
/// </summary>
public class FieldObjectData
{
	public int element_count;
	public FieldObjectElement[] elements;

	public FieldObjectData()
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
		elements = new FieldObjectElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FieldObjectElement element = elements[i] = new FieldObjectElement();
			element.quest_id = dis.readInt();
			element.quest_state = dis.readInt();
			element.position = dis.readInt();
			element.rotation = dis.readInt();
			element.resource_path = dis.readUtf8Len1();
			element.controller = dis.readInt();
		}
		return true;
	}

	public List<FieldObjectElement> FindAll(Predicate<FieldObjectElement> match)
	{
		return elements == null ? new List<FieldObjectElement>() : new List<FieldObjectElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
