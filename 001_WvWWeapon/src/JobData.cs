using System;
using System.Collections.Generic;

/// <summary>
/// Table of JobElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class JobData
{
	public int element_count;
	public JobElement[] elements;

	public JobData()
	{
		element_count = 0;
		elements = null;
	}

	public static JobData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.jobData;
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
		elements = new JobElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			JobElement element = elements[i] = new JobElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.jobRank = dis.readInt();
			element.shortname = dis.readUtf8Len1();
			element.descript = dis.readUtf8Len1();
			element.job_no = dis.readInt();
			element.is_skill_complete = dis.readBool();
			element.basicAvatarDisplayMan = dis.readInt();
			element.basicAvatarDisplayWoman = dis.readInt();
			element.defAttackSkillNo = dis.readInt();
			element.weaponCategory = dis.readInt();
			element.japanese_name = dis.readUtf8Len1();
			element.job_id = dis.readInt();
			element.kind = dis.readInt();
			element.isWeapon = dis.readBool();
			element.itemsubKind = dis.readInt();
			element.skillItem = dis.readInt();
		}
		return true;
	}

	public JobElement findById(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
