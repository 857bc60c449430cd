/*
 * Tracks which quest the player is following and how far each accepted quest has progressed. A
 * reservation method sets an unscaled-time deadline and a check routine. Once the deadline passes,
 * Update starts a coroutine that reloads the accepted-quest list from the server and runs the
 * routine. The routine computes progress for each quest, refreshes the tracked quest through
 * SetQuestData, queues or shows completion popups and switches the quest menu icon. Gameplay
 * events then change the one shared ProgressInfo through the SetTarget/AddTarget methods, and each
 * change reruns the clear check and raises onUpdateCurrentQuestProgress. The tracked quest id is
 * stored per player in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/// <summary>
/// クエスト進行状態管理クラス
/// </summary>
public class QuestProgressManager : MonoBehaviour
{
	public const string FIRST_DISP_KEY = "INFO_PANEL_DISP";

	/// <summary>
	/// PlayerPrefs key prefix; SaveQuestID and LoadQuestID append the player number to it, so each
	/// player keeps its own tracked quest id.
	/// </summary>
	private readonly string QUEST_SAVE_KEY = Module.gxl<string>(3245933571U);

	/// <summary>
	/// True from just after the login and task checks in UpdateQuestInfomation until that coroutine
	/// ends. While it is true, Update starts no second check and RemoveAcceptQuest ignores calls,
	/// because the accept list is being rebuilt.
	/// </summary>
	public bool isCheckNow { get; private set; }

	/// <summary>
	/// Only assigned in Awake and afterwards changed in place, so every listener of the update
	/// event holds this same instance.
	/// </summary>
	public ProgressInfo currentQuestProgressInfo { get; private set; }
	/// <summary>
	/// Returns -1 when no quest is tracked. The check routines compare this id against each
	/// accepted quest to find the tracked one.
	/// </summary>
	public int progressQuestId
	{
		get { return (currentQuestProgressInfo.element != null) ? currentQuestProgressInfo.element.quest_id : -1; }
	}

	private UpdateEvent _onUpdateCurrentQuestProgress = new UpdateEvent();
	public virtual UpdateEvent onUpdateCurrentQuestProgress
	{
		get { return _onUpdateCurrentQuestProgress; }
	}

	private List<QuestAcceptInfo> currentQuestAcceptList = new List<QuestAcceptInfo>();
	/// <summary>
	/// Returns the live list, not a copy, so callers see it cleared and refilled during each check.
	/// </summary>
	public List<QuestAcceptInfo> QuestAcceptList
	{
		get
		{
			return currentQuestAcceptList;
		}
	}

	/// <summary>
	/// Linear search that returns the first match, or null when no accepted quest has that id.
	/// </summary>
	public QuestAcceptInfo? FindQuestAcceptInfo(int questId)
	{
		foreach (var info in currentQuestAcceptList)
		{
			if (info.quest_id == questId)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// A non-null value means a check is reserved; UpdateQuestInfomation clears it only if no new
	/// reservation replaced it while running.
	/// </summary>
	private CheckQuestProgressTask CheckTask;

	/// <summary>
	/// Deadline in unscaled time, so a changed Time.timeScale does not stretch or shrink the wait.
	/// </summary>
	private float checkProgressWaitTime = 0f;

	/// <summary>
	/// Quests that reached completion while the main UI was hidden; Update shows their popups once
	/// the UI is visible again.
	/// </summary>
	private List<QuestElement> waitPopUpQuestList;

	private void Awake()
    {
        waitPopUpQuestList = new List<QuestElement>();
        currentQuestProgressInfo = new ProgressInfo();
    }
    
    void Update()
    {
		if (waitPopUpQuestList.Count > 0 && UIManager.MainUIVisible)
		{
			for (int i = 0; i< waitPopUpQuestList.Count; i++)
			{
				QuestUtil.CheckQuestAchievementPopUp(waitPopUpQuestList[i]);
			}

			waitPopUpQuestList.Clear();
		}

		if (CheckTask != null && !isCheckNow)
		{
			// Outside PVP fields the guideline manager can hold the check back; the reservation
			// stays in place, so it is retried on the next frame.
			bool isPvpField = SceneManager.currentField != null &&
				SceneManager.currentField.field_rule == FieldVsRule.PVP;

			if (!isPvpField && GameSystem.inst.guideLineManager.ShouldDoCheckQuestProgress())
			{
				return;
			}

			if (checkProgressWaitTime < Time.unscaledTime) //UI安定後にチェック(成功/失敗/収集と使用アイテムの個数反映ズレ)
			{
				// StartCoroutine runs up to the first yield at once, so isCheckNow is already true
				// before the next frame and the check starts only once. If the player is not
				// logged in, the coroutine exits at once and the check is retried each frame.
				StartCoroutine(UpdateQuestInfomation());
			}
		}
    }

	/// <summary>
	/// A second call replaces the pending routine and moves the deadline. For example, a call at
	/// time 10 with waitTime 0.5 gives 10.5, and a second call at 10.3 with 0.5 gives 10.8. Only
	/// the latest type is kept.
	/// </summary>
	public void ReservationQuestProgressCheck(float waitTime, RESERVE_TYPE type = RESERVE_TYPE.DEFAULT)
	{
		checkProgressWaitTime = Time.unscaledTime + waitTime;
		reserveType = type;
		CheckTask = new CheckQuestProgressTask(CheckQuestProgress);
	}

	/// <summary>
	/// Same reservation, but it runs the routine that only fetches achievement clears.
	/// </summary>
	public void ReservationAchieveQuestProgressCheck(float waitTime)
	{
		checkProgressWaitTime = Time.unscaledTime + waitTime;
		reserveType = RESERVE_TYPE.ACHIEVEMENT;
		CheckTask = new CheckQuestProgressTask(CheckAchieveQuestProgress);
	}

	private System.Collections.IEnumerator UpdateQuestInfomation()
    {
		if (!NetManager.inst.isLogin)
		{
			yield break;
		}

		if (CheckTask == null)
		{
			yield break;
		}

		isCheckNow = true;
		// Snapshots the task and type so a reservation made while the request is in flight is not
		// consumed by this run.
		CheckQuestProgressTask task = CheckTask;
		RESERVE_TYPE type = reserveType;

		// Cleared before the request and refilled by its callback; if the request adds nothing,
		// the else branch clears the tracked quest and resets the icon.
		currentQuestAcceptList.Clear();

		yield return CommonApi.QuestAcceptListStart(
			_obj =>
			{
				currentQuestAcceptList.AddRange(_obj.infoS);
			});

		if (currentQuestAcceptList.Count > 0)
		{
			yield return task(currentQuestAcceptList, type);
		}
		else
		{
			SceneManager.questProgressManager.SetQuestData(null, null);
			GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.Quest, MenuIconDatas.IconKind.Quest);
		}

		// Clears the reservation only if it is still the one that ran; a newer reservation
		// survives and runs on a later frame.
		if (ReferenceEquals(CheckTask, task))
		{
			CheckTask = null;
		}
		isCheckNow = false;
	}

	public void RemoveAcceptQuest(int questId)
	{
		if (isCheckNow)
		{
			return;
		}

		currentQuestAcceptList.RemoveAll(info => info.quest_id == questId);
	}

	private RESERVE_TYPE reserveType = RESERVE_TYPE.DEFAULT;

	private delegate System.Collections.IEnumerator CheckQuestProgressTask(List<QuestAcceptInfo> acceptList, RESERVE_TYPE type);

	public enum RESERVE_TYPE
	{
		DEFAULT = 0,
		COLLECT,        //収集
		DEFEAT,         //討伐
		ACHIEVEMENT,    //アチーブメント
	}
	
	/// <summary>
	/// All three requests start before the first yield, so they run in parallel and the loop below
	/// waits about as long as the slowest one. Each result stays null unless its callback runs.
	/// </summary>
	private System.Collections.IEnumerator CheckQuestProgress(List<QuestAcceptInfo> acceptQuestList, RESERVE_TYPE calledType)
	{
		List<Coroutine> waits = new List<Coroutine>();

		InventoryListResponsePacket.Bag[] bag = null;
		waits.Add(
			CommonApi.GetInventoryItemListStart(
				obj =>
				{
					bag = obj.inBag;
				}));

		EquipListResponsePacket eqInfo = null;
		waits.Add(
			CommonApi.GetEquipInfoListStart(
				obj =>
				{
					eqInfo = obj;
				}));

		int[] achieve = null;
		waits.Add(
			CommonApi.AchieveGetClearListStart(
				(_int) =>
				{
					achieve = _int;
				}
			));

		for (int i = 0; i < waits.Count; i++)
		{
			yield return waits[i];
		}

		bool isReportable = false;
		bool isProgressQuestAccepted = false;

		for (int i = 0; i < acceptQuestList.Count; ++i)
		{
			var data = GlobalResources.GLOBAL_RESOURCES.questData;
			var info = acceptQuestList[i];
			QuestElement element = data.find(info.quest_id);

			if (element != null)
			{
				// A progress of 100 or more counts as reportable below.
				int progress = QuestUtil.GetQuestProgress(element, acceptQuestList[i], bag, eqInfo, achieve);

				if (progressQuestId == info.quest_id)
				{
					// Only DEFAULT and ACHIEVEMENT checks rebuild the tracked quest's display
					// data; COLLECT and DEFEAT checks only confirm that it is still accepted.
					if (calledType == RESERVE_TYPE.ACHIEVEMENT || calledType == RESERVE_TYPE.DEFAULT)
					{
						SetQuestData(element, acceptQuestList[i], bag, eqInfo, achieve);
					}

					isProgressQuestAccepted = true;
				}

				GameSystem.inst.questManager.OnProgressQuest(element.quest_id, progress);

				if (progress >= 100)
				{
					isReportable = true;

					if (UIManager.MainUIVisible)
					{
						QuestUtil.CheckQuestAchievementPopUp(element);
					}
					else if (PlayerPrefs.GetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, element.quest_id), 0) == 0)
					{
						waitPopUpQuestList.Add(element);
					}
				}
			}
		}

		// The tracked quest was not in the accept list, or nothing was tracked, so tracking is
		// cleared.
		if (!isProgressQuestAccepted)
		{
			SceneManager.questProgressManager.SetQuestData(null, null);
		}

		// The icon shows QuestReport if any accepted quest is reportable, otherwise QuestAccept.
		MenuIconDatas.IconKind iconKind = (isReportable) ? MenuIconDatas.IconKind.QuestReport : MenuIconDatas.IconKind.QuestAccept;

		GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.Quest, iconKind);
	}

	/// <summary>
	/// Like CheckQuestProgress but fetches only achievement clears, so it rebuilds display data
	/// only for achievement-kind tracked quests and switches the icon only when something is
	/// reportable.
	/// </summary>
	private System.Collections.IEnumerator CheckAchieveQuestProgress(List<QuestAcceptInfo> acceptQuestList, RESERVE_TYPE type)
	{
		int[] achieve = null;

		yield return CommonApi.AchieveGetClearListStart((int[] dst) => achieve = dst);

		bool isReportable = false;
		bool isProgressQuestAccepted = false;

		for (int i = 0; i < acceptQuestList.Count; ++i)
		{
			var data = GlobalResources.GLOBAL_RESOURCES.questData;
			var info = acceptQuestList[i];
			QuestElement element = data.find(info.quest_id);

			if (element != null)
			{
				// Passed by ref, so later quests in the loop and SetQuestData use whatever array
				// GetAchieveQuestProgress leaves in achieve.
				int progress = QuestUtil.GetAchieveQuestProgress(element, ref achieve);

				if (progressQuestId == info.quest_id)
				{
					isProgressQuestAccepted = true;

					if (element.isAchieveKind)
					{
						SetQuestData(element, acceptQuestList[i], null, null, achieve);
					}
				}

				GameSystem.inst.questManager.OnProgressQuest(element.quest_id, progress);

				if (progress >= 100)
				{
					isReportable = true;

					if (UIManager.MainUIVisible)
					{
						QuestUtil.CheckQuestAchievementPopUp(element);
					}
					else if (PlayerPrefs.GetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, element.quest_id), 0) == 0)
					{
						waitPopUpQuestList.Add(element);
					}
				}
			}
		}

		if (!isProgressQuestAccepted)
		{
			SceneManager.questProgressManager.SetQuestData(null, null);
		}

		if (isReportable)
		{
			GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.Quest, MenuIconDatas.IconKind.QuestReport);
		}
	}

	/// <summary>
	/// Fire-and-forget form: the overwrite result is discarded.
	/// </summary>
	public void SetQuestData(QuestElement _qe, QuestAcceptInfo? _qai, 
        InventoryListResponsePacket.Bag[] _bag = null, EquipListResponsePacket _equip = null,
		int[] _achieve = null)
    {
        StartCoroutine(SetQuestData(res => { }, _qe, _qai, _bag, _equip, _achieve));
    }

	/// <summary>
	/// Clears tracking for a null quest or for accept info not yet enabled by server time. When
	/// switching away from a different tracked quest it asks the player first, and reports false
	/// through act if they decline. Otherwise it stores the quest, saves its id, reports true and
	/// rebuilds the counts for the quest kind.
	/// </summary>
	public System.Collections.IEnumerator SetQuestData(System.Action<bool> act, QuestElement _qe, QuestAcceptInfo? _qai,
		InventoryListResponsePacket.Bag[] _bag = null, EquipListResponsePacket _equip = null,
		int[] _achieve = null)
	{
		List<ProgressInfo.Pair<AchievementElement, bool>> achieveProgress;
		List<ProgressInfo.Pair<ItemElement, int>> itemProgress;

		if (_qe == null)
		{
			// クエストがキャンセルされた場合はクエストを削除
			currentQuestProgressInfo.Delete();
			onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
			yield break;
		}

		if (_qai.HasValue && _qai.Value.enable_time > SceneManager.serverTimeManager.SeverTime)
		{
			currentQuestProgressInfo.Delete();
			onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
			yield break;
		}

		// Setting the quest that is already tracked skips the dialog and just refreshes its
		// counts.
		if (currentQuestProgressInfo.element != null &&
			currentQuestProgressInfo.element.quest_id != _qe.quest_id)
		{
			// 既に上書きされているクエストがある状態で、クエストカードから上書き要求された場合はダイアログ通知
			bool isOverwrite = false;
			string new_quest_name = Module.gxm<string>(3600446246U) + _qe.quest_name;
			yield return CommonApiBase.YesNoDialogTask(res => isOverwrite = res,
				StringTable.GetStringTable(StringTable.TableData.QUEST_CHANGE_BTN),
				string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_CHANGE_MESSAGE), new_quest_name),
				StringTable.GetStringTable(StringTable.TableData.COMMON_YES),
				StringTable.GetStringTable(StringTable.TableData.COMMON_NO),
				true, null, null, UIWidget.Pivot.Center, true, true
			);

			if (!isOverwrite)
			{
				act(false);
				yield break;
			}
		}

		// 引き続き上書き
		QuestElement.QUEST_KIND kind = (QuestElement.QUEST_KIND)_qe.quest_kind;
		currentQuestProgressInfo.element = _qe;
		currentQuestProgressInfo.acceptInfo = _qai.Value;
		SaveQuestID(); // クエストの保存
		// The callback runs before the counts are reset and rebuilt, and before any achievement
		// fetch, so it sees the new element but not fresh counts.
		act(true);

		// Categories the quest kind does not use stay null, so the SetTarget methods ignore events
		// for them.
		currentQuestProgressInfo.mobDefeatCounts = null;
		currentQuestProgressInfo.itemCollectCounts = null;
		currentQuestProgressInfo.achieveClears = null;
		currentQuestProgressInfo.isCleared = false;

		switch (kind)
		{
		case QuestElement.QUEST_KIND.DEFEAT:
		case QuestElement.QUEST_KIND.COLLECT:
		case QuestElement.QUEST_KIND.COMPOUND:
			// The three kinds share this branch: COLLECT skips monsters, DEFEAT skips items and
			// COMPOUND builds both.
			if (kind != QuestElement.QUEST_KIND.COLLECT)
			{
				List<ProgressInfo.Pair<Monster, int>> progMonData = new List<ProgressInfo.Pair<Monster, int>>();

				// Only slots with an id above 0 are added, in slot order.
				if (_qe.targetMob1.id > 0) progMonData.Add(new ProgressInfo.Pair<Monster, int>(GlobalResources.GLOBAL_RESOURCES.monsterData.find(_qe.targetMob1.id), _qai.Value.mob1_defeat));
				if (_qe.targetMob2.id > 0) progMonData.Add(new ProgressInfo.Pair<Monster, int>(GlobalResources.GLOBAL_RESOURCES.monsterData.find(_qe.targetMob2.id), _qai.Value.mob2_defeat));
				if (_qe.targetMob3.id > 0) progMonData.Add(new ProgressInfo.Pair<Monster, int>(GlobalResources.GLOBAL_RESOURCES.monsterData.find(_qe.targetMob3.id), _qai.Value.mob3_defeat));

				currentQuestProgressInfo.mobDefeatCounts = progMonData.ToArray();
			}

			if (kind != QuestElement.QUEST_KIND.DEFEAT)
			{
				itemProgress = new List<ProgressInfo.Pair<ItemElement, int>>();
                
				if (_qe.targetItem1.id > 0) itemProgress.Add(new ProgressInfo.Pair<ItemElement, int>(GlobalResources.GLOBAL_RESOURCES.itemData.find(_qe.targetItem1.id), QuestUtil.GetCollectItemCnt(_qe.targetItem1, _bag, _equip)));
				if (_qe.targetItem2.id > 0) itemProgress.Add(new ProgressInfo.Pair<ItemElement, int>(GlobalResources.GLOBAL_RESOURCES.itemData.find(_qe.targetItem2.id), QuestUtil.GetCollectItemCnt(_qe.targetItem2, _bag, _equip)));
				if (_qe.targetItem3.id > 0) itemProgress.Add(new ProgressInfo.Pair<ItemElement, int>(GlobalResources.GLOBAL_RESOURCES.itemData.find(_qe.targetItem3.id), QuestUtil.GetCollectItemCnt(_qe.targetItem3, _bag, _equip)));

				currentQuestProgressInfo.itemCollectCounts = itemProgress.ToArray();
			}
			break;

		case QuestElement.QUEST_KIND.ACHIEVE:
			// Fetches clears only when the caller passed none, as with SetQuestData(element,
			// info).
			if (_achieve == null)
			{
				yield return CommonApi.AchieveGetClearListStart((int[] dst) => _achieve = dst);
			}

			achieveProgress = new List<ProgressInfo.Pair<AchievementElement, bool>>();

			// Achievement quests keep their achievement ids in the targetMob slots; a slot counts
			// as cleared if its id appears in the server clear list.
			if (_qe.targetMob1.id > 0) achieveProgress.Add(new ProgressInfo.Pair<AchievementElement, bool>(GlobalResources.GLOBAL_RESOURCES.achievementData.find(_qe.targetMob1.id), Array.Exists(_achieve, id => id == _qe.targetMob1.id)));
			if (_qe.targetMob2.id > 0) achieveProgress.Add(new ProgressInfo.Pair<AchievementElement, bool>(GlobalResources.GLOBAL_RESOURCES.achievementData.find(_qe.targetMob2.id), Array.Exists(_achieve, id => id == _qe.targetMob2.id)));
			if (_qe.targetMob3.id > 0) achieveProgress.Add(new ProgressInfo.Pair<AchievementElement, bool>(GlobalResources.GLOBAL_RESOURCES.achievementData.find(_qe.targetMob3.id), Array.Exists(_achieve, id => id == _qe.targetMob3.id)));

			currentQuestProgressInfo.achieveClears = achieveProgress.ToArray();
			break;
		}

		CurrentProgressClearCheck();

		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}
    
    /// <summary>
    /// Recounts collect items from the inventory. Each slot is reset to 0 and then the matching
    /// unequipped stacks are added; stacks of 3 and 4 give 0, 3, then 7. The inventory is fetched
    /// at most once, on the first slot, when no bags are passed in. Each add raises the update
    /// event, and the event is raised once more at the end.
    /// </summary>
    public System.Collections.IEnumerator UpdateTargetInfo(EquipListResponsePacket _equip = null, 
		                                                   InventoryListResponsePacket.Bag[] bags = null)
    {
		if (currentQuestProgressInfo.element != null && currentQuestProgressInfo.itemCollectCounts != null)
		{
            for(int i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; ++i)
            {
                currentQuestProgressInfo.itemCollectCounts[i].Value = 0;

                if(bags == null)
                {
                    yield return CommonApi.GetInventoryItemListStart(obj => { bags = obj.inBag; });
                }
                
                for (int j = 0; j < bags.Length; j++)
                {
                    //装備は収集クエでは使用しないと判断 bags[j].itemUniqueNo > 0
                    //少しでも重複計算を無くしたいし比較的スキップが多いクエのはずなのでスキップ処理を入れる
                    if (CommonUtil.CheckEquip(_equip, bags[j].itemUniqueNo))
                    {
                        continue;
                    }
                    
                    if(currentQuestProgressInfo.itemCollectCounts[i].Key.itemNo == bags[j].itemNo)
                    {
                        // Adds, so each matching stack is summed into the count.
                        AddTargetItemInfo(bags[j].itemNo, bags[j].itemCount);
                    }
                }
            }
			
			CurrentProgressClearCheck();

			onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
		}
    }

	public void SuspendQuest(int _qid = -1)
	{
		// With no argument (-1) tracking is cleared unconditionally. An id of 0 or more clears it
		// only when it is nonzero and equals the tracked quest's id.
		if (_qid >= 0)
		{
			if (_qid == 0 ||
				currentQuestProgressInfo.element == null ||
				currentQuestProgressInfo.element.quest_id != _qid)
			{
				return;
			}
		}

		currentQuestProgressInfo.Delete();
		// Saves -1, since progressQuestId reads -1 once Delete has cleared the element.
		SaveQuestID();

		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}

	// 討伐
	public void SetTargetMobInfo(int _qid, int _id, int _current)
	{
		// Ignored unless the id matches the tracked quest and that quest has monster counts. It
		// writes the absolute count into the first entry whose monster_no equals _id.
		if (currentQuestProgressInfo.element == null || 
			currentQuestProgressInfo.element.quest_id != _qid ||
			currentQuestProgressInfo.mobDefeatCounts == null) return;

		//モブ討伐数確認
		for (int i = 0; i < currentQuestProgressInfo.mobDefeatCounts.Length; i++)
		{
			if (_id != currentQuestProgressInfo.mobDefeatCounts[i].Key.monster_no) continue;

			currentQuestProgressInfo.mobDefeatCounts[i].Value = _current;
			break;
		}

		CurrentProgressClearCheck();

		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}
    
    // 収集
	public void SetTargetItemInfo(int _itemId, int _itemCnt)
	{
		if (currentQuestProgressInfo.element == null || currentQuestProgressInfo.itemCollectCounts == null) return;
		SetTargetItemInfo(currentQuestProgressInfo.element.quest_id, _itemId, _itemCnt);
	}
	
	// 収集
	public void SetTargetItemInfo(int _qid, int _id, int _current)
	{
		if (currentQuestProgressInfo.element == null || 
			currentQuestProgressInfo.element.quest_id != _qid ||
			currentQuestProgressInfo.itemCollectCounts == null) return;

		//所持アイテム確認
		for (var i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; i++)
		{ 
			//収集アイテムは一種類、妥協
			if (_id != currentQuestProgressInfo.itemCollectCounts[i].Key.itemNo )
				continue;
			
			// Overwrites the count, whereas AddTargetItemInfo adds to it.
			currentQuestProgressInfo.itemCollectCounts[i].Value = _current;
			break;
		}

		CurrentProgressClearCheck();

		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}

	public void AddTargetItemInfo(int _itemId, int _itemCnt)
	{
		if (currentQuestProgressInfo.element == null || currentQuestProgressInfo.itemCollectCounts == null)
			return;

		AddTargetItemInfo(currentQuestProgressInfo.element.quest_id, _itemId, _itemCnt);
	}
	
	public void AddTargetItemInfo(int _qid, int _id, int _delta)
	{
		if (currentQuestProgressInfo.element == null || 
			currentQuestProgressInfo.element.quest_id != _qid ||
			currentQuestProgressInfo.itemCollectCounts == null) return;


		//所持アイテム確認
		for (var i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; i++)
		{ 
			//収集アイテムは一種類、妥協
			if (_id != currentQuestProgressInfo.itemCollectCounts[i].Key.itemNo )
				continue;
			
			// Adds to the current count; a negative delta lowers it.
			currentQuestProgressInfo.itemCollectCounts[i].Value += _delta;
			break;
		}

		CurrentProgressClearCheck();
		
		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}
	
	// 対象達成
	public void SetTargetAchieveInfo(int _achieveID)
	{
		// Unlike the mob and item setters, this does no quest id check. An entry is only ever set
		// to true here.
		if (currentQuestProgressInfo == null || currentQuestProgressInfo.achieveClears == null) return;
		
		for (int i = 0; i < currentQuestProgressInfo.achieveClears.Length; i++)
		{
			if (currentQuestProgressInfo.achieveClears[i].Key.achive_no != _achieveID)
				continue;

			currentQuestProgressInfo.achieveClears[i].Value = true;
			break;
		}

		CurrentProgressClearCheck();

		onUpdateCurrentQuestProgress.Invoke(currentQuestProgressInfo);
	}

	/// <summary>
	/// For the shared-branch kinds, each configured slot must reach its required num; a required 10
	/// with 7 kills fails. COUNT is not cleared here, ACHIEVE needs every entry true (an empty
	/// array passes) and kinds not listed stay cleared.
	/// </summary>
	public void CurrentProgressClearCheck()
    {
		if (currentQuestProgressInfo.element == null) {
			currentQuestProgressInfo.isCleared = false;
			return;
		}

        //クリア判定
		bool isClear = true;
		var kind = (QuestElement.QUEST_KIND)currentQuestProgressInfo.element.quest_kind;
		switch(kind)
		{
		case QuestElement.QUEST_KIND.DEFEAT:
		case QuestElement.QUEST_KIND.COLLECT:
		case QuestElement.QUEST_KIND.COMPOUND:
			if (kind != QuestElement.QUEST_KIND.COLLECT)
			{
				if (currentQuestProgressInfo.element.targetMob1.id > 0)
				{
					isClear &= (currentQuestProgressInfo.mobDefeatCounts[0].Value >= currentQuestProgressInfo.element.targetMob1.num);
				}
				if (currentQuestProgressInfo.element.targetMob2.id > 0)
				{
					isClear &= (currentQuestProgressInfo.mobDefeatCounts[1].Value >= currentQuestProgressInfo.element.targetMob2.num);
				}
				if (currentQuestProgressInfo.element.targetMob3.id > 0)
				{
					isClear &= (currentQuestProgressInfo.mobDefeatCounts[2].Value >= currentQuestProgressInfo.element.targetMob3.num);
				}
			}

			if (kind != QuestElement.QUEST_KIND.DEFEAT)
			{
				if (currentQuestProgressInfo.element.targetItem1.id > 0)
				{
					isClear &= (currentQuestProgressInfo.itemCollectCounts[0].Value >= currentQuestProgressInfo.element.targetItem1.num);
				}
				if (currentQuestProgressInfo.element.targetItem2.id > 0)
				{
					isClear &= (currentQuestProgressInfo.itemCollectCounts[1].Value >= currentQuestProgressInfo.element.targetItem2.num);
				}
				if (currentQuestProgressInfo.element.targetItem3.id > 0)
				{
					isClear &= (currentQuestProgressInfo.itemCollectCounts[2].Value >= currentQuestProgressInfo.element.targetItem3.num);
				}
			}
			break;

		case QuestElement.QUEST_KIND.COUNT:
			isClear = false;
			break;

		case QuestElement.QUEST_KIND.ACHIEVE:
			isClear &= Array.TrueForAll(currentQuestProgressInfo.achieveClears, achi => achi.Value);
			break;
		}

		currentQuestProgressInfo.isCleared = isClear;
	}

	private void SaveQuestID()
	{
		// Stores -1 when nothing is tracked, which LoadQuestID treats as no quest.
		PlayerPrefs.SetInt(QUEST_SAVE_KEY + PlayerController.inst.fieldPlayer.playerNo, progressQuestId);
	}

	/// <summary>
	/// Restores only the quest element. acceptInfo and the counts stay cleared until SetQuestData
	/// rebuilds them, and a stored id of 0 or less leaves nothing tracked.
	/// </summary>
	public void LoadQuestID(int _characterId)
	{
		currentQuestProgressInfo.Delete();

		int questID = PlayerPrefs.GetInt(QUEST_SAVE_KEY + PlayerController.inst.fieldPlayer.playerNo, -1);

		if (questID <= 0) return;

		currentQuestProgressInfo.element = GlobalResources.GLOBAL_RESOURCES.questData.find(questID);
    }
    
	/// <summary>
	/// A single instance shared through the update event; Delete resets it in place instead of
	/// replacing it.
	/// </summary>
	public class ProgressInfo
	{
        public QuestElement element;
	    public QuestAcceptInfo acceptInfo;
        public Pair<Monster, int>[] mobDefeatCounts;
        public Pair<ItemElement, int>[] itemCollectCounts;
	    public Pair<AchievementElement, bool>[] achieveClears;
        public bool isCleared;

	    public ProgressInfo()
	    {
	        
	    }

		public void Delete()
		{
			element = null;
			// Resets acceptInfo to the struct's default value, since the field cannot be null.
			acceptInfo = new QuestAcceptInfo();
			mobDefeatCounts = null;
			itemCollectCounts = null;
			achieveClears = null;
			isCleared = false;
		}
		
		public void OpenDetail()
		{
			// Opens the UI only when no quest is tracked or the tracked quest is cleared;
			// otherwise it does nothing.
			if (element == null || isCleared)
			{
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(4170187331U));
			}
		}

		/// <summary>
		/// A struct kept in arrays, so code such as counts[i].Value = x changes the stored element
		/// in place; through a List indexer that assignment would not compile.
		/// </summary>
		public struct Pair<TKey, TValue>
		{
			public TKey Key { get; set; }
			public TValue Value { get; set; }
			public Pair(TKey key, TValue value)
			{
                Key = key;
                Value = value;

            }
		}
	}

	/// <summary>
	/// Raised with the shared ProgressInfo after each change to the tracked quest.
	/// </summary>
	public class UpdateEvent : UnityEngine.Events.UnityEvent<ProgressInfo>
	{
	}
}
