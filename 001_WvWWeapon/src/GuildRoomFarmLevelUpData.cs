using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFarmLevelUpElement rows, one a record, read by seekElementAt; rows are the levels of each level-up table (id), by the experience they need.
/// </summary>
public class GuildRoomFarmLevelUpData
{
	public int element_count;
	public GuildRoomFarmLevelUpElement[] elements;

	public GuildRoomFarmLevelUpData()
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
		elements = new GuildRoomFarmLevelUpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFarmLevelUpElement element = elements[i] = new GuildRoomFarmLevelUpElement();
			element.id = dis.readInt();
			element.level = dis.readInt();
			element.exp = dis.readInt();
			element.section_count_field = dis.readInt();
			element.section_count_fish = dis.readInt();
			element.section_count_tree = dis.readInt();
			element.section_count_mine = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The highest level of table id whose experience exp reaches (null below the first).
	/// </summary>
	public GuildRoomFarmLevelUpElement FindInExp(int id, int exp)
	{
		GuildRoomFarmLevelUpElement found = null;
		if (elements != null)
		{
			foreach (GuildRoomFarmLevelUpElement element in elements)
			{
				if (element.id == id && element.exp <= exp && (found == null || element.level > found.level))
				{
					found = element;
				}
			}
		}
		return found;
	}

	public GuildRoomFarmLevelUpElement FindInLevel(int id, int level)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id && element.level == level);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
