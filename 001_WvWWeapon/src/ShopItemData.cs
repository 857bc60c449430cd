/*
 * Builds a list-based table of shop-to-item rows keyed by shop number, and returns all item
 * numbers for a shop. ReadKey reads one int as the key, and ReadElement then reads the shop number
 * and the item number as the element. find maps the rows FindInternal returns to their shopItemNo
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemData : Torrelix.DataListAbstract<int, ShopItemElement>
{
	public ShopItemData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	int KeyGet(ShopItemElement element)
	{
		return element.shopNo;
	}

	int ReadKey(Torrelix.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	ShopItemElement ReadElement(Torrelix.BinaryStreamReader reader)
	{
		return new ShopItemElement()
		{
			shopNo = reader.ReadInt(),
			shopItemNo = reader.ReadInt(),
		};
	}

	public List<int> find(int shopNo)
	{
		return FindInternal(shopNo).ConvertAll<int>(item => item.shopItemNo);
	}
}
