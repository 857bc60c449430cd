/*
 * Walks an ordered queue of guideline elements and shows the first one whose condition the player
 * has not yet met. It drives a guide line object and raises an event for the mission panel.
 * CheckGuideLineCreate fills the queue and starts a pass in CreateGuideLineAsync. Each pass
 * consumes setting elements (menu visibility, focus, inform text) and skips achieved ones until it
 * stops on an unmet step, then applies the settings it gathered. Quest manager events call the
 * notify handlers, which start a new pass when the current step may have been completed. Passes
 * are serialized by isUpdatingTask, and every condition checker reads m_processingGuideLineEle, so
 * that field must hold the element under test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// ガイドラインマネージャ
/// </summary>
public class GuidelineManager
{
    /// <summary>
    /// 通知種別（QuestManagerのInvokeと一致）
    /// </summary>
    private enum NotifyType
    {
        /// <summary>
        /// クエスト受理
        /// </summary>
        QUEST_ACCEPT = 0,
        /// <summary>
        /// クエスト放棄
        /// </summary>
        QUEST_STOP = 1,
        /// <summary>
        /// クエストクリア
        /// </summary>
        QUEST_CLEAR = 2,
        /// <summary>
        /// 実績クリア
        /// </summary>
        ACHIEVEMENT_CLEAR = 3,
    }

    /// <summary>
    /// ガイドライン更新イベント
    /// </summary>
    /// <remarks>
    /// ガイドライン更新時にクエスト情報を更新する際に値を渡して使用する。必要に応じて拡張
    /// </remarks>
    public class UpdateEvent : UnityEvent<GuideLineElement>
    {

    }


    // クエストキュー
    private Queue<GuideLineElement> m_guideLineQueue = new Queue<GuideLineElement>();
    // 処理中のガイドライン要素
    private GuideLineElement m_processingGuideLineEle;
    // ガイドラインオブジェクト
    private GuideLineObject m_lineObject;

    // 更新中フラグ
    bool isUpdatingTask;
    /// <summary>
    /// Visibility requested through the Visible setter. It is kept here so that an object created
    /// later starts in the same state; it is false until Visible is set.
    /// </summary>
    bool isVisible;

    // 進行状態確認メソッド
    private Dictionary<GuideLineElement.ConditionType, Func<Action<bool>, IEnumerator>> progressStatusFuncDic = new Dictionary<GuideLineElement.ConditionType, Func<Action<bool>, IEnumerator>>();
    // 通知メソッド
    private Dictionary<NotifyType, Func<int, bool>> receivedNotifyCallFuncDic = new Dictionary<NotifyType, Func<int, bool>>();
    // 取得済みガイドライン
    private HashSet<int> achievedGuideLineList = new HashSet<int>();

    // ガイドライン表示オンオフ
    private bool m_isGuideLineDispEnable = true;

    /// <summary>
    /// Reads the saved display option, fills the two dispatch tables and subscribes to the quest
    /// manager events. After this, notifications can start passes as soon as an element is being
    /// processed.
    /// </summary>
    public GuidelineManager()
    {
        m_isGuideLineDispEnable = CommonApi.LoadGuideLineDipsEnable();
        
        // Keys are condition types; CheckConditionStatus looks up the checker by the current
        // element's conditionType.
        progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_ACCEPT, IsQuestAcceptStatus);
        progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_UPDATE, IsQuestProgresStatus);
        progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_CLEAR, IsQuestClearStatus);
        progressStatusFuncDic.Add(GuideLineElement.ConditionType.ACHIEVEMENT_CLEAR, IsAchievementClearStatus);

        // Each notify handler reports whether the notified id may have completed the current
        // element. A true result triggers a new pass.
        receivedNotifyCallFuncDic.Add(NotifyType.QUEST_ACCEPT, HasAchievedWhenAcceptedQuest);
        receivedNotifyCallFuncDic.Add(NotifyType.QUEST_STOP, HasAchievedWhenStoppedQuest);
        receivedNotifyCallFuncDic.Add(NotifyType.QUEST_CLEAR, HasAchievedWhenClearedQuest);
        receivedNotifyCallFuncDic.Add(NotifyType.ACHIEVEMENT_CLEAR, HasAchievedWhenClearedAchievement);

        GameSystem.inst.questManager.OnAcceptQuestEvent += OnNotifyAcceptQuestId;
        GameSystem.inst.questManager.OnStopQuestEvent += OnNotifyStopQuestid;
        GameSystem.inst.questManager.OnClearQuestEvent += OnNotifyClearQuestId;
        GameSystem.inst.questManager.OnProgressQuestEvent += OnNotifyProgressQuest;
        GameSystem.inst.questManager.OnClearAchievementEvent += OnNotifyClearAchievementId;
    }

    /// <summary>
    /// 現在処理中のガイドラインを取得する
    /// </summary>
    /// <remarks>
    /// ゲーム内ログビューからアクセスするためだけの暫定対応
    /// </remarks>
    public GuideLineElement ProcessingGuideLine
    {
        get { return m_processingGuideLineEle; }
    }

    /// <summary>
    /// True while a CreateGuideLineAsync pass holds the lock, from just after its wait until it
    /// finishes or Reset runs.
    /// </summary>
    public bool IsUpdating
    {
        get { return isUpdatingTask; }
    }

    public bool Visible
    {
        set
        {
            // Stored even when no object exists yet, so CreateGuideLineObject can apply it on
            // creation.
            isVisible = value;
            if (m_lineObject != null)
            {
                m_lineObject.SetActive(value);
            }
        }
    }


    /// <summary>
    /// ガイドラインオブジェクトの生成
    /// </summary>
    private void CreateGuideLineObject(GuideLineElement ele)
    {
        //Objactが有ったら無視する
        if (m_lineObject != null)
        {
            // An existing object is reused and reinitialized with the new element rather than
            // instantiated again.
            m_lineObject.Init(ele, m_isGuideLineDispEnable);
            m_lineObject.SetActive(isVisible);
            return;
        }

        // First use: the prefab is loaded from Resources, instantiated, and its GuideLineObject
        // component is kept for later passes.
        UnityEngine.Object obj = Resources.Load("GuideLine/GuideLineObj");
        GameObject gameObj = (GameObject)UnityEngine.Object.Instantiate(obj);
        m_lineObject = gameObj.GetComponent<GuideLineObject>();
        m_lineObject.Init(ele, m_isGuideLineDispEnable);
        m_lineObject.SetActive(isVisible);
    }

    /// <summary>
    /// ガイドラインを作成する
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckGuideLineCreate()
    {
        //WvWサーバの場合、ガイドラインは表示しない
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            // On these servers the queue is emptied and no pass starts, so no guideline appears.
            Reset();
            yield break;
        }

        // ガイドラインイベントの取得
        var guidelineEleList = GlobalResources.GLOBAL_RESOURCES.guideLineData;
        // Fills m_guideLineQueue from the global guideline data in order; the queue is passed by
        // ref to the data object.
        guidelineEleList.GetElementToQueue(ref m_guideLineQueue);

        // The first element must be set before the pass, because the pass starts from
        // m_processingGuideLineEle rather than dequeuing.
        m_processingGuideLineEle = GetNextElement();

        // isFromLogin true suppresses the guideline sound for this first pass.
        yield return CommonUtilBase.StartCoroutine(CreateGuideLineAsync(true));
    }

    /// <summary>
    /// 次のガイドラインイベントを返す
    /// </summary>
    /// <returns></returns>
    private GuideLineElement GetNextElement()
    {
        // Returns null on an empty queue; callers treat null as the end of the guideline.
        GuideLineElement ele = null;

        if (m_guideLineQueue.Count > 0)
        {
            ele = m_guideLineQueue.Dequeue();
        }

        return ele;
    }

    /// <summary>
    /// ガイドラインを作成する
    /// </summary>
    /// <remarks>
    /// 条件を満たした場合だけ作成可能
    /// </remarks>
    private IEnumerator CreateGuideLineAsync(bool isFromLogin = false)
    {
        // 他の更新処理が終わるまで待つ
        yield return new WaitWhile(() => isUpdatingTask);

        // Taken only after any earlier pass releases it, so two passes never advance the queue at
        // once.
        isUpdatingTask = true;

        // クリア済み実績のロードが完了するまでは待つ
        if (GameSystem.inst.questManager.isLoadedClearedAchievement == false)
        {
            // ContainsAchieveGuideLine consults cleared achievements, so the skip check below
            // would be wrong before they are loaded.
            yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedAchievement);
        }

        // メニュー表示設定
        int? mainMenuFlag = null;
        // Nullable so that only menus named by a setting element in this pass are changed; others
        // keep their current state.
        int? shopMenuFlag = null;
        // One slot per sub menu number 1 to 4, indexed by number minus one.
        int?[] subMenuFlags = new int?[4];
        // フォーカス対象
        GuideLineElement.TargetInfo? focusTarget = null;
        int focusCount = 0;
        // 表示テキスト
        string informText = null;
        int informTextCount = 0;

        while (true)
        {
            // Returning here skips the apply step below, so menu, focus and text settings gathered
            // in this pass are not applied.
            if (m_processingGuideLineEle == null)
            {
                //ガイドラインで表示するものがない
                Reset();
                isUpdatingTask = false;
                yield break;
            }

            var targetInfo = m_processingGuideLineEle.targetInfo;

            // メインメニューの表示設定
            if (targetInfo.type == GuideLineElement.TargetType.MAIN_MENU)
            {
                // Turns the four lowest decimal digits of id into bits, units digit first. For
                // example, id 1010 gives digits 0,1,0,1 from units upward; shifting in each one
                // yields binary 0101, which is 5. The units digit therefore ends in bit 3 and the
                // thousands digit in bit 0.
                int flag = 0;
                for (int i = 0; i < 4; i++)
                {
                    flag <<= 1;
                    if (targetInfo.id / (int)Mathf.Pow(10f, i) % 10 != 0)
                    {
                        flag++;
                    }
                }
                mainMenuFlag = flag;

                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // サブメニューの表示設定（9桁目がサブメニュー番号）
            if (targetInfo.type == GuideLineElement.TargetType.SUB_MENU)
            {
                // The digit at 10^8 selects the sub menu. For id 300000011 this gives 3, so the
                // result goes to subMenuFlags[2]. A value of 0 leaves all slots unchanged.
                int subMenuNo = targetInfo.id / (int)Mathf.Pow(10f, 8f) % 10;
                if (subMenuNo > 0)
                {
                    int flag = 0;
                    // Reads digits from 10^7 down to units, so the leftmost of the eight digits
                    // lands in bit 7. For 300000011 the digits are 00000011, giving flag 3.
                    for (int i = 7; i >= 0; i--)
                    {
                        flag <<= 1;
                        if (targetInfo.id / (int)Mathf.Pow(10f, i) % 10 != 0)
                        {
                            flag++;
                        }
                    }
                    subMenuFlags[subMenuNo - 1] = flag;
                }

                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // ショップメニューの表示設定
            if (targetInfo.type == GuideLineElement.TargetType.SHOP_MENU)
            {
                // Four digits, highest first, then shifted into the upper nibble. For example, id
                // 1001 gives binary 1001, which is 9, and then 144.
                int flag = 0;
                for (int i = 3; i >= 0; i--)
                {
                    flag <<= 1;
                    if (targetInfo.id / (int)Mathf.Pow(10f, i) % 10 != 0)
                    {
                        flag++;
                    }
                }
                shopMenuFlag = flag << 4;

                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // フォーカス対象の設定
            if (targetInfo.type == GuideLineElement.TargetType.MENU_FOCUS
                || targetInfo.type == GuideLineElement.TargetType.BUTTON_FOCUS
                || targetInfo.type == GuideLineElement.TargetType.AUTO_GUIDE
                || targetInfo.type == GuideLineElement.TargetType.AUTO_GUIDE_RELEASE)
            {
                // A later focus element replaces an earlier one in the same pass, and its count
                // restarts.
                focusTarget = targetInfo;
                focusCount = 0;

                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // 表示テキストの設定
            if (targetInfo.type == GuideLineElement.TargetType.INFORM_TEXT)
            {
                informText = m_processingGuideLineEle.missionDescText;
                informTextCount = 0;

                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // フォーカスとテキストは直後のガイドラインにだけ適用する
            if (focusTarget.HasValue)
            {
                // The count rises once for each real step reached after the setting, including
                // steps skipped below. On the second one the setting is dropped, so it survives
                // only if the first step reached is the one displayed.
                focusCount++;
                if (focusCount >= 2)
                {
                    focusTarget = null;
                }
            }

            if (informText != null)
            {
                informTextCount++;
                if (informTextCount >= 2)
                {
                    informText = null;
                }
            }

            // 実績クリア済みのガイドラインは表示しない
            if (ContainsAchieveGuideLine(m_processingGuideLineEle))
            {
                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            // 条件の達成状況を確認する
            bool finish = true;
            // The result comes back through the callback; finish stays true only if the checker
            // never calls it.
            yield return CommonUtilBase.StartCoroutine(CheckConditionStatus((result) => { finish = result; }, m_processingGuideLineEle));

            if (finish)
            {
                // A met step is remembered so later passes skip it without checking again.
                achievedGuideLineList.Add(m_processingGuideLineEle.guideID);
                m_processingGuideLineEle = GetNextElement();
                continue;
            }

            //GUI表示
            if (isFromLogin == false && UISoundManager.isPlaying == false)
            {
                UISoundManager.PlaySound(UISoundManager.SoundType.GuildeLine);
            }
            CreateGuideLineObject(m_processingGuideLineEle);
            // Raises onMissionUpdate with the displayed step; the loop ends here, leaving
            // m_processingGuideLineEle on this step for later notifications.
            CreateMissionPanel(m_processingGuideLineEle);
            break;
        }

        // メニュー表示設定の反映
        if (mainMenuFlag.HasValue)
        {
            // The flag holds at most four bits, so the byte cast keeps it intact.
            UIManager.inst.mainUI.SetMainMenuVisible((byte)mainMenuFlag.Value);
        }

        for (int i = 0; i < subMenuFlags.Length; i++)
        {
            if (subMenuFlags[i].HasValue)
            {
                UIManager.inst.mainUI.SetSubMenuVisible(i, subMenuFlags[i].Value);
            }
        }

        if (shopMenuFlag.HasValue)
        {
            UIManager.inst.mainUI.SetShopMenuVisible(shopMenuFlag.Value);
        }

        // フォーカスの反映
        if (focusTarget.HasValue)
        {
            if (focusTarget.Value.type == GuideLineElement.TargetType.MENU_FOCUS)
            {
                // Menu focus ids are multiplied by ten before the call, while button focus ids
                // below are passed unchanged. For example, menu focus id 3 becomes 30.
                UIManager.inst.mainUI.SetGuideFocus(focusTarget.Value.id * 10);
            }
            else if (focusTarget.Value.type == GuideLineElement.TargetType.BUTTON_FOCUS)
            {
                UIManager.inst.mainUI.SetGuideFocus(focusTarget.Value.id);
            }
            else if (focusTarget.Value.type == GuideLineElement.TargetType.AUTO_GUIDE_RELEASE)
            {
                // Of the four focus types, only these three lead to a call here; release clears
                // the auto guide focus when that button exists.
                if (AutoGuideButton.inst != null)
                {
                    AutoGuideButton.inst.SetAutoGuideFocus(null);
                }
            }
        }

        if (string.IsNullOrEmpty(informText) == false)
        {
            // Started as a separate coroutine and not awaited, so this pass ends while the text
            // waits for the main UI.
            CommonUtilBase.StartCoroutine(CreateInformText(informText));
        }

        // 完了念のためタスクオフ
        isUpdatingTask = false;
    }

    /// <summary>
    /// True if the step was met in an earlier pass or check, or if its skipTriggerId achievement is
    /// already cleared.
    /// </summary>
    private bool ContainsAchieveGuideLine(GuideLineElement ele)
    {
        //実績クリア済みのチェック
        if (achievedGuideLineList.Contains(ele.guideID))
        {
            return true;
        }

        if (GameSystem.inst.questManager.ContainsClearedAchievement(ele.skipTriggerId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ガイドラインの進行状態を確認する
    /// </summary>
    private IEnumerator CheckConditionStatus(Action<bool> res, GuideLineElement ele)
    {
        // 達成済みのガイドラインは完了扱い
        if (ContainsAchieveGuideLine(ele))
        {
            res(true);
            yield break;
        }

        // The checker is chosen by m_processingGuideLineEle rather than by ele; the one caller
        // passes that same element.
        yield return progressStatusFuncDic[m_processingGuideLineEle.conditionType]((finish) => { res(finish); });
    }

    /// <summary>
    /// Waits until the main UI is visible before showing the text.
    /// </summary>
    private IEnumerator CreateInformText(string text)
    {
        //メインメニューが開いていなければ、開くまで待つ
        yield return new WaitUntil(() => UIManager.MainUIVisible);
        UGUI.InformTextWindow.ShowText(text, false);
    }


    /// <summary>
    /// クエストがクリアしているか確認する
    /// </summary>
    /// <returns></returns>
    private IEnumerator IsQuestClearStatus(Action<bool> res)
    {
        // クリア済みクエストのロードが完了するまでは待つ
        if (GameSystem.inst.questManager.isLoadedClearedQuest == false)
        {
            yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedQuest);
        }

        bool isClear = false;
        // conditionIdList is a list of id groups. The condition holds when every id in any one
        // group is cleared, so [[1,2],[3]] is met by clearing both 1 and 2, or by clearing 3
        // alone. An empty list gives false.
        foreach (var ids in m_processingGuideLineEle.conditionIdList)
        {
            isClear = true;
            foreach (var id in ids)
            {
                if (GameSystem.inst.questManager.ContainsClearedQuest(id) == false)
                {
                    isClear = false;
                    break;
                }
            }
            if (isClear)
            {
                res(true);
                yield break;
            }
        }
        res(false);
    }

    /// <summary>
    /// クエストが受けているか確認する
    /// </summary>
    /// <returns></returns>
    private IEnumerator IsQuestAcceptStatus(Action<bool> res)
    {
        // クリア済みであれば完了扱い
        bool isCleared = false;
        // A cleared quest counts as accepted, so the accept check is skipped once the quest is
        // done.
        yield return IsQuestClearStatus((result) => { isCleared = result; });

        if (isCleared)
        {
            res(isCleared);
            yield break;
        }

        // 受理中クエストのロードが完了するまでは待つ
        if (GameSystem.inst.questManager.isLoadedAcceptedQuest == false)
        {
            yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedAcceptedQuest);
        }

        bool isClear = false;
        // Same any-group, all-ids rule as the clear check, applied to accepted quests.
        foreach (var ids in m_processingGuideLineEle.conditionIdList)
        {

            isClear = true;
            foreach (var id in ids)
            {
                if (GameSystem.inst.questManager.ContainsAcceptedQuest(id) == false)
                {
                    isClear = false;
                    break;
                }
            }
            if (isClear)
            {
                res(true);
                yield break;
            }
        }
        res(false);
    }

    /// <summary>
    /// クエストが進行しているか確認する
    /// </summary>
    /// <returns></returns>
    private IEnumerator IsQuestProgresStatus(Action<bool> res)
    {
        bool isClear = false;
        // Only a cleared quest completes this step directly. Otherwise the step stays shown until
        // a progress notification reaches CheckQuestProgress.
        yield return IsQuestClearStatus((result) => { isClear = result; });

        if (isClear)
        {
            res(isClear);
        }
        else
        {
            // 進行度の確認を予約する
            SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
            res(false);
        }
    }

    /// <summary>
    /// 実績がクリアしているか確認する
    /// </summary>
    /// <returns></returns>
    private IEnumerator IsAchievementClearStatus(Action<bool> res)
    {
        // クリア済み実績のロードが完了するまでは待つ
        if (GameSystem.inst.questManager.isLoadedClearedAchievement == false)
        {
            yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedAchievement);
        }

        bool result = false;
        // Same any-group, all-ids rule, applied to cleared achievements; an empty list reports
        // false.
        foreach (var ids in m_processingGuideLineEle.conditionIdList)
        {
            bool isClear = true;
            foreach (var id in ids)
            {
                if (GameSystem.inst.questManager.ContainsClearedAchievement(id) == false)
                {
                    isClear = false;
                    break;
                }
            }
            if (isClear)
            {
                result = true;
                break;
            }
        }
        res(result);
    }

    /// <summary>
    /// クエストが進行しているか確認する
    /// </summary>
    public bool ShouldDoCheckQuestProgress()
    {
        // Progress notifications matter only while the shown step waits on a QUEST_UPDATE
        // condition.
        if (m_processingGuideLineEle == null || m_processingGuideLineEle.conditionType != GuideLineElement.ConditionType.QUEST_UPDATE)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// クエストが進行しているか確認する
    /// </summary>
    public void CheckQuestProgress(int questID, int questProgress)
    {
        if (ShouldDoCheckQuestProgress() == false)
        {
            return;
        }
        // Progress of quests outside the current step's condition ids is ignored.
        if (m_processingGuideLineEle.ContainsConditionId(questID) == false)
        {
            return;
        }
        // Below 100 the step stays; at 100 or more it is marked achieved so the new pass skips it.
        if (questProgress < 100)
        {
            return;
        }

        achievedGuideLineList.Add(m_processingGuideLineEle.guideID);

        // Called with false, so this pass plays the guideline sound when it shows a step.
        CommonUtilBase.StartCoroutine(CreateGuideLineAsync(false));
    }

    /// <summary>
    /// クエスト受理通知（サーバ通信から）
    /// </summary>
    /// <param name="questId"></param>
    public void OnNotifyAcceptQuestId(int questId)
    {
        CheackProgressCondition(NotifyType.QUEST_ACCEPT, questId);
    }

    /// <summary>
    /// クエスト放棄通知
    /// </summary>
    /// <param name="questId"></param>
    public void OnNotifyStopQuestid(int questId)
    {
        CheackProgressCondition(NotifyType.QUEST_STOP, questId);
    }

    /// <summary>
    /// クエストクリア通知
    /// </summary>
    /// <param name="questId"></param>
    public void OnNotifyClearQuestId(int questId)
    {
        CheackProgressCondition(NotifyType.QUEST_CLEAR, questId);
    }

    /// <summary>
    /// クエスト進行度通知
    /// </summary>
    /// <param name="questId"></param>
    public void OnNotifyProgressQuest(int questId, int progress)
    {
        CheckQuestProgress(questId, progress);
    }

    /// <summary>
    /// 実績クリア通知
    /// </summary>
    /// <param name="achievementId"></param>
    public void OnNotifyClearAchievementId(int achievementId)
    {
        CheackProgressCondition(NotifyType.ACHIEVEMENT_CLEAR, achievementId);
    }

    /// <summary>
    /// 進行状態を確認する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    private void CheackProgressCondition(NotifyType type, int id)
    {
        // With no current element a pass is still started; it finds null and runs Reset, which
        // also raises onMissionUpdate with null.
        if (m_processingGuideLineEle == null)
        {
            //ガイドラインで表示するものがない
            CommonUtilBase.StartCoroutine(CreateGuideLineAsync(false));
            return;
        }

        // The dispatch table supplies the handler for the notify type; the handler reads the
        // current element.
        if (receivedNotifyCallFuncDic[type](id))
        {
            CommonUtilBase.StartCoroutine(CreateGuideLineAsync(false));
        }
    }

    /// <summary>
    /// Does not use questId; it rechecks every group of the current QUEST_ACCEPT step against the
    /// accepted quests.
    /// </summary>
    private bool HasAchievedWhenAcceptedQuest(int questId)
    {
        //受理チェック以外をチェックしている場合は無視
        if (m_processingGuideLineEle.conditionType == GuideLineElement.ConditionType.QUEST_ACCEPT)
        {
            foreach (int[] ids in m_processingGuideLineEle.conditionIdList)
            {
                bool isClear = true;
                foreach (int id in ids)
                {
                    if (GameSystem.inst.questManager.ContainsAcceptedQuest(id) == false)
                    {
                        isClear = false;
                        break;
                    }
                }

                if (isClear)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool HasAchievedWhenStoppedQuest(int questId)
    {
        // A stopped quest never completes a step, so this notification never starts a pass.
        return false;
    }

    private bool HasAchievedWhenClearedQuest(int questId)
    {
        var type = m_processingGuideLineEle.conditionType;

        //クエストのチェック以外をチェックしている場合は無視
        if (type == GuideLineElement.ConditionType.QUEST_ACCEPT || type == GuideLineElement.ConditionType.QUEST_UPDATE || type == GuideLineElement.ConditionType.QUEST_CLEAR)
        {
            //条件に含まれないクエストは無視
            if (m_processingGuideLineEle.ContainsConditionId(questId) == false)
            {
                return false;
            }

            foreach (int[] ids in m_processingGuideLineEle.conditionIdList)
            {
                bool isClear = true;
                foreach (int id in ids)
                {
                    if (GameSystem.inst.questManager.ContainsClearedQuest(id) == false)
                    {
                        isClear = false;
                        break;
                    }
                }

                if (isClear)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool HasAchievedWhenClearedAchievement(int achievementId)
    {
        // A matching skipTriggerId starts a pass for any condition type; that pass then skips the
        // step in ContainsAchieveGuideLine once the achievement is recorded as cleared.
        if (m_processingGuideLineEle.skipTriggerId == achievementId)
        {
            return true;
        }

        if (m_processingGuideLineEle.conditionType == GuideLineElement.ConditionType.ACHIEVEMENT_CLEAR)
        {
            //条件に含まれない実績は無視
            if (m_processingGuideLineEle.ContainsConditionId(achievementId) == false)
            {
                return false;
            }

            foreach (int[] ids in m_processingGuideLineEle.conditionIdList)
            {
                bool isClear = true;
                foreach (int id in ids)
                {
                    if (GameSystem.inst.questManager.ContainsClearedAchievement(id) == false)
                    {
                        isClear = false;
                        break;
                    }
                }

                if (isClear)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void ClearCache()
    {
        // Forgets steps marked achieved, so later passes run their condition checks again instead
        // of skipping them.
        achievedGuideLineList.Clear();
    }

    /// <summary>
    /// オプション設定の更新
    /// </summary>
    /// <param name="isDrawLine"></param>
    public void SettingOptionFlag(bool isDrawLine)
    {
        // Stored for later Init calls, and pushed to the live object below so the change takes
        // effect at once.
        m_isGuideLineDispEnable = isDrawLine;

        //生成済みならオブジェクトも更新する
        if (m_lineObject != null)
        {
            m_lineObject.IsPermitDraw = isDrawLine;
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Clearing the lock lets any pass waiting in CreateGuideLineAsync start.
        isUpdatingTask = false;
        m_guideLineQueue.Clear();
        m_processingGuideLineEle = null;

        if (m_lineObject != null)
        {
            // Destroys the displayed object; a later pass creates it again if it is needed.
            UnityEngine.Object.Destroy(m_lineObject.gameObject);
        }

        // Listeners receive null, meaning no step is shown.
        onMissionUpdate.Invoke(null);
    }

    /// <summary>
    /// ミッションパネル更新
    /// </summary>
    /// <remarks>
    /// UIオブジェクトは可能な限りControllerには入らないように設計したかったが、
    /// クエスト画面側のオブジェクトを操作する必要があったので、ゲームの方に書きました
    /// </remarks>
    private void CreateMissionPanel(GuideLineElement ele)
    {
        // Listeners receive the step now displayed, so the mission panel can follow it.
        onMissionUpdate.Invoke(ele);
    }

    
    /// <summary>
    /// Shared event raised by both CreateMissionPanel and Reset. It is created once with the
    /// manager, so listeners added early stay attached through resets.
    /// </summary>
    public virtual UpdateEvent onMissionUpdate
    {
        get {
            return _onMissionUpdate;
        }
    }     
    
    private UpdateEvent _onMissionUpdate = new UpdateEvent();
}
