using System;
using System.Collections.Generic;

/// <summary>
/// Table of AchievementElement rows, one a record, read by seekElementAt; rows are looked up by achive_no.
/// </summary>
public class AchievementData
{
	public int element_count;
	public AchievementElement[] elements;

	public AchievementData()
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
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new AchievementElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AchievementElement element = elements[i] = new AchievementElement();
			element.achive_no = dis.readInt();
			element.categoryName = dis.readUtf8Len1();
			element.value = dis.readInt();
			element.hide = dis.readBool();
			element.google_achieve_id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.achieveComplete = dis.readInt();
			element.buff = dis.readInt();
			element.isPermitLocale = dis.readBool();
			element.kind = dis.readInt();
			element.rewardItems = new AchievementElement.RewardItemInfo[dis.readByte()];
			for (int j = 0; j < element.rewardItems.Length; j++)
			{
				element.rewardItems[j].item_no = dis.readInt();
				element.rewardItems[j].item_num = dis.readInt();
			}
		}
		return true;
	}

	public AchievementElement find(int achive_no)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.achive_no == achive_no);
	}

	public AchievementElement Find(Predicate<AchievementElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
