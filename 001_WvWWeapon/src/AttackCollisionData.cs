/*
 * Loads skill hit-area definitions from a binary table and finds one by hit_area_no. create
 * empties the table through Clear, reads the header and the row count, then calls seekElementAt
 * with each row index before reading that row's twenty fields. The fields are read in a fixed
 * order, and reordering any read shifts every field after it. Get returns null before create has
 * run and after Clear.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of AttackCollisionElement rows, one a record, read by seekElementAt; rows are looked up by hit_area_no.
/// </summary>
public class AttackCollisionData
{
	public int element_count;
	public AttackCollisionElement[] elements;

	public AttackCollisionData()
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
		elements = new AttackCollisionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AttackCollisionElement element = elements[i] = new AttackCollisionElement();
			element.hit_area_no = dis.readInt();
			element.display_effect_id = dis.readUtf8Len1();
			// The shape fields are spread through the record: the radius is here, while the
			// length, type and center angle come later, so they cannot be read as one block.
			element.shape_radius = dis.readFloat();
			element.damage_effect_id = dis.readUtf8Len1();
			element.display_effect_start_time = dis.readFloat();
			element.display_effect_exist_time = dis.readFloat();
			element.display_sound_id = dis.readUtf8Len1();
			element.occur_type = dis.readInt();
			element.shape_length = dis.readFloat();
			element.judgement_start_time = dis.readFloat();
			element.judgement_exist_time = dis.readFloat();
			element.display_sound_start_time = dis.readFloat();
			element.dead_end_effect = dis.readBool();
			element.hit_target = dis.readInt();
			element.damage_special_type = dis.readInt();
			element.shape_type = dis.readInt();
			element.shape_center_angle = dis.readFloat();
			element.angle_x = dis.readFloat();
			element.angle_y = dis.readFloat();
			element.angle_z = dis.readFloat();
		}
		return true;
	}

	public AttackCollisionElement Get(int hit_area_no)
	{
		if (elements == null)
		{
			return null;
		}
		// The first row with this number wins; the result is null when no row has it.
		return Array.Find(elements, element => element.hit_area_no == hit_area_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
