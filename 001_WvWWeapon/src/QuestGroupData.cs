using System;
using System.Collections.Generic;

/// <summary>
/// Table of QuestGroupElement rows, one a record, read by seekElementAt; rows are looked up by questID.
/// </summary>
public class QuestGroupData
{
	public int element_count;
	public QuestGroupElement[] elements;

	public QuestGroupData()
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
		elements = new QuestGroupElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			QuestGroupElement element = elements[i] = new QuestGroupElement();
			element.questID = dis.readInt();
			element.group_no = dis.readInt();
			element.isWorldQuest = dis.readBool();
			element.isWorldBossQuest = dis.readBool();
			element.isGuerrillaRaidQuest = dis.readBool();
			element.isItemUseQuest = dis.readBool();
		}
		return true;
	}

	/// <summary>
	/// Every quest of the quest's group, the quest among them; null when it is in no group.
	/// </summary>
	public QuestGroupElement[] findSameGroupListFromQuestID(int quest_id)
	{
		if (elements == null)
		{
			return null;
		}
		QuestGroupElement own = Array.Find(elements, element => element.questID == quest_id);
		if (own == null || own.group_no == 0)
		{
			return null;
		}
		return Array.FindAll(elements, element => element.group_no == own.group_no);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
