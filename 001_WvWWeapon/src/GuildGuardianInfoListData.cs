/*
 * Loads the guild guardian stats table and looks rows up in it. create drops any earlier rows,
 * reads the header and a row count, then for each row reads eight ints (id, stats and guild point
 * cost) followed by two floats for scale and height correction. find returns the first row with
 * the id, or null when none matches or before create; Find does the same for any predicate.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildGuardianInfoListElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildGuardianInfoListData
{
	public int element_count;
	public GuildGuardianInfoListElement[] elements;

	public GuildGuardianInfoListData()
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
		elements = new GuildGuardianInfoListElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildGuardianInfoListElement element = elements[i] = new GuildGuardianInfoListElement();
			element.id = dis.readInt();
			element.atk = dis.readInt();
			element.matk = dis.readInt();
			element.hp = dis.readInt();
			element.def = dis.readInt();
			element.mdef = dis.readInt();
			element.cri = dis.readInt();
			element.cost_gp = dis.readInt();
			// The two floats come after all the ints; reordering these reads would put this row's
			// values in the wrong fields.
			element.scale = dis.readFloat();
			element.y_correction = dis.readFloat();
		}
		return true;
	}

	public GuildGuardianInfoListElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public GuildGuardianInfoListElement Find(Predicate<GuildGuardianInfoListElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
