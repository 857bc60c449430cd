/*
 * Loads skill item rows from a binary table, finds them by skill item number and relates skills of
 * one line by walking their numbers down to level 1. Instance returns the table held in
 * GlobalResources, so callers share that one copy. create(byte[], int) wraps the bytes and passes
 * them to create(InputStream). That overload clears earlier rows, reads a header and a count, then
 * seeks to each row and reads it field by field.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of SkillItemElement rows, one a record, read by seekElementAt; rows are looked up by skill_item_no.
/// </summary>
public class SkillItemData
{
	public int element_count;
	public SkillItemElement[] elements;

	public SkillItemData()
	{
		element_count = 0;
		elements = null;
	}

	public static SkillItemData Instance()
	{
		// No new table is made here; the result is the global table as it stands.
		return GlobalResources.GLOBAL_RESOURCES.skillItemData;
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
		elements = new SkillItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Fields must be read in exactly the file's order; moving one read shifts every later
			// field of the row.
			dis.seekElementAt(i);
			SkillItemElement element = elements[i] = new SkillItemElement();
			element.skill_item_no = dis.readInt();
			element.japanese_name = dis.readUtf8Len1();
			element.skill_level = dis.readInt();
			element.icon_texture_name = dis.readUtf8Len1();
			element.unique_flg = dis.readBool();
			element.trigger = dis.readInt();
			element.limitLv = dis.readInt();
			// Each list starts with a count byte and then holds that many ints, so a zero count
			// leaves an empty array.
			element.precondition_skill_item_no = new int[dis.readByte()];
			for (int j = 0; j < element.precondition_skill_item_no.Length; j++)
			{
				element.precondition_skill_item_no[j] = dis.readInt();
			}
			element.costPoint = dis.readInt();
			element.charge0_normal_skill_id = dis.readInt();
			element.IsDefaultSKill = dis.readBool();
			element.skillboost_buff_id = dis.readInt();
			element.master_skillitem_no = dis.readInt();
			element.skillItem = dis.readInt();
			element.clear_quest_no = dis.readInt();
			element.IsActiveSkill = dis.readBool();
			element.isMasterRegist = dis.readByte();
			element.branchType = dis.readInt();
			element.usedWeapons = new int[dis.readByte()];
			for (int j = 0; j < element.usedWeapons.Length; j++)
			{
				element.usedWeapons[j] = dis.readInt();
			}
			element.usedDualType = new int[dis.readByte()];
			for (int j = 0; j < element.usedDualType.Length; j++)
			{
				element.usedDualType[j] = dis.readInt();
			}
			element.charge0_jumpping_skill_id = dis.readInt();
			element.charge0_riding_skill_id = dis.readInt();
			element.charge1_normal_skill_id = dis.readInt();
			element.charge1_jumpping_skill_id = dis.readInt();
			element.charge1_riding_skill_id = dis.readInt();
			element.charge2_normal_skill_id = dis.readInt();
			element.charge2_jumpping_skill_id = dis.readInt();
			element.charge2_riding_skill_id = dis.readInt();
			element.charge3_normal_skill_id = dis.readInt();
			element.charge3_jumpping_skill_id = dis.readInt();
			element.charge3_riding_skill_id = dis.readInt();
			element.charge1_charge_time = dis.readFloat();
			element.charge2_charge_time = dis.readFloat();
			element.charge3_charge_time = dis.readFloat();
			element.job_no = dis.readInt();
			// job_no and jobNo are two separate ints in the record, and both must be read to keep
			// the row aligned.
			element.jobNo = dis.readInt();
			element.condition_display = dis.readInt();
			element.limit_reincarnation_count_min = dis.readInt();
			element.id = dis.readInt();
			element.job_id = dis.readInt();
			element.IsManualPassive = dis.readBool();
			element.japanese_description = dis.readUtf8Len1();
			element.skillboost_cost_jexp = dis.readInt();
		}
		return true;
	}

	public SkillItemElement find(int skill_item_no)
	{
		if (elements == null)
		{
			return null;
		}
		// Linear scan; null when the table is not loaded or the number is absent.
		return Array.Find(elements, element => element.skill_item_no == skill_item_no);
	}

	public SkillItemElement Find(Predicate<SkillItemElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	/// <summary>
	/// The level-1 skill of the line skill_item_no belongs to: a line's levels are numbered on from
	/// its level-1 skill, so the numbers are walked down to the row of level 1 (null past a gap).
	/// </summary>
	public SkillItemElement GetLevelOneSkill(int skill_item_no)
	{
		SkillItemElement element = find(skill_item_no);
		// Example: if 102 is level 3, 101 level 2 and 100 level 1, the walk steps 102, 101, 100
		// and stops there. If 101 were missing, the loop would end with null. A row at level 1 or
		// lower is returned as it is.
		while (element != null && element.skill_level > 1)
		{
			element = find(element.skill_item_no - 1);
		}
		return element;
	}

	/// <summary>
	/// Whether both skills belong to one line (have the same level-1 skill).
	/// </summary>
	public bool CompareSkill_Node(int skill_item_no_a, int skill_item_no_b)
	{
		SkillItemElement a = GetLevelOneSkill(skill_item_no_a);
		// Compares the two level-1 rows by reference. A null for the first skill gives false, so
		// two unknown numbers never count as one line.
		return a != null && a == GetLevelOneSkill(skill_item_no_b);
	}

	public void Clear()
	{
		// Until create runs again, find and GetLevelOneSkill return null.
		elements = null;
		element_count = 0;
	}
}
