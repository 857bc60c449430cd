/*
 * Loads the monster table from a binary blob into an array of Monster rows and serves lookups by
 * monster_no. create clears any earlier table, reads the header and the row count, then seeks to
 * each record and reads its fields in a fixed order. That order includes a byte-counted list of
 * damage areas. find, GetElement and FindById all run the same linear search, and the enumerator
 * yields each row keyed by its monster_no.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of monsters, one a record, read by seekElementAt; rows are looked up by monster_no.
/// </summary>
public class MonsterData
{
	public int element_count;
	public Monster[] elements;

	public MonsterData()
	{
		element_count = 0;
		elements = null;
	}

	public static MonsterData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.monsterData;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		// Drops any earlier table, so a second create replaces the rows rather than adding to
		// them.
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new Monster[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Each row starts at its own record offset. The reads below must follow the table's
			// column order, and the seek means a misread is not carried into the next row.
			dis.seekElementAt(i);
			Monster element = elements[i] = new Monster();
			element.monster_no = dis.readInt();
			element.monster_jname = dis.readUtf8Len1();
			element.msh_name = dis.readUtf8Len1();
			element.scale = dis.readFloat();
			element.tall = dis.readFloat();
			element.status_mhp = dis.readInt();
			element.status_dex = dis.readInt();
			element.status_mspd = dis.readInt();
			element.weapon_min_atk = dis.readInt();
			element.weapon_max_atk = dis.readInt();
			element.weapon_min_magatk = dis.readInt();
			element.weapon_max_magatk = dis.readInt();
			element.protector_phydef = dis.readInt();
			element.protector_magdef = dis.readInt();
			element.model_scale = dis.readFloat();
			element.collision_id = dis.readInt();
			element.not_slip_through_by_skill = dis.readBool();
			element.atk_element_no = dis.readInt();
			element.hit_motion_enabled = dis.readInt();
			// The byte read here is the count of DamageArea entries that follow. For example, 2
			// means two groups of radius, bone name and x, y, z.
			element.damage_area = new DamageArea[dis.readByte()];
			for (int j = 0; j < element.damage_area.Length; j++)
			{
				DamageArea area = element.damage_area[j] = new DamageArea();
				area.damage_radius = dis.readFloat();
				area.bone_name = dis.readUtf8Len1();
				area.position_x = dis.readFloat();
				area.position_y = dis.readFloat();
				area.position_z = dis.readFloat();
			}
			element.def_element_no = dis.readInt();
			element.race = dis.readInt();
			element.is_reincarnation_mob = dis.readBool();
			element.hp_bar_type = dis.readInt();
		}
		return true;
	}

	/// <summary>The monsters in table order, each under its monster_no.</summary>
	public IEnumerator<KeyValuePair<int, Monster>> GetEnumerator()
	{
		// Before create, or after Clear, the enumeration yields nothing instead of failing.
		if (elements == null)
		{
			yield break;
		}
		foreach (Monster element in elements)
		{
			yield return new KeyValuePair<int, Monster>(element.monster_no, element);
		}
	}

	public int elementCount
	{
		get { return element_count; }
	}

	public Monster find(int monster_no)
	{
		if (elements == null)
		{
			return null;
		}
		// This is a linear search. With a duplicate monster_no, the first row in table order wins,
		// and the result is null when no row matches.
		return Array.Find(elements, element => element.monster_no == monster_no);
	}

	public Monster GetElement(int monster_no)
	{
		return find(monster_no);
	}

	public Monster FindById(int monster_no)
	{
		return find(monster_no);
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
