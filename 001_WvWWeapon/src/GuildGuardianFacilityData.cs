using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuildGuardianFacilityElement rows, one a record, read by seekElementAt; rows are looked up by no.
/// </summary>
public class GuildGuardianFacilityData
{
	public int element_count;
	public GuildGuardianFacilityElement[] elements;
	/// <summary>The rows grouped by facility type, the types in the order they first appear.</summary>
	public Dictionary<int, List<GuildGuardianFacilityElement>> elementsTypeDictionary = new Dictionary<int, List<GuildGuardianFacilityElement>>();

	public GuildGuardianFacilityData()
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
		elements = new GuildGuardianFacilityElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GuildGuardianFacilityElement element = elements[i] = new GuildGuardianFacilityElement();
			element.no = dis.readInt();
			element.type = dis.readInt();
			element.exp_long = dis.readInt();
			element.value = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.text = dis.readUtf8Len2();
			element.check_skill_lv = dis.readInt();
			element.facility_no = dis.readInt();
			element.rank = dis.readInt();
			element.check_skill_type = dis.readInt();
			List<GuildGuardianFacilityElement> ofType;
			if (!elementsTypeDictionary.TryGetValue(element.type, out ofType))
			{
				ofType = elementsTypeDictionary[element.type] = new List<GuildGuardianFacilityElement>();
			}
			ofType.Add(element);
		}
		return true;
	}

	public GuildGuardianFacilityElement find(int no)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.no == no);
	}

	/// <summary>The facilities of one type (their ranks), in table order; empty for an unknown type.</summary>
	public List<GuildGuardianFacilityElement> GetListFromType(int type)
	{
		List<GuildGuardianFacilityElement> ofType;
		return elementsTypeDictionary.TryGetValue(type, out ofType) ? ofType : new List<GuildGuardianFacilityElement>();
	}

	public GuildGuardianFacilityElement Find(Predicate<GuildGuardianFacilityElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
		elementsTypeDictionary.Clear();
	}
}
