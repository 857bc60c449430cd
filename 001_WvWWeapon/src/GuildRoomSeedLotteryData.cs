using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomSeedLotteryElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildRoomSeedLotteryData
{
	public int element_count;
	public GuildRoomSeedLotteryElement[] elements;

	public GuildRoomSeedLotteryData()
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
		elements = new GuildRoomSeedLotteryElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomSeedLotteryElement element = elements[i] = new GuildRoomSeedLotteryElement();
			element.id = dis.readInt();
		}
		return true;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
