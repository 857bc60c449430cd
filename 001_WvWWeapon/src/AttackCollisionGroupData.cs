using System;
using System.Collections.Generic;

/// <summary>
/// Table of AttackCollisionGroupElement rows, one a record, read by seekElementAt; rows are looked up by hit group.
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
			element.group_no = dis.readInt();
			element.hit_area_no = dis.readInt();
			element.base_position = dis.readInt();
			element.IsSpecifiedDirectionByUser = dis.readBool();
			element.direction_type = dis.readInt();
			element.position_type = dis.readInt();
			element.position_z = dis.readFloat();
			element.position_x = dis.readFloat();
			element.position_y = dis.readFloat();
			element.angle_x = dis.readFloat();
			element.angle_y = dis.readFloat();
			element.angle_z = dis.readFloat();
			element.move_speed = dis.readFloat();
			element.move_type = dis.readInt();
			element.move_type_opt = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// The rows of hit group group_no in table order; empty when the group has none.
	/// </summary>
	public AttackCollisionGroupElement[] Get(int group_no)
	{
		if (elements == null)
		{
			return new AttackCollisionGroupElement[0];
		}
		return Array.FindAll(elements, element => element.group_no == group_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
