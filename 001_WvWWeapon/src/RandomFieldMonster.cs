using System.Collections.Generic;

/// <summary>
/// A monster that may appear at random on a field, and how often.
/// </summary>
public class RandomFieldMonster
{
	public static List<RandomFieldMonster> datLists = new List<RandomFieldMonster>();

	public int fieldNo;
	public int monsterNo;
	public int rate;

	public static List<RandomFieldMonster> CreateList(InputStream ist)
	{
		List<RandomFieldMonster> list = new List<RandomFieldMonster>();
		FileDataInputStream dis = new FileDataInputStream(ist);
		dis.readHeader();
		int count = dis.readInt();
		for (int i = 0; i < count; i++)
		{
			dis.seekElementAt(i);
			RandomFieldMonster monster = new RandomFieldMonster();
			monster.fieldNo = dis.readInt();
			monster.monsterNo = dis.readInt();
			monster.rate = dis.readInt();
			list.Add(monster);
		}
		return list;
	}
}
