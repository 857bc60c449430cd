using System;
using System.Collections.Generic;

/// <summary>
/// Table of WvWWeaponSkillTableElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class WvWWeaponSkillTableData
{
	public int element_count;
	public WvWWeaponSkillTableElement[] elements;

	public WvWWeaponSkillTableData()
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
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new WvWWeaponSkillTableElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			WvWWeaponSkillTableElement element = elements[i] = new WvWWeaponSkillTableElement();
			element.id = dis.readInt();
			element.team = dis.readInt();
			element.skillIDList = new List<int>(new int[dis.readByte()]);
			for (int j = 0; j < element.skillIDList.Count; j++)
			{
				element.skillIDList[j] = dis.readInt();
			}
		}
		return true;
	}

	/// <summary>
	/// The rows of one table (one a weapon page, in table order) whose team passes isTeam;
	/// with includeAnyTeam, rows of team 0 (either team) are taken too.
	/// </summary>
	public List<WvWWeaponSkillTableElement> FindTableList(int tableId, Predicate<int> isTeam, bool includeAnyTeam)
	{
		List<WvWWeaponSkillTableElement> list = new List<WvWWeaponSkillTableElement>();
		if (elements == null)
		{
			return list;
		}
		foreach (WvWWeaponSkillTableElement element in elements)
		{
			if (element.id == tableId && (isTeam(element.team) || (includeAnyTeam && element.team == 0)))
			{
				list.Add(element);
			}
		}
		return list;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
