using System;
using System.Collections.Generic;

/// <summary>
/// Table of ChallengeDungeonElement rows, one a record, read by seekElementAt; rows are looked up by key_item_no.
/// </summary>
public class ChallengeDungeonData
{
	public int element_count;
	public ChallengeDungeonElement[] elements;

	public ChallengeDungeonData()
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
		elements = new ChallengeDungeonElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ChallengeDungeonElement element = elements[i] = new ChallengeDungeonElement();
			element.key_item_no = dis.readInt();
			element.end_time_hm = dis.readUtf8Len1();
			element.start_time_hm = dis.readUtf8Len1();
			element.campaignId = dis.readUtf8Len1();
			element.end_time = dis.readFloat();
			element.use_dp = dis.readBool();
			element.shop_no = dis.readInt();
			element.start_time = dis.readFloat();
			element.person_num = dis.readInt();
			element.dpMagnification = dis.readFloat();
			element.limit_inspection = dis.readInt();
			element.limit_time = dis.readFloat();
			element.expMagnification = dis.readFloat();
			element.jexpMagnification = dis.readFloat();
			element.moneyMagnification = dis.readFloat();
			element.isGuildOnly = dis.readBool();
			element.isPermitLocale = dis.readBool();
			element.week = dis.readInt();
			element.consumeType = dis.readInt();
			element.dispMessage = dis.readInt();
			element.dungeon_name = dis.readUtf8Len1();
			element.dungeon_id = dis.readInt();
			element.start_floor_no = dis.readInt();
			element.category = (ChallengeDungeonElement.Category)dis.readInt();
			element.supposition_inspection = dis.readInt();
			element.show = dis.readInt();
			element.hide = dis.readBool();
			element.limit_reincarnation_count_min = dis.readInt();
			element.key_dungeon_id = dis.readInt();
			element.open_fee = dis.readInt();
			element.open_fee_scale = dis.readFloat();
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
			element.pet_box_check = dis.readInt();
		}
		return true;
	}

	public ChallengeDungeonElement find(int key_item_no)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.key_item_no == key_item_no);
	}

	public ChallengeDungeonElement Find(Predicate<ChallengeDungeonElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
