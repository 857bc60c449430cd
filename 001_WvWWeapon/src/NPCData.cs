using System;
using System.Collections.Generic;

/// <summary>
/// Table of NPCElement rows, one a record, read by seekElementAt; rows are looked up by npcNo.
/// </summary>
public class NPCData
{
	public int element_count;
	public NPCElement[] elements;

	public NPCData()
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
		elements = new NPCElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			NPCElement element = elements[i] = new NPCElement();
			element.npcNo = dis.readInt();
			element.shopNo = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.directionY = dis.readFloat();
			element.resident_effect_id = dis.readUtf8Len1();
			element.position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.fieldNo = dis.readInt();
			element.hideCondition = dis.readInt();
			element.showCondition = dis.readInt();
			element.hideLevel = dis.readInt();
			element.showLevel = dis.readInt();
			element.npcType = dis.readInt();
			element.objType = dis.readInt();
			element.modelPath = dis.readUtf8Len1();
			element.iconName = dis.readUtf8Len1();
			element.IsForceDisp = dis.readBool();
			element.isPermitLocale = dis.readBool();
			element.is_custom_npc = dis.readBool();
			element.custom_npc_id = dis.readInt();
			element.message1 = dis.readUtf8Len1();
			element.message2 = dis.readUtf8Len1();
			element.tall = dis.readInt();
			element.textType = dis.readUtf8Len1();
			element.dispStartDate = dis.readUtf8Len1();
			element.dispEndDate = dis.readUtf8Len1();
			element.hideConditionId = dis.readUtf8Len1();
			element.showConditionId = dis.readUtf8Len1();
			element.receive_damage = dis.readInt();
			element.eventNo = dis.readInt();
			element.value[0] = dis.readInt();
			element.value[1] = dis.readInt();
			element.value[2] = dis.readInt();
			element.value[3] = dis.readInt();
		}
		return true;
	}

	public NPCElement find(int npcNo)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.npcNo == npcNo);
	}

	public NPCElement Find(Predicate<NPCElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		elements = null;
		element_count = 0;
	}
}
