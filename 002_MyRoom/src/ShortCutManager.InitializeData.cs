/*
 * Clears every skill shortcut whose skill the character no longer holds. The coroutine first loads
 * the learned, slot and reinforcement-bonus skill lists, plus job storage on title login or job
 * change. It also loads equipment and inventory unless they are passed in, storing them in
 * m_EqListPacket and m_ItemList. Each shortcut slot is checked against learned skills first, then
 * slot skills, then bonus skills, and a shortcut found in none is reset. It finishes by resetting
 * forced-disabled skills and refreshing the shortcut buttons. It must run as a coroutine so each
 * network wait completes before the checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public partial class ShortCutManager : MonoBehaviour 
{
	public enum CreateSkillResult
	{
		OK,
		Not_Possess,
		Stack_Over,
		Inventory_Over,
		Material_Lock,
		Processing,
		Failed,
	};

	/// <summary>
	/// 動的初期化の為の情報を取得する
	/// </summary>
	/// <param name="_jobchange">ジョブチェンジか</param>
	/// <param name="equipResponse">装備一覧(nullなら取得する)</param>
	/// <param name="bags">所持品(nullなら取得する)</param>
	/// <param name="use_eqlist_time_skillbtn">装備一覧の使用時間</param>
	public IEnumerator GetInitializeData(bool _jobchange, EquipListResponsePacket equipResponse, InventoryListResponsePacket.Bag[] bags, float use_eqlist_time_skillbtn)
	{
		// These start as empty arrays so the checks below see no skills if the load callback
		// doesn't assign them.
		int[] learnSkill = new int[0];
		int[] slotSkill = new int[0];
		int[] reinBonusSkill = new int[0];
		// This stays null unless fetched below, and while null the job-storage rule in the
		// ownership check is skipped.
		JobStrageRespons.JobStrageInfo[] jobStrageInfos = null;
		// スキルスロット一括習得とジョブストレージを取得する。
		yield return CommonApi.LerningSkillLoadListStart((infos, slotInfos, reinBonusInfoS) =>
		{
			learnSkill = infos;
			slotSkill = slotInfos;
			reinBonusSkill = reinBonusInfoS;
		}, false, false);
		// Job storage is only fetched on title login or job change; otherwise learned skills are
		// judged without it.
		if (NetManager.inst.isTitleLogin || _jobchange)
		{
			yield return CommonApi.GetJobStrageList((arg1)=>
			{
				jobStrageInfos = arg1;
			});
		}

		if (equipResponse != null)
		{
			m_EqListPacket = equipResponse;
		}
		else
		{
			yield return GetEquipList();
		}

		if (bags != null)
		{
			m_ItemList = bags;
		}
		else
		{
			yield return GetInventoryItemList();
		}

		var jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(
			PlayerController.inst.playerStatus.featureNo);
		SkillShortcutData shortcutData;	// ショートカット
		SkillItemElement skillItemElement;	// スキルマスター
		bool isOwned;

		// No character's shortcuts are loaded yet (the manager wakes with the game system, before a
		// character is chosen): there is nothing to check.
		if (myCharaShortcut == null)
		{
			yield break;
		}

		for (int i = 0; i < SHORTCUT_MAX_COUNT; ++i)
		{
			shortcutData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (shortcutData == null || shortcutData.skillInfo == null)
			{
				continue;
			}
			isOwned = false;
			// Only the first matching learned entry is examined, because the break at the end
			// leaves the loop whether or not the master lookup found the skill.
			for (int j = 0; j < learnSkill.Length; j++) 
			{
				int skillNo = learnSkill [j];
				if (skillNo != shortcutData.skillInfo.skillItemNo) 
				{
					continue;
				}
				skillItemElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillNo);
				if (skillItemElement != null)
				{
					isOwned = true;
					// Without job storage a learned skill is owned. Skills with isMasterRegist of 2
					// stay owned even when job storage holds them.
					if (jobStrageInfos != null && skillItemElement.isMasterRegist != 2)
					{
						foreach (var info in jobStrageInfos)
						{
							// For example, a learned skill that also appears in job storage counts
							// as not owned while the current job's jobRank is 0 or 1, but stays
							// owned at jobRank 2 or above.
							if (info.master_skillitem_no == skillNo && jobElement.jobRank < 2)
							{
								isOwned = false;
								break;
							}
						}
					}
				}
				break;
			}
			// A skill rejected by the learned check can still be kept when it appears in the
			// slot-skill list, and likewise in the bonus list below.
			if (!isOwned && slotSkill != null)
			{
				for (int j = 0; j < slotSkill.Length; j++) 
				{
					int skillNo = slotSkill [j];
					if (skillNo == shortcutData.skillInfo.skillItemNo) 
					{
						isOwned = true;
						break;
					}
				}
			}
			if (!isOwned && reinBonusSkill != null)
			{
				for (int j = 0; j < reinBonusSkill.Length; j++) 
				{
					int skillNo = reinBonusSkill [j];
					if (skillNo == shortcutData.skillInfo.skillItemNo) 
					{
						isOwned = true;
						break;
					}
				}
			}
			if (!isOwned)
			{
				ShortcutReset(i);
			}
		}

		// The weapon-usage check runs only when the caller supplied the bags and a positive usage
		// time.
		if (bags != null && use_eqlist_time_skillbtn > 0f)
		{
			SetUsedWeaponCheckEqlistInfo(m_EqListPacket, bags, use_eqlist_time_skillbtn);
		}

		ResetForceNotUseSkill();
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}
}
