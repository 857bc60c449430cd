using System;
using System.Collections.Generic;

/// <summary>
/// Table of GameGachasElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class GameGachasData
{
	public int element_count;
	public GameGachasElement[] elements;

	public GameGachasData()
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
		Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new GameGachasElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			GameGachasElement element = elements[i] = new GameGachasElement();
			element.id = dis.readInt();
			element.cost_item = dis.readInt();
			element.set_count = dis.readInt();
			element.title = dis.readUtf8Len1();
			element.cost_amount = dis.readInt();
			element.set_cost_amount = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.isSendLocationGmMail = dis.readBool();
			element.weight = dis.readInt();
			element.itemNo = dis.readInt();
			element.petGachaFlg = dis.readBool();
			element.isSendLocationBagGarage = dis.readBool();
			element.shop_no = dis.readInt();
			element.timeLimitResourceId = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// The gachas of a shop, in table order.
	/// </summary>
	public List<GameGachasElement> FindShopNoElements(int shopNo)
	{
		return elements == null ? new List<GameGachasElement>() : new List<GameGachasElement>(Array.FindAll(elements, element => element.shop_no == shopNo));
	}

	/// <summary>
	/// The gachas that cost the time-limited resource resourceId, in table order.
	/// </summary>
	public List<GameGachasElement> FindFromTimeLimitResourceId(int resourceId)
	{
		return elements == null ? new List<GameGachasElement>() : new List<GameGachasElement>(Array.FindAll(elements, element => element.timeLimitResourceId == resourceId));
	}

	public void Clear()
	{
		elements = null;
		element_count = 0;
	}
}
