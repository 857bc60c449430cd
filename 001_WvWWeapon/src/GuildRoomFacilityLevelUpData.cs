using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFacilityLevelUpElement rows, one a record, read by seekElementAt; rows are the extra sections of each section table (id), by the experience they need.
/// </summary>
public class GuildRoomFacilityLevelUpData
{
	public int element_count;
	public GuildRoomFacilityLevelUpElement[] elements;

	public GuildRoomFacilityLevelUpData()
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
		elements = new GuildRoomFacilityLevelUpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFacilityLevelUpElement element = elements[i] = new GuildRoomFacilityLevelUpElement();
			element.id = dis.readInt();
			element.exp = dis.readInt();
			element.section_count = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The row of table id with the most experience that exp reaches (null below the first).
	/// </summary>
	public GuildRoomFacilityLevelUpElement FindInExp(int id, int exp)
	{
		GuildRoomFacilityLevelUpElement found = null;
		if (elements != null)
		{
			foreach (GuildRoomFacilityLevelUpElement element in elements)
			{
				if (element.id == id && element.exp <= exp && (found == null || element.exp > found.exp))
				{
					found = element;
				}
			}
		}
		return found;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
