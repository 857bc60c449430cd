/*
 * Holds one job's unlock settings: a level, required items with counts, skills with their maximum
 * levels, required higher jobs and a byte flag. The constructor creates every collection empty, so
 * the reader can add to them directly. IsStoneUnlockOk treats any nonzero flag byte as true.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecondFeatureSettingElement
{
	public byte         jobId;                                                  // 職業ID.
	public int          unlockLevel;                                            // アンロック開始レベル.
	public CompactDictionary<int, int> unlockItemDict;                              // アンロックアイテムNo、数.
	public List<int>    masterSkillIDList;                                      // 閃きで取得できるスキルIDリスト.
	public List<int>    masterSkillLevelList;                                   // 閃きで取得できるスキルの最大レベルリスト.
	public byte			stoneUnlockOk;											// スキルストーリーアンロックフラグ.
	public List<int>    needMasterJobIDList;				//上位ジョブ適正アンロック条件.
	
	public SecondFeatureSettingElement()
	{
		unlockItemDict = new CompactDictionary<int, int>();
		masterSkillIDList		= new List<int>();
		masterSkillLevelList	= new List<int>();
		needMasterJobIDList = new List<int>();
	}

	public bool IsStoneUnlockOk
	{
		get
		{
			return stoneUnlockOk != 0;
		}
	}
}
