using System;
using System.Collections.Generic;

/// <summary>
/// Table of AttackCollisionElement rows, one a record, read by seekElementAt; rows are looked up by display_effect_id.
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
			element.display_effect_id = dis.readInt();
			element.dispEffectElement = dis.readInt();
			element.hitEffectElement = dis.readInt();
			element.shape_radius = dis.readFloat();
			element.damage_effect_id = dis.readInt();
			element.display_effect_start_time = dis.readFloat();
			element.display_effect_exist_time = dis.readFloat();
			element.display_sound_id = dis.readInt();
			element.occur_type = dis.readInt();
			element.shape_length = dis.readFloat();
			element.judgement_start_time = dis.readFloat();
			element.judgement_exist_time = dis.readFloat();
			element.display_sound_start_time = dis.readFloat();
			element.dead_end_effect = dis.readInt();
			element.hit_target = dis.readInt();
			element.damage_special_type = dis.readInt();
			element.shape_type = dis.readInt();
			element.shape_center_angle = dis.readFloat();
		}
		return true;
	}

	public AttackCollisionElement Get(int display_effect_id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.display_effect_id == display_effect_id);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
