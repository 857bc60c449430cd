using System;
using System.Collections.Generic;

/// <summary>
/// Table of ChallengeDungeonFloorElement rows, one a record, read by seekElementAt; rows are looked up by floor_id.
/// </summary>
public class ChallengeDungeonFloorData
{
	public int element_count;
	public ChallengeDungeonFloorElement[] elements;

	public ChallengeDungeonFloorData()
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
		elements = new ChallengeDungeonFloorElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ChallengeDungeonFloorElement element = elements[i] = new ChallengeDungeonFloorElement();
			element.floor_id = dis.readInt();
		}
		return true;
	}

	public ChallengeDungeonFloorElement find(int floor_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.floor_id == floor_id);
	}

	public ChallengeDungeonFloorElement Find(Predicate<ChallengeDungeonFloorElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
