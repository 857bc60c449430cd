/*
 * Loads the guide-line table from a binary stream and answers questions about it. create drops any
 * earlier rows, reads the header and a row count, then for each row moves to its record and reads
 * its fields in a fixed order, including two count-prefixed lists and a packed color.
 * GetElementToQueue and ContainsTargetQuest walk the loaded rows and find nothing before create
 * has run. Instance hands back the table held in GlobalResources.GLOBAL_RESOURCES.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of GuideLineElement rows, one a record, read by seekElementAt; rows are looked up by guideID.
/// </summary>
public class GuideLineData
{
	public int element_count;
	public GuideLineElement[] elements;

	public GuideLineData()
	{
		element_count = 0;
		elements = null;
	}

	public static GuideLineData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.guideLineData;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		// Rows from an earlier load are dropped before the new count is read.
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new GuideLineElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Positions the reader at row i before its fields are read; the reads after it must
			// stay in this order, or every later value of the row lands in the wrong field.
			dis.seekElementAt(i);
			GuideLineElement element = elements[i] = new GuideLineElement();
			element.guideID = dis.readInt();
			element.targetInfo.type = (GuideLineElement.TargetType)dis.readInt();
			element.targetInfo.id = dis.readInt();
			element.targetInfo.npcType = dis.readInt();
			element.targetInfo.pos = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			// Nested lists: a one-byte count of condition groups, then for each group a one-byte
			// count of its ints. For example counts 2, then 1 with one id, then 3 with three ids,
			// give groups of 1 and 3 ids.
			element.conditionIdList = new int[dis.readByte()][];
			for (int j = 0; j < element.conditionIdList.Length; j++)
			{
				element.conditionIdList[j] = new int[dis.readByte()];
				for (int k = 0; k < element.conditionIdList[j].Length; k++)
				{
					element.conditionIdList[j][k] = dis.readInt();
				}
			}
			element.conditionType = (GuideLineElement.ConditionType)dis.readInt();
			// Any nonzero int reads as true.
			element.via_transport = dis.readInt() != 0;
			element.missionDescText = dis.readUtf8Len1();
			// Three bytes for red, green and blue, each scaled from 0–255 to 0–1, with alpha fixed
			// at 1; bytes 255, 128, 0 give about (1, 0.502, 0, 1).
			element.lineColor = new UnityEngine.Color(dis.readByte() / 255f, dis.readByte() / 255f, dis.readByte() / 255f, 1f);
			element.skipTriggerId = dis.readInt();
			element.showFieldsNo = new int[dis.readByte()];
			for (int j = 0; j < element.showFieldsNo.Length; j++)
			{
				element.showFieldsNo[j] = dis.readInt();
			}
			element.makerEffectName = dis.readUtf8Len1();
			element.quest_kind = dis.readInt();
			element.targetMob1 = dis.readInt();
			element.targetMob2 = dis.readInt();
			element.targetMob3 = dis.readInt();
			element.targetItem1 = dis.readInt();
			element.targetItem2 = dis.readInt();
			element.targetItem3 = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// Puts every guide line in the queue in table order, after what it already holds.
	/// </summary>
	public void GetElementToQueue(ref Queue<GuideLineElement> queue)
	{
		// Before create there are no rows, and the queue is left as it was.
		if (elements == null)
		{
			return;
		}
		foreach (GuideLineElement element in elements)
		{
			queue.Enqueue(element);
		}
	}

	/// <summary>
	/// Whether a guide line leads to the quest: it targets the quest, or a quest condition of the
	/// line names it.
	/// </summary>
	public bool ContainsTargetQuest(int quest_id)
	{
		if (elements == null)
		{
			return false;
		}
		foreach (GuideLineElement element in elements)
		{
			if (element.targetInfo.type == GuideLineElement.TargetType.Quest && element.targetInfo.id == quest_id)
			{
				return true;
			}
			// Only these four condition types treat their ids as quests, so an achievement id
			// equal to quest_id does not count as a match.
			bool questCondition = element.conditionType == GuideLineElement.ConditionType.QUEST_ACCEPT
				|| element.conditionType == GuideLineElement.ConditionType.QUEST_UPDATE
				|| element.conditionType == GuideLineElement.ConditionType.QUEST_CLEAR
				|| element.conditionType == GuideLineElement.ConditionType.FirstAccept;
			if (questCondition && element.ContainsConditionId(quest_id))
			{
				return true;
			}
		}
		return false;
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
