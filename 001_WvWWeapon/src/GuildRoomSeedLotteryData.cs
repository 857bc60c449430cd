using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomSeedLotteryElement rows, one a record, read by seekElementAt; rows are the catch times of fishing seeds by id.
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
			element.shortest_time = dis.readInt();
			element.longest_time = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The earliest and latest catch of lottery id (both zero for an unknown id).
	/// </summary>
	public void GetFishTime(int id, out TimeSpan shortest, out TimeSpan longest)
	{
		GuildRoomSeedLotteryElement element = elements == null ? null : Array.Find(elements, e => e.id == id);
		shortest = element == null ? TimeSpan.Zero : TimeSpan.FromMinutes(element.shortest_time);
		longest = element == null ? TimeSpan.Zero : TimeSpan.FromMinutes(element.longest_time);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
