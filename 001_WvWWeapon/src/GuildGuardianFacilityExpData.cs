/*
 * Loads the table of facility materials and filters it. Each row gives an item number, the
 * facility type it feeds and the experience one piece gives. create drops any earlier rows, reads
 * the header and a row count, then reads three ints per row.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildGuardianFacilityExpElement rows, one a record, read by seekElementAt; rows are looked up by item_no.
/// </summary>
public class GuildGuardianFacilityExpData
{
	public int element_count;
	public GuildGuardianFacilityExpElement[] elements;

	public GuildGuardianFacilityExpData()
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
		elements = new GuildGuardianFacilityExpElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildGuardianFacilityExpElement element = elements[i] = new GuildGuardianFacilityExpElement();
			element.item_no = dis.readInt();
			element.type = dis.readInt();
			element.exp = dis.readInt();
		}
		return true;
	}

	/// <summary>The materials a facility of the given type takes, in table order.</summary>
	public List<GuildGuardianFacilityExpElement> find(int type)
	{
		// Filters on type, not item_no. It builds a new list on each call, empty before create or
		// for an unmatched type, so changing the list never touches the table.
		return elements == null ? new List<GuildGuardianFacilityExpElement>() : new List<GuildGuardianFacilityExpElement>(Array.FindAll(elements, element => element.type == type));
	}

	public GuildGuardianFacilityExpElement Find(Predicate<GuildGuardianFacilityExpElement> match)
	{
		// The first matching row in table order, or null when none matches or before create.
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
