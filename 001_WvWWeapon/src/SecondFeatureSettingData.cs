/*
 * Builds a job-id-keyed table of unlock settings by passing Create a key reader, an element reader
 * and a key selector. ReadElement consumes a fixed layout: a job byte, the unlock level, five item
 * pairs, six skill ids, six skill levels, a flag byte, eighteen skipped ints and two job ids. Zero
 * entries are dropped, so list lengths vary from row to row.
 */
using UnityEngine;

public class SecondFeatureSettingData : Torrelix.DataDicAbstract<int, SecondFeatureSettingElement>
{
	public SecondFeatureSettingData()
	{
	}
	
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	int KeyGet(SecondFeatureSettingElement element)
	{
		return element.jobId;
	}
	
	int ReadKey(Torrelix.BinaryStreamReader reader)
	{
		return reader.ReadByte();
	}
	
	SecondFeatureSettingElement ReadElement(Torrelix.BinaryStreamReader reader)
	{
		SecondFeatureSettingElement element = new SecondFeatureSettingElement();
		element.jobId = reader.ReadByte();
		
		element.unlockLevel = reader.ReadInt();

		// アンロックアイテムNo、数.
		for(int i = 0; i < 5; i++)
		{
			int itemNo = reader.ReadInt();
			int itemNum = reader.ReadInt();

			if(itemNo != 0 && itemNum != 0)
			{
				// A pair is kept only when both the item number and the count are nonzero.
				element.unlockItemDict.Add(itemNo, itemNum);
			}
		}
		
		// 閃きで取得できるスキルID.
		for(int i = 0; i < 6; i++)
		{
			int masterSkillID = reader.ReadInt();
			
			if(masterSkillID != 0)
			{
				element.masterSkillIDList.Add(masterSkillID);
			}
		}
		
		// 閃きで取得できるスキルの最大レベル.
		for(int i = 0; i < 6; i++)
		{
			int masterSkillLevel = reader.ReadInt();
			
			// Zeros are dropped separately in each list, so the ID and level lists stay
			// index-aligned only when their zeros sit in the same slots.
			if(masterSkillLevel != 0)
			{
				element.masterSkillLevelList.Add(masterSkillLevel);
			}
		}
		
		// スキルストーリーOK.
		element.stoneUnlockOk = reader.ReadByte();
		
		// スタイルストーリーOK.
		for(int i = 0; i < 18; i++)
		{
			// These values are read only to move past them in the stream.
			reader.ReadInt();
		}
		
		// 上位ジョブ適正アンロック条件.
		for(int i = 0; i < 2; i++)
		{
			int needMasterJobId = reader.ReadInt();
			if(needMasterJobId != 0)
			{
				element.needMasterJobIDList.Add(needMasterJobId);
			}
		}
		
		return element;
	}
	
	public SecondFeatureSettingElement find(int jobID)
	{
		return FindInternal(jobID);
	}
}
