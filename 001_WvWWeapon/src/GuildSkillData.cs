/*
 * Loads the guild skill master table from a byte buffer or any InputStream and answers lookups
 * over it by linear search. Both create overloads end in the stream one, which calls Clear first,
 * so a reload replaces the rows rather than adding to them. The finds return null until a table is
 * loaded and again after Clear.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildSkillElement rows, one a record, read by seekElementAt; rows are looked up by skill_no.
/// </summary>
public class GuildSkillData
{
	public int element_count;
	public GuildSkillElement[] elements;

	public GuildSkillData()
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
		// A negative count from the file makes this allocation throw OverflowException, which
		// leaves element_count set and elements null.
		elements = new GuildSkillElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Each read below takes the next field of the record, so the statements must follow
			// the file's column order; moving one shifts every later field.
			dis.seekElementAt(i);
			GuildSkillElement element = elements[i] = new GuildSkillElement();
			element.skill_no = dis.readInt();
			element.skill_name = dis.readUtf8Len1();
			element.effect_kind = dis.readInt();
			element.use_cost_point = dis.readInt();
			element.skill_type = dis.readInt();
			element.effect_value = dis.readInt();
			element.icon_path = dis.readUtf8Len1();
			element.cost_point = dis.readInt();
			element.available_loguin_num = dis.readInt();
			element.skill_description = dis.readUtf8Len1();
			element.learn_guild_lv = dis.readInt();
			element.effect_level = dis.readInt();
		}
		return true;
	}

	public GuildSkillElement find(int skill_no)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first match in table order, so when skill_no is duplicated the
		// later rows are never returned.
		return Array.Find(elements, element => element.skill_no == skill_no);
	}

	/// <summary>The row of one skill kind (effect_kind) at one level (effect_level), or null.</summary>
	public GuildSkillElement find(int effect_kind, byte effect_level)
	{
		// The byte level widens to int for the compare, so only table levels from 0 to 255 can
		// match.
		return elements == null ? null : Array.Find(elements, element => element.effect_kind == effect_kind && element.effect_level == effect_level);
	}

	public GuildSkillElement Find(Predicate<GuildSkillElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
