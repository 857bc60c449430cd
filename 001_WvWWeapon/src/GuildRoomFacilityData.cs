/*
 * Loads the guild room facility table from a byte buffer or stream into an array and answers
 * lookups by facility id. create clears any earlier rows, then reads a header, a row count and
 * that many rows field by field. Find scans the rows linearly, and GetSectionID builds on Find to
 * pick one of a facility's four section table ids by farm kind. Before create runs, or after
 * dispose, elements is null and every lookup returns null or 0.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFacilityElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GuildRoomFacilityData
{
	public int element_count;
	public GuildRoomFacilityElement[] elements;

	public GuildRoomFacilityData()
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
		// Clearing first drops the rows of an earlier load before the new count is read.
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		// The count sizes the array; zero gives an empty array, and a negative count makes the
		// allocation throw an OverflowException.
		element_count = dis.readInt();
		elements = new GuildRoomFacilityElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFacilityElement element = elements[i] = new GuildRoomFacilityElement();
			// The reads follow the stored record layout, so reordering them shifts every later
			// field.
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.is_permanent_open = dis.readBool();
			element.level_up_table = dis.readInt();
			element.description = dis.readUtf8Len1();
			element.type = dis.readInt();
			element.cost = dis.readInt();
			element.min_rental_day = dis.readInt();
			element.max_rental_day = dis.readInt();
			element.section_id_field = dis.readInt();
			element.section_id_fish = dis.readInt();
			element.section_id_tree = dis.readInt();
			element.section_id_mine = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// With duplicate ids, the first row in file order wins.
	/// </summary>
	public GuildRoomFacilityElement Find(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// The section table of a farm kind (1 field, 2 fish, 3 tree, 4 mine) of facility id; 0 when
	/// there is none.
	/// </summary>
	public int GetSectionID(int id, int farm_kind)
	{
		GuildRoomFacilityElement element = Find(id);
		if (element == null)
		{
			return 0;
		}
		// For example, GetSectionID(id, 3) returns section_id_tree, while a farm_kind of 0 or 5
		// falls through to 0, the same value a missing facility gives.
		switch (farm_kind)
		{
			case 1: return element.section_id_field;
			case 2: return element.section_id_fish;
			case 3: return element.section_id_tree;
			case 4: return element.section_id_mine;
		}
		return 0;
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
