using System;
using System.Collections.Generic;

/// <summary>
/// Table of SkillMotionElement rows, one a record, read by seekElementAt; rows are looked up by spellcasting_sound_id.
/// </summary>
public class SkillMotionData
{
	public int element_count;
	public SkillMotionElement[] elements;

	public SkillMotionData()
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
		elements = new SkillMotionElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SkillMotionElement element = elements[i] = new SkillMotionElement();
			element.spellcasting_sound_id = dis.readInt();
			element.invoke_motion = dis.readInt();
			element.adjustment_motion = dis.readInt();
			element.spellcasting_motion = dis.readInt();
			element.invoke_sound_id = dis.readInt();
			element.adjustment_effect_id = dis.readInt();
			element.adjustment_effect_display_time = dis.readFloat();
			element.adjustment_effect_start_time = dis.readFloat();
			element.spellcasting_effect_id = dis.readInt();
			element.spellcasting_effect_display_time = dis.readFloat();
			element.spellcasting_effect_start_time = dis.readFloat();
			element.invoke_effect_id = dis.readInt();
			element.invoke_effect_display_time = dis.readFloat();
			element.invoke_effect_start_time = dis.readFloat();
			element.spellcasting_sound_start_time = dis.readFloat();
			element.invoke_sound_start_time = dis.readFloat();
			element.cool_time = dis.readFloat();
		}
		return true;
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
