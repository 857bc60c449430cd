using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomSizeElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomSizeData
{
	public int element_count;
	public MyRoomSizeElement[] elements;

	public MyRoomSizeData()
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
		elements = new MyRoomSizeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomSizeElement element = elements[i] = new MyRoomSizeElement();
			element.id = dis.readInt();
			element.grid_count_x = dis.readFloat();
			element.grid_count_y = dis.readFloat();
			element.grid_size = dis.readInt();
			element.first_grid_position = dis.readInt();
		}
		return true;
	}

	public MyRoomSizeElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MyRoomSizeElement Find(Predicate<MyRoomSizeElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
