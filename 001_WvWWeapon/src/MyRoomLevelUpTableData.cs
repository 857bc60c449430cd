using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomLevelUpTableElement rows, one a record, read by seekElementAt; rows are looked up by housing level.
/// </summary>
public class MyRoomLevelUpTableData
{
	public int element_count;
	public MyRoomLevelUpTableElement[] elements;

	public MyRoomLevelUpTableData()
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
		elements = new MyRoomLevelUpTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomLevelUpTableElement element = elements[i] = new MyRoomLevelUpTableElement();
			element.id = dis.readInt();
			element.level = dis.readInt();
			element.friend_count = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The friends allowed at housing level (0 for a level not in the table).
	/// </summary>
	public int GetFriendCount(int level)
	{
		MyRoomLevelUpTableElement element = elements == null ? null : Array.Find(elements, e => e.level == level);
		return element == null ? 0 : element.friend_count;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
