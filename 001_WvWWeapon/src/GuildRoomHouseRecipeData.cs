using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomHouseRecipeElement rows, one a record, read by seekElementAt; rows are looked up by id, or listed by category and guild points.
/// </summary>
public class GuildRoomHouseRecipeData
{
	public int element_count;
	public GuildRoomHouseRecipeElement[] elements;

	public GuildRoomHouseRecipeData()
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
		elements = new GuildRoomHouseRecipeElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomHouseRecipeElement element = elements[i] = new GuildRoomHouseRecipeElement();
			element.id = dis.readInt();
			element.create_item = dis.readInt();
			element.jpName = dis.readUtf8Len1();
			element.category = dis.readInt();
			element.create_time = dis.readInt();
			element.level = dis.readInt();
			element.guild_point = dis.readInt();
		}
		return true;
	}

	public GuildRoomHouseRecipeElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The recipes of a category that guild_point points can make.
	/// </summary>
	public List<GuildRoomHouseRecipeElement> GetMadePossibleList(int category, int guild_point)
	{
		return elements == null ? new List<GuildRoomHouseRecipeElement>() : new List<GuildRoomHouseRecipeElement>(Array.FindAll(elements, element => element.category == category && element.guild_point <= guild_point));
	}

	/// <summary>
	/// The least and most guild points of the recipes of a category open at housing_level;
	/// both 0 when there is none.
	/// </summary>
	public void GetGPRange(int category, int housing_level, ref int min, ref int max)
	{
		min = 0;
		max = 0;
		bool found = false;
		if (elements == null)
		{
			return;
		}
		foreach (GuildRoomHouseRecipeElement element in elements)
		{
			if (element.category != category || element.level > housing_level)
			{
				continue;
			}
			if (!found || element.guild_point < min)
			{
				min = element.guild_point;
			}
			if (!found || element.guild_point > max)
			{
				max = element.guild_point;
			}
			found = true;
		}
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
