using System;
using System.Collections.Generic;

/// <summary>
/// The drops of each monster, one a record (monster number, item count, item numbers), read by
/// seekElementAt and looked up by monster number.
/// </summary>
public class MonsterDropData
{
	public int element_count;
	public MonsterDropElement[] elements;

	public MonsterDropData()
	{
		element_count = 0;
		elements = null;
	}

	public static MonsterDropData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.monsterDropData;
	}

	public bool create(byte[] bytes, int size)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		element_count = dis.readInt();
		elements = new MonsterDropElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MonsterDropElement element = elements[i] = new MonsterDropElement();
			element.monster_id = dis.readInt();
			int count = dis.readByte();
			for (int j = 0; j < count; j++)
			{
				element.itemList.Add(dis.readInt());
			}
		}
		return true;
	}

	public MonsterDropElement Find(int monster_id)
	{
		return elements == null ? null : Array.Find(elements, element => element.monster_id == monster_id);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
