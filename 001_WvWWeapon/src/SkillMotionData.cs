/*
 * Loads skill motion rows from a binary table and finds them by skill number. While reading, each
 * row's three motion names are turned into entries from a MotionData list. Create clears earlier
 * rows, reads a header and a count, then seeks to each row and reads it. find returns null before
 * any load.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SkillMotionElement rows, one a record, read by seekElementAt; rows are looked up by skill_no.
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

	/// <summary>
	/// Reads the table; each motion name is joined to its motion in motionList.
	/// </summary>
	public bool Create(byte[] bytes, MotionData motionList)
	{
		// The whole array is read as input, and motionList is used for every row, so it has to be
		// loaded before this runs.
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes, bytes.Length);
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
			element.skill_no = dis.readInt();
			// The names are read in casting, invoke, adjustment order and only the found motions
			// are kept, so a name missing from motionList leaves whatever its find returns.
			element.spellcasting_motion = motionList.find(dis.readUtf8Len1());
			element.invoke_motion = motionList.find(dis.readUtf8Len1());
			element.adjustment_motion = motionList.find(dis.readUtf8Len1());
			// All remaining fields follow in fixed file order; moving one read shifts every later
			// field of the row.
			element.spellcasting_sound_id = dis.readUtf8Len1();
			element.invoke_sound_id = dis.readUtf8Len1();
			element.adjustment_effect_id = dis.readUtf8Len1();
			element.adjustment_effect_display_time = dis.readFloat();
			element.adjustment_effect_start_time = dis.readFloat();
			element.spellcasting_effect_id = dis.readUtf8Len1();
			element.spellcasting_effect_display_time = dis.readFloat();
			element.spellcasting_effect_start_time = dis.readFloat();
			element.invoke_effect_id = dis.readUtf8Len1();
			element.invoke_effect_display_time = dis.readFloat();
			element.invoke_effect_start_time = dis.readFloat();
			element.spellcasting_sound_start_time = dis.readFloat();
			element.invoke_sound_start_time = dis.readFloat();
			element.cool_time = dis.readFloat();
		}
		return true;
	}

	public SkillMotionElement find(int skill_no)
	{
		// Returns the first row with that number, scanning in table order.
		return elements == null ? null : Array.Find(elements, element => element.skill_no == skill_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
