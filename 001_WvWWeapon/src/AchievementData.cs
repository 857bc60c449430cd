/*
 * Loads achievement definitions from a binary table into an array and answers lookups over it.
 * create first empties the table through dispose, reads the header and a row count, then calls
 * seekElementAt with each row index before reading that row's fields. The fields must be read in
 * exactly this order, because moving any read shifts every field after it. The lookups and
 * AllCategoryNames give null or an empty array before create has run and after dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of AchievementElement rows, one a record, read by seekElementAt; rows are looked up by achive_no.
/// </summary>
public class AchievementData
{
	public int element_count;
	public AchievementElement[] elements;

	public AchievementData()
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
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new AchievementElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AchievementElement element = elements[i] = new AchievementElement();
			element.achive_no = dis.readInt();
			element.categoryName = dis.readUtf8Len1();
			// The goal values come as a one-byte count followed by that many ints; reward items
			// below use the same count-then-entries layout.
			element.value = new int[dis.readByte()];
			for (int j = 0; j < element.value.Length; j++)
			{
				element.value[j] = dis.readInt();
			}
			element.hide = dis.readByte();
			element.google_achieve_id = dis.readUtf8Len1();
			element.name = dis.readUtf8Len1();
			element.description = dis.readUtf8Len1();
			element.achieveComplete = dis.readInt();
			element.buff = dis.readUtf8Len1();
			element.isPermitLocale = dis.readBool();
			element.kind = dis.readInt();
			element.rewardItems = new AchievementElement.RewardItemInfo[dis.readByte()];
			for (int j = 0; j < element.rewardItems.Length; j++)
			{
				element.rewardItems[j].item_no = dis.readInt();
				element.rewardItems[j].item_num = dis.readInt();
			}
			element.reward_money = dis.readInt();
			element.reward_exp = dis.readInt();
			element.reward_jexp = dis.readInt();
			element.reward_shop_coin = dis.readInt();
			element.reward_gacha_ticket = dis.readInt();
			element.etcRewardType = (AchievementElement.EtcRewardType)dis.readInt();
			element.etcRewardId = dis.readInt();
			element.etcRewardCount = dis.readInt();
			// startDate falls back to DateTime.MinValue and endDate to DateTime.MaxValue, so a row
			// with both bounds empty passes isDuringPeriod at any time.
			element.startDate = ReadDate(dis.readUtf8Len1(), DateTime.MinValue);
			element.endDate = ReadDate(dis.readUtf8Len1(), DateTime.MaxValue);
		}
		return true;
	}

	/// <summary>
	/// A period bound written "yyyy/MM/dd HH:mm:ss"; an empty or unreadable one leaves the period
	/// open on that side.
	/// </summary>
	static DateTime ReadDate(string text, DateTime open)
	{
		DateTime date;
		// TryParseExact with the invariant culture takes only this exact pattern, so a one-digit
		// day or a missing time part yields open rather than throwing.
		return DateTime.TryParseExact(text, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? date : open;
	}

	/// <summary>
	/// The category names of the achievements, each once, in table order.
	/// </summary>
	public string[] AllCategoryNames
	{
		get
		{
			List<string> names = new List<string>();
			if (elements != null)
			{
				foreach (AchievementElement element in elements)
				{
					// A name's place in the result is set where it first appears, and later
					// repeats are skipped.
					if (!names.Contains(element.categoryName))
					{
						names.Add(element.categoryName);
					}
				}
			}
			return names.ToArray();
		}
	}

	public AchievementElement find(int achive_no)
	{
		if (elements == null)
		{
			return null;
		}
		// Array.Find returns the first row with that number, so a later row with the same number
		// is never returned here; the result is null when none matches.
		return Array.Find(elements, element => element.achive_no == achive_no);
	}

	public AchievementElement Find(Predicate<AchievementElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
