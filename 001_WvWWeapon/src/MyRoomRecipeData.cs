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
			element.category = dis.readInt();
			element.create_item = dis.readInt();
			element.create_time = TimeSpan.FromMinutes(dis.readInt());
			element.cost = dis.readInt();
			element.level = dis.readInt();
			element.material_item_count = dis.readByte();
			element.material_items = new MyRoomRecipeElement.MaterialInfo[element.material_item_count];
			for (int j = 0; j < element.material_item_count; j++)
			{
				element.material_items[j] = new MyRoomRecipeElement.MaterialInfo(dis.readInt(), dis.readInt());
			}
		}
		return true;
	}

	public MyRoomRecipeElement Find(int id)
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

	/// <summary>
	/// The recipes of a category open at housing_level that the player can work on: made with
	/// gold only (no materials), one of their materials is among items, or materials were already
	/// delivered to them (their id is in delivered_recipe_ids).
	/// </summary>
	public MyRoomRecipeElement[] FindAll(int category, int housing_level, MyRoomRecipeElement.MaterialInfo[] items, int[] delivered_recipe_ids)
	{
		if (elements == null)
		{
			return new MyRoomRecipeElement[0];
		}
		return Array.FindAll(elements, element => element.category == category && element.level <= housing_level
			&& (element.material_item_count == 0 || Array.IndexOf(delivered_recipe_ids, element.id) >= 0
				|| Array.Exists(element.material_items, material => Array.Exists(items, item => item.item_id == material.item_id && item.item_amount > 0))));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
