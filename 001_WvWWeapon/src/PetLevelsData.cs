/*
 * Loads pet level rows into a list keyed by level, where rows for different level tables can share
 * a level. find fetches the rows for a level and returns the one whose table_no matches, or null.
 */
using Torrelix;
using System;

public class PetLevelsData : DataListAbstract<int, PetLevelsElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, PetLevelsElement>(this.ReadElement), new Func<PetLevelsElement, int>(this.KeyGet));
	}

	private int KeyGet(PetLevelsElement element)
	{
		return (int)element.level;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		// The key is read as a short and widened to int, matching the cast of level in KeyGet.
		return (int)reader.ReadShort();
	}

	private PetLevelsElement ReadElement(BinaryStreamReader reader)
	{
		return new PetLevelsElement
		{
			level = reader.ReadShort(),
			total_exp = reader.ReadInt(),
			point = reader.ReadInt(),
			table_no = reader.ReadInt()
		};
	}

	public PetLevelsElement find(int table_no, short lv)
	{
		System.Collections.Generic.List<PetLevelsElement> list = this.FindInternal((int)lv);
		for (int i = 0; i < list.Count; i++)
		{
			if (table_no == list[i].table_no)
			{
				return list[i];
			}
		}
		return null;
	}
}
