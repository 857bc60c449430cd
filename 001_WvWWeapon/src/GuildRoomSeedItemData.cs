using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomSeedItemElement rows, one a record, read by seekElementAt; rows are looked up by id, or listed by farm kind, level and date.
/// </summary>
public class GuildRoomSeedItemData
{
	public int element_count;
	public GuildRoomSeedItemElement[] elements;

	public GuildRoomSeedItemData()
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
		elements = new GuildRoomSeedItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomSeedItemElement element = elements[i] = new GuildRoomSeedItemElement();
			element.id = dis.readInt();
			element.grow_text_id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.description = dis.readUtf8Len1();
			element.kind = dis.readInt();
			element.level = dis.readInt();
			element.cost = dis.readInt();
			element.harvest_time = TimeSpan.FromMinutes(dis.readInt());
			element.lottery_id_field_fish = dis.readInt();
			element.start_date = MasterDate.Parse(dis.readUtf8Len1());
			element.end_date = MasterDate.Parse(dis.readUtf8Len1());
		}
		return true;
	}

	public GuildRoomSeedItemElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The ids of the seeds of a farm kind open at level and now.
	/// </summary>
	public int[] FindAll(int kind, int level, DateTime now)
	{
		if (elements == null)
		{
			return new int[0];
		}
		GuildRoomSeedItemElement[] found = Array.FindAll(elements, element => element.kind == kind && element.level <= level && MasterDate.InPeriod(element.start_date, element.end_date, now));
		return Array.ConvertAll(found, element => element.id);
	}

	/// <summary>
	/// The seed a tree section grows (0 when none).
	/// </summary>
	public int GetTreeSeedID()
	{
		return GetSeedID(3);
	}

	/// <summary>
	/// The seed a mine section grows (0 when none).
	/// </summary>
	public int GetMineSeedID()
	{
		return GetSeedID(4);
	}

	private int GetSeedID(int kind)
	{
		GuildRoomSeedItemElement element = elements == null ? null : Array.Find(elements, e => e.kind == kind);
		return element == null ? 0 : element.id;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
