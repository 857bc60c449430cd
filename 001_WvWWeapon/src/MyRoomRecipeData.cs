using System;
using System.Collections.Generic;

/// <summary>
/// Table of MyRoomRecipeElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class MyRoomRecipeData
{
	public int element_count;
	public MyRoomRecipeElement[] elements;

	public MyRoomRecipeData()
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
		elements = new MyRoomRecipeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomRecipeElement element = elements[i] = new MyRoomRecipeElement();
			element.id = dis.readInt();
			element.create_item_name = dis.readUtf8Len1();
			element.material_item_count = dis.readByte();
			element.material_items = new MyRoomRecipeElement.MaterialInfo[element.material_item_count];
			for (int j = 0; j < element.material_item_count; j++)
			{
				element.material_items[j] = new MyRoomRecipeElement.MaterialInfo(dis.readInt(), dis.readInt());
			}
		}
		return true;
	}

	public MyRoomRecipeElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public MyRoomRecipeElement Find(Predicate<MyRoomRecipeElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<MyRoomRecipeElement> FindAll(Predicate<MyRoomRecipeElement> match)
	{
		return elements == null ? new List<MyRoomRecipeElement>() : new List<MyRoomRecipeElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
