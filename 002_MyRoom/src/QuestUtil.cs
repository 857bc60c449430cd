/*
 * Keeps a per-player list of newly accepted quest IDs, keyed by the main player's number, and
 * builds the quest order menu and its text. Each list operation reads
 * NetManager.inst.mainPlayer.playerNo on every call, so it acts only on the current player's
 * entry. The menu factories all go through CreateQuestMenu, which reuses a live menu instance
 * instead of creating a second one. The string builders turn a quest, its order category and
 * optional accept, inventory, equipment and room data into one-line summaries or multi-line
 * details. The simple-string overload works out a progress value first, then hands off to the
 * formatting overload.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed partial class QuestUtil : QuestUtilBase
{
	/// <summary>
	/// The player's list is created on the first add. An ID already in the list is not added again,
	/// so the list holds no duplicates.
	/// </summary>
	public static void AddNewAcceptQuest(int quest_ID)
	{
		if (!m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo))
		{
            m_NewAcceptQuestDic.Add(NetManager.inst.mainPlayer.playerNo, new List<int>());
        }
        if (!m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Contains(quest_ID))
        {
            m_NewAcceptQuestDic[NetManager
				.inst.mainPlayer.playerNo].Add(quest_ID);
        }
    }
    public static void DeleteNewAcceptQuest(int quest_ID)
    {
		if (m_NewAcceptQuestDic != null)
		{
			if (ContainsNewAcceptQuest(quest_ID))
			{
				m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Remove(quest_ID);
			}
		}
    }
    /// <summary>
    /// Returns false both when the player has no list yet and when the list lacks the ID.
    /// </summary>
    public static bool ContainsNewAcceptQuest(int quest_ID)
    {
        if (m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo))
        {
            if (m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Contains(quest_ID))
            {
                return true;
			}
		}
        return false;
	}
    /// <summary>
    /// Returns zero when the player has never had a list, rather than failing on the missing key.
    /// </summary>
    public static int NewAcceptQuestNum()
    {
        if (m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo))
        {
            return m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Count;
        }
        return 0;
	}
    /// <summary>
    /// Clears only when the current player already has an entry. The list object stays in the
    /// dictionary, so later adds reuse it.
    /// </summary>
    public static void ResetNewAcceptQuestList()
    {
		if (m_NewAcceptQuestDic != null)
		{
            if (m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo))
            {
                m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Clear();
				// The SuspendQuest call with -1 runs only together with an actual clear, not when
				// the player has no entry.
				SceneManager.questProgressManager.SuspendQuest(-1);
			}
		}
	}
    public static GameObject CreateNPCQuestMenu(params int[] _shop_no)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key. The first NPC menu opening therefore
        // sets the tutorial flag to 1, and later openings leave it as it is.
        if (PlayerPrefs.GetInt("ui_02099_QuestWindowTutorial") == 0)
        {
            PlayerPrefs.SetInt("ui_02099_QuestWindowTutorial", 1);
		}
        return CreateQuestMenu(QuestOrderCategoryMenu.MenuType.NPC, false, _shop_no);
    }
    public static GameObject CreateNPCQuestMenu_ProtoDebug(params int[] _shop_no)
    {
        return CreateQuestMenu(QuestOrderCategoryMenu.MenuType.NPC, true, _shop_no);
    }

	public static GameObject CreatePCQuestMenu()
	{
        // The PC menu passes a one-element shop array holding 0.
        return CreateQuestMenu(QuestOrderCategoryMenu.MenuType.PC, false, new int[1]);
	}

	public static GameObject CreateQuestMenu(QuestOrderCategoryMenu.MenuType _menu_type, bool _debug, params int[] _shop_no)
	{
        GameObject menuObject;
		// When a menu already exists, its object is returned as it is. The debug flag and shop
		// numbers of this call are ignored, and InitStart does not run again.
		if (QuestOrderCategoryMenu.instance == null)
		{
			menuObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "QuestOrderCategoryMenu");
			QuestOrderCategoryMenu menu = menuObject.GetComponent<QuestOrderCategoryMenu>();
			menu.ProtoDebug = _debug;
			menu.InitStart(_menu_type, _shop_no);
		}
        else
        {
            menuObject = QuestOrderCategoryMenu.instance.gameObject;
		}
		return menuObject;
	}
	public static void ForceAllDeleteQuestMenu()
	{
		QuestOrderCategoryMenu.instance.WindowClose();
	}

	public static string GetOrderCategoryName(QuestUtilInfo.OrderCategory category)
	{
		switch (category)
		{
		// Categories without a case of their own, such as an unknown value, yield an empty string.
		// Accept and report each share one label across their NPC and PC variants.
		default:
			return string.Empty;
		case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
		case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:
			return StringTable.GetStringTable(StringTable.TableData.QuestOrderAccept);
		case QuestUtilInfo.OrderCategory.NO_ORDER:
			return StringTable.GetStringTable(StringTable.TableData.QuestOrderNone);
		case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
		case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:
			return StringTable.GetStringTable(StringTable.TableData.QuestOrderReport);
		case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN:
			return StringTable.GetStringTable(StringTable.TableData.QuestOrderMultiJoin);
		case QuestUtilInfo.OrderCategory.CLEAR_ORDER:
			return StringTable.GetStringTable(StringTable.TableData.QuestOrderClear);
		}
	}

	public static string ConvertQuestSimpleString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, PvpRoomInfo? _roominfo, int[] achieveList)
	{
		// Progress stays null for categories not listed below, such as NO_ORDER or MAP_QUEST_JOIN.
		// string.Format renders a null progress as nothing.
		int? progress = null;
		if (_questElement != null)
		{
			switch (_category)
			{
			case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
			case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:
			case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:
				progress = GetQuestProgress(_questElement, _acceptQuestInfo, _bag, _eqinfo, achieveList);
				break;
			case QuestUtilInfo.OrderCategory.CLEAR_ORDER:
			case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
				// Clear and NPC report orders show as fully done at 100, without looking at bag or
				// equipment.
				progress = 100;
				break;
			}
		}
		// A null quest element leaves progress null, and the overload below then returns an empty
		// string.
		return ConvertQuestSimpleString(_questElement, _category, _acceptQuestInfo, progress, _roominfo);
	}
	public static string ConvertQuestSimpleString(QuestElement questElement, QuestUtilInfo.OrderCategory category, QuestAcceptInfo? questAcceptInfo, int? progress, PvpRoomInfo? roomInfo)
	{
		string text = string.Empty;
		if (questElement != null)
		{
			switch (category)
			{
			case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
			case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:
			case QuestUtilInfo.OrderCategory.CLEAR_ORDER:
			case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
			case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:
				// For quest name "A" and progress 40, this yields "A / " followed by the Point
				// label and "40".
				text = string.Format("{0} / {1}{2}", questElement.quest_name, StringTable.GetStringTable(StringTable.TableData.Point), progress);
				// The raid capacity suffix is shown only on accept orders for guerrilla raid quests
				// with a positive capacity.
				if (category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
				{
					if (questElement.isGuerrillaRaidQuest && questElement.graid_capacity > 0)
					{
						text += string.Format(StringTable.GetStringTable(StringTable.TableData.MapRaidCount), questElement.graid_capacity);
					}
				}
				break;
			case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN:
			{
				// Requires roomInfo to have a value; the room comment is placed after the
				// JoinMember label.
				text = string.Format("{0} / {1}{2}", questElement.quest_name, StringTable.GetStringTable(StringTable.TableData.JoinMember), roomInfo.Value.comment);
				break;
			}
			case QuestUtilInfo.OrderCategory.NO_ORDER:
				text = questElement.quest_name;
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Sections are appended in a fixed order: accepting NPC location, clear info, required jobs,
	/// reward link, join member comment, raid headcount, complete condition, then trigger item.
	/// </summary>
	public static string ConvertQuestDetailString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, PvpRoomInfo? _roominfo, RoutineCampaignElement _campaignElement)
	{
		if (_questElement == null)
		{
			return string.Empty;
		}
		string text = string.Empty;
		text += "\n";
		if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
		{
			// The NPC line is added only when both the NPC and its field are found. A zero
			// accept_npc or a failed lookup adds nothing.
			if (_questElement.accept_npc != 0)
			{
				string npcLinkFormat = StringTable.GetStringTable(StringTable.TableData.NPCLink);
				NPCElement nPCElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(_questElement.accept_npc);
				if (nPCElement != null)
				{
					FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(nPCElement.fieldNo);
					if (fieldElement != null)
					{
						text = text + string.Format(npcLinkFormat, fieldElement.field_jname, nPCElement.name) + "\n";
					}
				}
			}
		}
		// The full-width colon is appended even when the clear info string is empty.
		string clearInfo = ConvertClearInfoString(_questElement, _category, _acceptQuestInfo, _bag, _eqinfo) + "：";
		text += clearInfo;
		if (_questElement.isFeatureCheck)
		{
			string featureJobNames = string.Empty;
			byte[] feature_nos = _questElement.feature_nos;
			// Each job ID that is found adds "、", the job name and a newline. IDs with no job
			// entry are skipped, so an empty or unmatched list leaves the names empty.
			for (int i = 0; i < feature_nos.Length; i++)
			{
				byte featureNo = feature_nos[i];
				JobElement jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(featureNo);
				if (jobElement != null)
				{
					featureJobNames = featureJobNames + "、" + jobElement.name + "\n";
				}
			}
			string requiredJobText = string.Empty;
			if (_questElement.is_job_master)
			{
				requiredJobText = requiredJobText + string.Empty + StringTable.GetStringTable(StringTable.TableData.JobMasterOnly) + "：" + featureJobNames + "\n";
			}
			if (_questElement.is_rein_job)
			{
				requiredJobText = requiredJobText + string.Empty + StringTable.GetStringTable(StringTable.TableData.ReinJobModeOnly) + string.Empty + featureJobNames;
			}
			// The NecessaryFeature header appears only when is_job_master or is_rein_job is set.
			// Each flag adds its own line, and both lines use the same job names.
			if (requiredJobText.Length != 0)
			{
				text = text + StringTable.GetStringTable(StringTable.TableData.NecessaryFeature) + string.Empty;
				text += requiredJobText;
			}
		}
		text = text + string.Empty + string.Format(StringTable.GetStringTable(StringTable.TableData.CompleteConditionLink), ConvertQuestRewardString(_questElement, _campaignElement));
		if (_category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN && _roominfo.HasValue)
		{
			text = text + StringTable.GetStringTable(StringTable.TableData.JoinMember) + string.Empty;
			text = text + string.Empty + string.Format(StringTable.GetStringTable(StringTable.TableData.JoinMemberComment), _roominfo.Value.comment) + "\n";
		}
		if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
		{
			if (_questElement.isGuerrillaRaidQuest && _questElement.graid_capacity > 0)
			{
				int joinNum = 0;
				if (_acceptQuestInfo.HasValue)
				{
					// The join count is clamped to the range 0 to capacity. With capacity 10, a
					// reported 12 shows as 10 and -1 shows as 0; without accept info it stays 0.
					joinNum = Mathf.Clamp(_acceptQuestInfo.Value.world_server_info.graid_join_num, 0, _questElement.graid_capacity);
				}
				text = text + string.Empty + string.Format(StringTable.GetStringTable(StringTable.TableData.MapRaidCurrentLink), joinNum, _questElement.graid_capacity) + "\n";
			}
		}
		text = text + StringTable.GetStringTable(StringTable.TableData.CompleteCondition) + string.Empty;
		text = text + string.Empty + GetQuestCompleteString(_questElement) + "\n";
		// The accept condition line appears only when the trigger item ID is positive.
		if (_questElement.trig_item_id > 0)
		{
			text = text + string.Empty + string.Format(StringTable.GetStringTable(StringTable.TableData.AcceptCondition), ConvertQuestTrigItemString(_questElement)) + string.Empty;
		}
		return text;
	}
}
