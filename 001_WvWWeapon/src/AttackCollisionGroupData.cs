using System;
using System.Collections.Generic;

/// <summary>
/// Table of AttackCollisionGroupElement rows, one a record, read by seekElementAt; rows are looked up by hit_area_no.
/// </summary>
public class AttackCollisionGroupData
{
	public int element_count;
	public AttackCollisionGroupElement[] elements;

	public AttackCollisionGroupData()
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
		elements = new AttackCollisionGroupElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AttackCollisionGroupElement element = elements[i] = new AttackCollisionGroupElement();
			element.hit_area_no = dis.readInt();
			element.base_position = dis.readInt();
			element.IsSpecifiedDirectionByUser = dis.readBool();
			element.direction_type = dis.readInt();
			element.position_type = dis.readInt();
			element.position_z = dis.readFloat();
			element.position_x = dis.readFloat();
			element.position_y = dis.readFloat();
			element.move_speed = dis.readFloat();
			element.move_type = dis.readInt();
			element.move_type_opt = dis.readInt();
		}
		return true;
	}

	public AttackCollisionGroupElement Get(int hit_area_no)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.hit_area_no == hit_area_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
