using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SwitchActionElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class SwitchActionData
{
	public int element_count;
	public SwitchActionElement[] elements;

	public SwitchActionData()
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
		elements = new SwitchActionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SwitchActionElement element = elements[i] = new SwitchActionElement();
			element.id = dis.readInt();
			element.clear_condition = dis.readInt();
			element.action_position = Optional(dis.readBool(), new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat()));
			element.action_value = dis.readUtf8Len1();
			element.clear_value = dis.readInt();
			element.angle = Optional(dis.readBool(), dis.readFloat());
			element.action_type = dis.readInt();
			element.loop = dis.readBool();
			element.switch_condition = dis.readInt();
			element.map_no = dis.readInt();
			element.area_left_bottom = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.area_right_top = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
		}
		return true;
	}

	/// <summary>
	/// A column that may be unset: its flag is read before its value, and both are always read.
	/// </summary>
	private static T? Optional<T>(bool has, T value) where T : struct
	{
		return has ? value : (T?)null;
	}

	/// <summary>
	/// The rows on map map_no.
	/// </summary>
	public SwitchActionElement[] FindInMapNo(int map_no)
	{
		return elements == null ? new SwitchActionElement[0] : Array.FindAll(elements, element => element.map_no == map_no);
	}

	/// <summary>
	/// The rows cleared when switch id fires (clear condition 1 with id as clear value).
	/// </summary>
	public SwitchActionElement[] FindInClearSwitchID(int id)
	{
		return elements == null ? null : Array.FindAll(elements, element => element.clear_condition == 1 && element.clear_value == id);
	}

	public SwitchActionElement find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public SwitchActionElement Find(Predicate<SwitchActionElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
