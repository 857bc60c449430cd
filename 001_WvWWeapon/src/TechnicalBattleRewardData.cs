/*
 * Loads reward rows from a versioned stream into a plain array. find returns every row sharing an
 * id, so one id can carry several rows, for example with different rank values. Each row has four
 * item slots.
 */
using Torrelix;
using System.Collections.Generic;
using UnityEngine;

public class TechnicalBattleRewardData
{
	public int							element_count;
	public TechnicalBattleRewardElement[] elements;

	public TechnicalBattleRewardData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes,size);
		if(ist == null) return false;
		bool ret = create(ist);
		ist=null;		
		return ret;
	}

	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short ver;
		dis.readHeader(out ver);

		element_count = dis.readInt();
		// A count of zero or less leaves elements null; find then loops zero times and returns an
		// empty list.
		if(element_count > 0)
		{
			elements = new TechnicalBattleRewardElement[element_count];
		}

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);
			TechnicalBattleRewardElement data = elements[i] = new TechnicalBattleRewardElement();
			data.id = dis.readInt();
			data.rank = dis.readByte();
			data.judge = dis.readInt();
			// Version 0 rows carry three extra ints here, which are read and discarded so the item
			// slots that follow line up.
			if (ver < 1) {
				dis.readInt();
				dis.readInt();
				dis.readInt();
			}
			// Each of the four slots is an int item id followed by a one-byte count.
			for(int n = 0; n < data.item.Length; ++n)
			{
				data.item[n] = dis.readInt();
				data.item_num[n] = dis.readByte();
			}
		}


		return true;
	}

	/// <summary>
	/// Returns an empty list, never null, when no row has the id.
	/// </summary>
	public List<TechnicalBattleRewardElement> find(int in_id)
	{
		var list = new List<TechnicalBattleRewardElement>();

		for(int i=0;i<element_count;i++)
		{
			if(elements[i].id == in_id)
			{
				list.Add(elements[i]);
			}
		}
		return list;
	}

	public void dispose()
	{
		if(elements != null)
		{
			for(int i=0;i<element_count;i++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}
}

/// <summary>
/// Each row holds four item ids, each paired with a byte count.
/// </summary>
public class TechnicalBattleRewardElement
{
	public int id;
	public byte rank;
	public int judge;
	public int[] item;
	public byte[] item_num;

	public TechnicalBattleRewardElement()
	{
		item = new int[4];
		item_num = new byte[4];
	}
}
