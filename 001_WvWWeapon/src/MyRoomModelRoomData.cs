using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomModelRoomElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomModelRoomData
{
	public int element_count;
	public MyRoomModelRoomElement[] elements;

	public MyRoomModelRoomData()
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
		elements = new MyRoomModelRoomElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomModelRoomElement element = elements[i] = new MyRoomModelRoomElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public List<MyRoomModelRoomElement> FindAll(Predicate<MyRoomModelRoomElement> match)
	{
		return elements == null ? new List<MyRoomModelRoomElement>() : new List<MyRoomModelRoomElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
