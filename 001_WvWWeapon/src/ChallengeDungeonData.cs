/*
 * Loads the challenge dungeon table. create clears old rows, reads the header and count, then
 * seeks to each record and reads its fields in stored order, including a length-prefixed list of
 * key dungeon ids and a three-float portal position. Find with an int matches dungeon_id and Find
 * with a predicate takes any test. Both return the first match, or null before loading.
 */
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
			element.campaignId = dis.readInt();
			element.end_time = dis.readUtf8Len1();
			element.use_dp = dis.readInt();
			element.shop_no = dis.readInt();
			element.start_time = dis.readUtf8Len1();
			element.person_num = dis.readInt();
			element.dpMagnification = dis.readFloat();
			element.limit_inspection = dis.readInt();
			element.limit_time = dis.readInt();
			element.expMagnification = dis.readFloat();
			element.jexpMagnification = dis.readFloat();
			element.moneyMagnification = dis.readFloat();
			element.isGuildOnly = dis.readBool();
			element.isPermitLocale = dis.readBool();
			// Casting the read int to an enum never fails, and a number that no member names is
			// kept as it is.
			element.week = (ChallengeDungeonElement.Week)dis.readInt();
			element.consumeType = (ChallengeDungeonElement.ConsumeType)dis.readInt();
			element.dispMessage = dis.readUtf8Len1();
			element.dungeon_name = dis.readUtf8Len1();
			element.dungeon_id = dis.readInt();
			element.start_floor_no = dis.readInt();
			element.category = (ChallengeDungeonElement.Category)dis.readInt();
			element.supposition_inspection = dis.readUtf8Len1();
			element.show = dis.readBool();
			element.hide = dis.readInt();
			element.limit_reincarnation_count_min = dis.readInt();
			// The id list is its count followed by that many ints, so a count of zero gives an
			// empty array.
			element.key_dungeon_id = new int[dis.readInt()];
			for (int k = 0; k < element.key_dungeon_id.Length; k++)
			{
				element.key_dungeon_id[k] = dis.readInt();
			}
			element.open_fee = dis.readInt();
			element.open_fee_scale = dis.readFloat();
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
			element.pet_box_check = dis.readBool();
			// C# evaluates arguments left to right, so the three reads fill x, y and z in stored
			// order.
			element.portal_pop_pos = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.portal_effect_release = dis.readUtf8Len1();
			element.portal_effect_not_release = dis.readUtf8Len1();
		}
		return true;
	}

	public ChallengeDungeonElement Find(int dungeon_id)
	{
		if (elements == null)
		{
			return null;
		}
		// This overload matches dungeon_id, not key_item_no, and an int argument picks it over the
		// predicate overload.
		return Array.Find(elements, element => element.dungeon_id == dungeon_id);
	}

	public ChallengeDungeonElement Find(Predicate<ChallengeDungeonElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void Dispose()
	{
		// After this, both Find overloads return null until create runs again.
		elements = null;
		element_count = 0;
	}
}
