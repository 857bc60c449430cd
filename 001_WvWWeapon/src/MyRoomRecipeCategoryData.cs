using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomRecipeCategoryElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomRecipeCategoryData
{
	public int element_count;
	public MyRoomRecipeCategoryElement[] elements;

	public MyRoomRecipeCategoryData()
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
		elements = new MyRoomRecipeCategoryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomRecipeCategoryElement element = elements[i] = new MyRoomRecipeCategoryElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
		}
		return true;
	}

	public MyRoomRecipeCategoryElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MyRoomRecipeCategoryElement Find(Predicate<MyRoomRecipeCategoryElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<MyRoomRecipeCategoryElement> FindAll(Predicate<MyRoomRecipeCategoryElement> match)
	{
		return elements == null ? new List<MyRoomRecipeCategoryElement>() : new List<MyRoomRecipeCategoryElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
