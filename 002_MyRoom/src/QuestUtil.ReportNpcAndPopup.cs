/*
 * Holds quest helpers for the room scene. One resolves a report NPC number to its NPC record.
 * Another shows a title-unlock popup for a quest once per player and quest, using a PlayerPrefs
 * flag, and may start a tutorial step. Two private holder classes pair quest targets with counts
 * and reward items with two flags.
 */
using System.Collections.Generic;
using UnityEngine;

//! クエスト周りのUtility関数群.
public sealed partial class QuestUtil : QuestUtilBase
{
	private static CompactDictionary<int, List<int>> m_NewAcceptQuestDic = new CompactDictionary<int, List<int>>();

	//! レポートNPCを確認し、チェンジャー設置候補となるNPCElementを返す
	//! @param reportNpcNo (in) レポートNPCNo
	//! @retval	(NPCElement)NPCElement設置対象となるNPC。設置する必要がない場合はnull
	public static NPCElement CheckEnableReportmapChange(int reportNpcNo)
	{
		//! レポート対象のNPCがいない時
		if (0 >= reportNpcNo)
		{
			return null;
		}

		// If no NPC is found for this number, no candidate is returned.
		NPCElement targetNpcElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(reportNpcNo);

		if (null == targetNpcElement)
		{
			return null;
		}

		// The NPC's fieldNo must resolve in field data, but the NPC itself is what gets returned.
		FieldElement fieldElem = GlobalResources.GLOBAL_RESOURCES.fieldData.find(targetNpcElement.fieldNo);

		//! NPCが所属しているフィールドが不正
		if (fieldElem == null)
		{
			return null;
		}

		return targetNpcElement;
	}

	//! クエストで修得できる称号のポップアップ表示用関数
	public static void CheckQuestAchievementPopUp(QuestElement targetQuest)
	{
		// Nothing happens when the stored flag is nonzero. After showing, the flag is set to 1, so
		// later calls for the same player and quest do nothing.
		string showString = string.Empty;

		//  まだポップアップを表示していないクエストの場合のみ表示する
		if (PlayerPrefs.GetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, targetQuest.quest_id), 0) == 0)
		{
			showString = NGUITools.StripSymbols ( targetQuest.quest_name, string.Empty );
			// The quest name, with symbols stripped, fills the unlock message's format slot.
			showString = string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_ACHIEVEMENT_UNLOCK_MSG), showString);

			//  受注NPCがいる場合は相談テキストを付け加える
			if (targetQuest.accept_npc > 0)
			{
				NPCElement targetNPC = GlobalResources.GLOBAL_RESOURCES.npcData.find(targetQuest.accept_npc);

				if (targetNPC != null)
				{
					// The tips text is added only when accept_npc is positive and that NPC exists.
					showString = showString + StringTable.GetStringTable(StringTable.TableData.MENU_ACHIEVEMENT_TIPS_TEXT);
				}
			}

			//  ポップアップを出す
			UGUI.InformTextWindow.ShowText(showString, false);

			//  チュートリアル管理が存在する場合
			if (TutorialFlowManager.instance)
			{
				// A null result means no tutorial step. Otherwise the index is passed to Call.
				int? mapRaitoBoxIndex = TutorialFlowManager.instance.CheckQuestAchievementPopUp(targetQuest.quest_id);

				//  マップレイドBOXに表示する番号がある
				if (mapRaitoBoxIndex != null)
				{
					TutorialFlowManager.instance.Call(null, (int)mapRaitoBoxIndex);
				}
			}

			//  表示済みにする
			PlayerPrefs.SetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, targetQuest.quest_id), 1);
		}
	}

	/// <summary>
	/// Pairs a quest target with a count.
	/// </summary>
	private class ProgressInfo
	{
		public QuestTargetInfo target;
		public int cnt;

		public ProgressInfo(QuestTargetInfo _target, int _cnt)
		{
			target = _target;
			cnt = _cnt;
		}
	}

	/// <summary>
	/// Pairs a reward item with two flags.
	/// </summary>
	private class RewardItemGetInfo
	{
		public QuestRewardItemInfo reward;
		public bool get;
		public bool send_bag;

		public RewardItemGetInfo(QuestRewardItemInfo _reward, bool _get, bool _send_bag)
		{
			reward = _reward;
			get = _get;
			send_bag = _send_bag;
		}
	}
}
