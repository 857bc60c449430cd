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
			element.isWorldQuest = dis.readBool();
			element.isWorldBossQuest = dis.readBool();
			element.isGuerrillaRaidQuest = dis.readBool();
			element.isItemUseQuest = dis.readBool();
		}
		return true;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
