using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFarmEffectElement rows, one a record, read by seekElementAt; rows are the effects shown on a section by farm kind, state and bonus.
/// </summary>
public class GuildRoomFarmEffectData
{
	public int element_count;
	public GuildRoomFarmEffectElement[] elements;

	public GuildRoomFarmEffectData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new GuildRoomFarmEffectElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFarmEffectElement element = elements[i] = new GuildRoomFarmEffectElement();
			element.id = dis.readInt();
			element.kind = dis.readInt();
			element.state = dis.readInt();
			element.bonus_value = dis.readInt();
			element.effect_id = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// The row of kind and state with the highest bonus_value that bonus_value reaches.
	/// </summary>
	public GuildRoomFarmEffectElement Find(int kind, int state, int bonus_value)
	{
		GuildRoomFarmEffectElement found = null;
		if (elements != null)
		{
			foreach (GuildRoomFarmEffectElement element in elements)
			{
				if (element.kind == kind && element.state == state && element.bonus_value <= bonus_value
					&& (found == null || element.bonus_value > found.bonus_value))
				{
					found = element;
				}
			}
		}
		return found;
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
