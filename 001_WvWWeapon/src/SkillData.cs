/*
 * Loads skill rows from a binary table and finds them by skill number, optionally choosing by
 * weapon type among several rows that share one number. create(byte[], int) wraps the bytes in a
 * stream and passes it to create(InputStream). That overload clears the earlier table, reads a
 * header and a row count, then seeks to each row and reads its fields. Every lookup scans elements
 * in table order and returns null while nothing is loaded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SkillElement rows, one a record, read by seekElementAt; rows are looked up by skill_no.
/// </summary>
public class SkillData
{
	public int element_count;
	public SkillElement[] elements;

	public SkillData()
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
		elements = new SkillElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			SkillElement element = elements[i] = new SkillElement();
			// Fields are read strictly in file order, so adding, removing or reordering one read
			// shifts every later field of the row.
			element.skill_no = dis.readInt();
			element.consume_jobexp = dis.readInt();
			element.consume_skill_point = dis.readInt();
			// Variable-length lists start with a count byte, then hold that many ints; a zero
			// count gives an empty array.
			element.listSkillCost = new int[dis.readByte()];
			for (int j = 0; j < element.listSkillCost.Length; j++)
			{
				element.listSkillCost[j] = dis.readInt();
			}
			element.skill_type = dis.readInt();
			element.mot_anim_name = dis.readUtf8Len1();
			element.spellcasting_time = dis.readFloat();
			element.adjustment_length = dis.readFloat();
			element.adjustment_type = dis.readByte();
			element.coordinate_selecting = dis.readBool();
			element.adjustment_target = dis.readByte();
			element.cool_time = dis.readFloat();
			element.invoke_time = dis.readFloat();
			element.black_out_time = dis.readFloat();
			element.camera_zoom_id = dis.readInt();
			element.camera_shake_id = dis.readInt();
			element.derivation_type = dis.readInt();
			// Ten hit group numbers are stored as a fixed block with no count before them.
			element.hit_group_no = new int[] { dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt(), dis.readInt() };
			element.stiffen_time = dis.readFloat();
			element.skill_motion_no_by_weapon = new int[dis.readByte()];
			for (int j = 0; j < element.skill_motion_no_by_weapon.Length; j++)
			{
				element.skill_motion_no_by_weapon[j] = dis.readInt();
			}
			element.derivation_skill_id = dis.readInt();
			element.ignore_user_collision = dis.readBool();
			element.weapon_type = dis.readInt();
			element.auto_skill_target = dis.readByte();
			element.auto_skill_range = dis.readByte();
			element.min_range = dis.readFloat();
			element.max_range = dis.readFloat();
			element.script = dis.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// Returns the first row with that number; when several rows share it, one per weapon type, the
	/// result depends on table order.
	/// </summary>
	public SkillElement find(int skill_no)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.skill_no == skill_no);
	}

	/// <summary>
	/// The row of the skill for the weapons: the one for the right weapon type, else the one for
	/// the left, else the one for any weapon (255), else the first.
	/// </summary>
	public SkillElement find(int skill_no, int right_weapon_type, int left_weapon_type)
	{
		if (elements == null)
		{
			return null;
		}
		SkillElement[] rows = Array.FindAll(elements, element => element.skill_no == skill_no);
		// Example: skill 10 has rows with weapon_type 3 and 255. Right 5 and left 3 give the
		// type-3 row. Right 5 and left 7 give the 255 row. If neither of these rows existed, the
		// first row of skill 10 would be used.
		SkillElement row = Array.Find(rows, element => element.weapon_type == right_weapon_type);
		if (row == null)
		{
			row = Array.Find(rows, element => element.weapon_type == left_weapon_type);
		}
		if (row == null)
		{
			row = Array.Find(rows, element => element.weapon_type == 255);
		}
		// Returns null only when no row has this skill number or nothing is loaded.
		return row != null ? row : (rows.Length > 0 ? rows[0] : null);
	}

	/// <summary>
	/// As find(int, int, int), for a skill id written as text; null when it is no number.
	/// </summary>
	public SkillElement find(string skill_id, int right_weapon_type, int left_weapon_type)
	{
		int skill_no;
		// Example: "12" looks up skill 12, while "abc" or null gives null without searching.
		return int.TryParse(skill_id, out skill_no) ? find(skill_no, right_weapon_type, left_weapon_type) : null;
	}

	/// <summary>
	/// Used to look rows up by other fields; returns the first match in table order.
	/// </summary>
	public SkillElement Find(Predicate<SkillElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
