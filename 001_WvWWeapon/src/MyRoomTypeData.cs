/*
 * Loads room-type rows from a binary master table and finds them by type id or by predicate. Both
 * create overloads end in the stream version, which first clears earlier rows and then reads a
 * header, a count and that many rows; each row's reads must stay in the file's field order. A
 * lookup returns the first match in table order, or null when nothing is loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomTypeElement rows, one a record, read by seekElementAt; rows are looked up by myroom_type_id.
/// </summary>
public class MyRoomTypeData
{
	public int element_count;
	public MyRoomTypeElement[] elements;

	public MyRoomTypeData()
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
		elements = new MyRoomTypeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomTypeElement element = elements[i] = new MyRoomTypeElement();
			// The key column is myroom_type_id rather than id, and Find(int) matches on it.
			element.myroom_type_id = dis.readInt();
			element.type_name = dis.readUtf8Len1();
			element.cost_level = dis.readInt();
			element.cost_money = dis.readInt();
			element.description = dis.readUtf8Len1();
			element.room_size_id = dis.readInt();
			element.field_id = dis.readInt();
			element.edit_field_id = dis.readInt();
		}
		return true;
	}

	public MyRoomTypeElement Find(int myroom_type_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.myroom_type_id == myroom_type_id);
	}

	public MyRoomTypeElement Find(Predicate<MyRoomTypeElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
