/*
 * Loads the table of NPCs placed on guild room farm sections from a byte buffer or stream and
 * finds the row for one section. create clears old rows, then reads the header, the row count and
 * each row's fields in stored order. Find returns null before any load or after Clear.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildRoomFarmPlacementElement rows, one a record, read by seekElementAt; rows are the NPCs standing on the sections of each facility.
/// </summary>
public class GuildRoomFarmPlacementData
{
	public int element_count;
	public GuildRoomFarmPlacementElement[] elements;

	public GuildRoomFarmPlacementData()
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
		elements = new GuildRoomFarmPlacementElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildRoomFarmPlacementElement element = elements[i] = new GuildRoomFarmPlacementElement();
			element.id = dis.readInt();
			element.facility_id = dis.readInt();
			element.kind = dis.readInt();
			element.frame_index = dis.readInt();
			element.npc_id = dis.readInt();
		}
		return true;
	}

	public GuildRoomFarmPlacementElement Find(int facility_id, int kind, int frame_index)
	{
		// All three keys must match; among duplicate rows, the first in file order is returned.
		return elements == null ? null : Array.Find(elements, e => e.facility_id == facility_id && e.kind == kind && e.frame_index == frame_index);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
