using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFarmLevelUpElement rows, one a record, read by seekElementAt; rows are looked up by id.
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
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
