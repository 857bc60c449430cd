/*
 * Holds NPC dialogue lines loaded from a versioned binary stream and picks one for an NPC by level
 * and reincarnation count, special condition, random choice, count or page. create disposes any
 * earlier table, then reads each element field by field. Fields newer than the stream's version
 * get defaults. Outside Japanese, the text is replaced from StringTable. Every lookup scans the
 * whole array; the text getters return string.Empty and find returns null when nothing fits.
 */
using Torrelix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcTextData
{
	public int element_count;
	public NpcTextElement[] elements;

	public NpcTextData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if (bis == null)
		{
			return false;
		}
		bool result = this.create(bis);
		bis = null;
		return result;
	}

	public bool create(InputStream ist)
	{
		this.dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		short version;
		// The header version decides which trailing fields exist: 1 adds special_conditions, 2
		// adds text_type, and 3 adds the two reincarnation bounds.
		fileDataInputStream.readHeader(out version);
		this.element_count = fileDataInputStream.readInt();
		if (this.element_count > 0)
		{
			this.elements = new NpcTextElement[this.element_count];
		}
		for (int i = 0; i < this.element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			NpcTextElement npcTextElement = this.elements[i] = new NpcTextElement();
			npcTextElement.text_no = fileDataInputStream.readInt();
			npcTextElement.npc_no = fileDataInputStream.readInt();
			npcTextElement.raise_lv_min = fileDataInputStream.readInt();
			npcTextElement.raise_lv_max = fileDataInputStream.readInt();
			npcTextElement.text = fileDataInputStream.readUtf8Len2();
			if (1 <= version)
			{
				npcTextElement.special_conditions = fileDataInputStream.readByte();
			}
			if (2 <= version)
			{
				npcTextElement.text_type = (NpcTextType)fileDataInputStream.readByte();
			}
			else
			{
				// Older data has no type, so every line counts as Normal. GetPageText uses Normal
				// lines, and the random and count lookups skip them.
				npcTextElement.text_type = NpcTextType.Normal;
			}
			if (3 <= version)
			{
				npcTextElement.raise_reincarnation_count_min = fileDataInputStream.readInt();
				npcTextElement.raise_reincarnation_count_max = fileDataInputStream.readInt();
			}
			else
			{
				// -1 means no bound; GetText and GetRandomText skip a reincarnation check whose
				// bound is negative.
				npcTextElement.raise_reincarnation_count_min = -1;
				npcTextElement.raise_reincarnation_count_max = -1;
			}
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string value;
				// The key is NpcTexts, then text_no, then _1; for example, text_no 12 gives
				// NpcTexts12_1. Without a match the stream text is kept.
				if (StringTable.XlsDataDictionary.TryGetValue("NpcTexts" + npcTextElement.text_no + "_1", out value))
				{
					npcTextElement.text = value;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Nulls each slot before dropping the array, and resets element_count so loops bounded by it
	/// see an empty table.
	/// </summary>
	public void dispose()
	{
		if (this.elements != null)
		{
			for (int i = 0; i < this.element_count; i++)
			{
				if (this.elements[i] != null)
				{
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	/// <summary>
	/// Returns the first element with this npc_no in table order, whatever its level, type or
	/// condition.
	/// </summary>
	public NpcTextElement find(int npc_no)
	{
		for (int i = 0; i < this.element_count; i++)
		{
			if (this.elements[i].npc_no == npc_no)
			{
				return this.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first line in table order whose NPC matches and whose inclusive level range
	/// holds num_lv. text_type is not checked, so Rundom or CountUp lines can be returned too.
	/// </summary>
	public string GetText(int npc_no, int num_lv, int reincarnation_count)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement[] array = this.elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			// A negative bound disables its check. For example, min 2 and max -1 accept any count
			// of 2 or more.
			if (0 <= npcTextElement.raise_reincarnation_count_min && reincarnation_count < npcTextElement.raise_reincarnation_count_min)
			{
				continue;
			}
			if (0 <= npcTextElement.raise_reincarnation_count_max && reincarnation_count > npcTextElement.raise_reincarnation_count_max)
			{
				continue;
			}
			if (npcTextElement.npc_no == npc_no && npcTextElement.raise_lv_min <= num_lv && npcTextElement.raise_lv_max >= num_lv)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}

	public string GetText(int npc_no, int num_lv)
	{
		// Passes reincarnation count 0, so any entry whose minimum is above 0 is skipped.
		return this.GetText(npc_no, num_lv, 0);
	}

	/// <summary>
	/// Matches special_conditions exactly and ignores level, reincarnation and type. An int literal
	/// argument binds to the int overload instead, so callers must pass a byte.
	/// </summary>
	public string GetText(int npc_no, byte sp_con)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement[] array = this.elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.special_conditions == sp_con)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}

	public string GetRandomText(int npc_no)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		List<NpcTextElement> list = new List<NpcTextElement>();
		NpcTextElement[] array = this.elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.Rundom)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		// With int arguments, UnityEngine.Random.Range excludes the upper bound, so index runs
		// from 0 to Count-1.
		int index = UnityEngine.Random.Range(0, list.Count);
		return list[index].text;
	}

	/// <summary>
	/// Applies the same reincarnation and level filters as GetText, but only to Rundom lines, and
	/// picks one of them at random.
	/// </summary>
	public string GetRandomText(int npc_no, int num_lv, int reincarnation_count)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		List<NpcTextElement> list = new List<NpcTextElement>();
		NpcTextElement[] array = this.elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (0 <= npcTextElement.raise_reincarnation_count_min && reincarnation_count < npcTextElement.raise_reincarnation_count_min)
			{
				continue;
			}
			if (0 <= npcTextElement.raise_reincarnation_count_max && reincarnation_count > npcTextElement.raise_reincarnation_count_max)
			{
				continue;
			}
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.Rundom && npcTextElement.raise_lv_min <= num_lv && npcTextElement.raise_lv_max >= num_lv)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		int index = UnityEngine.Random.Range(0, list.Count);
		return list[index].text;
	}

	public string GetRandomText(int npc_no, int num_lv)
	{
		return this.GetRandomText(npc_no, num_lv, 0);
	}

	/// <summary>
	/// Among the NPC's CountUp lines, returns the one whose special_conditions equals count;
	/// otherwise returns the line with the largest value, but only if count is above it. Example
	/// with conditions 1, 3 and 5: count 3 gives the 3 line, count 4 gives empty, and count 7 gives
	/// the 5 line.
	/// </summary>
	public string GetCountText(int npc_no, int count)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		List<NpcTextElement> list = new List<NpcTextElement>();
		NpcTextElement[] array = this.elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.CountUp)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement npcTextElement2 = list[0];
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].special_conditions == count)
			{
				return list[j].text;
			}
			// The comparison is strict, so among equal maxima the earliest line is kept.
			if (npcTextElement2.special_conditions < list[j].special_conditions)
			{
				npcTextElement2 = list[j];
			}
		}
		if (npcTextElement2 != null && npcTextElement2.special_conditions < count)
		{
			return npcTextElement2.text;
		}
		return string.Empty;
	}

	/// <summary>
	/// The page-th (from 0) Normal text of the NPC in table order; empty when it has fewer pages.
	/// </summary>
	public string GetPageText(int npc_no, int page)
	{
		if (this.elements == null || this.element_count <= 0)
		{
			return string.Empty;
		}
		foreach (NpcTextElement npcTextElement in this.elements)
		{
			// page-- runs only after the NPC and type tests pass, so page counts down over this
			// NPC's Normal lines alone. A negative page never reaches 0 and yields empty.
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.Normal && page-- == 0)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}
}
