/*
 * Loads room-size rows from a binary master table and finds them by id or by predicate. Both
 * create overloads end in the stream version, which clears earlier rows, reads a header and a row
 * count, then reads each row's fields in a fixed order that must match the file layout. A lookup
 * returns the first match in table order, or null when nothing is loaded.
 */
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
			element.grid_count_x = dis.readInt();
			element.grid_count_y = dis.readInt();
			element.grid_size = dis.readFloat();
			// C# evaluates constructor arguments left to right, so the three floats are read as x,
			// then y, then z.
			element.first_grid_position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.pattern_suffix = dis.readUtf8Len1();
			element.pattern_preview_setting_id = dis.readInt();
		}
		return true;
	}

	public MyRoomSizeElement Find(int id)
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
