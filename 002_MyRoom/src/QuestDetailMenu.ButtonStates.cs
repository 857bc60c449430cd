/*
 * Sets up the quest detail panel each time it opens, based on the order category in m_category and
 * the quest in m_questElement, so both must be set before WindowON is called. For the accept and
 * report categories it picks one detail view, hides every action button and then turns on at most
 * one of them. Which button depends on whether the quest is an event quest, on NPC versus PC
 * ordering, on progress, and on the flags and unlock checks made by the helpers below.
 * ChangeActiveParent shows one section parent and hides the rest. CheckUnlockQuestClear compares
 * the transport data for a map against the cleared quests in m_questClearInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>クエスト受注リストのクエスト情報パネル</summary>
public partial class QuestDetailMenu : UiPanelControl
{
    /// <summary>ページを開く</summary>
    public void WindowON()
    {
	
	    QuestUtilInfo.OrderCategory category;	// クエストカテゴリ

	

        // 戻るボタンイベントスキップフラグを初期化
        m_backEventSkip = false;

        // パネルを表示
        gameObject.SetActive(true);
	
	

        // クエストカテゴリを取得
        category = m_category;

	

        // A category not listed here leaves the panel visible with its section parents and buttons
        // as they were before.
        switch (category)
        {
            // 未受注のとき
            case QuestUtilInfo.OrderCategory.NO_ORDER:
                // 画面解放
                ChangeActiveParent(noOrder:true);

                // 通常詳細部分の表示
                ChangeNormalDetailView();

                // 強調表示
                CreateTutorialGuideFinger(m_noOrderOKBtnObj, new Vector2(96f, -48f));
                break;

            // 依頼受注・依頼報告のとき
            case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
            // The accept and report cases share one block, and only the two NPC categories set
            // isNpcOrder.
            case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:
            case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
            case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:
            {
                // 店NOが同じならtrue
                var isSame = QuestUtilBase.isEqualShopNo(m_questElement, QuestOrderCategoryMenu.instance.ShopNo);

                // NPCでの受注・報告かどうか
                var isNpcOrder = (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER);

                // クエストを開く可能なクエストかどうか
                var isOpenQuest = (isNpcOrder == true && isSame == true) ? m_questElement.isEnableOpenQuest : false;

	

                // 進捗率
                var progress = QuestUtil.GetQuestProgress(m_questElement, m_acceptQuestInfo, Bag, EqInfo, achieve);

	

                // 進捗率が１００％かどうか
                var progressComplete = (progress >= 100);

	

                // 詳細部分の表示
                if (m_questElement.isGuerrillaRaidQuest == true)
                {
                    // A guerrilla raid quest always gets this view, even when isOpenQuest or the
                    // NPC-mismatch condition is also true.
                    ChangeGuerrillaDetailView();
                }
                else if (isOpenQuest == true)
                {
                    // isOpenQuest can only be true for an NPC order at the same shop whose element
                    // has isEnableOpenQuest set.
                    ChangeOpenQuestDetailView();
                }
                else if (isNpcOrder == true && isSame == false && progressComplete == true && m_questElement.accept_npc > 0)
                {
                    // 受注したNPCと違う時
                    ChangeNotMatchNpcDetailView();
                }
                else
                {
                    // Used when no other view applies, for example any PC order that is not a
                    // guerrilla raid quest.
                    ChangeNormalDetailView();
                }

                // 画面解放
                ChangeActiveParent(acceptOrder:true);
                // ChangeActiveParent has already hidden every section parent except the
                // accept-order one, and this NPC label is hidden as well.
                m_accOdrNpcLabelObj.SetActive(false);

                // ボタンを一旦すべて非表示
                m_accOdrSuspendButtonObj.SetActive(false);
                // The panel is reused across openings, so every button is hidden first and the
                // branches below only switch one back on. Several of these, such as suspend,
                // finish and view progress, are never re-enabled in this method.
                m_finishButtonObj.SetActive(false);
                m_ReportTransferButton.SetActive(false);
                m_accOdrQuestTransferButtonObj.SetActive(false);
                m_accOdrQuestReturnButtonObj.SetActive(false);
                m_enterButtonObj.SetActive(false);
                m_accDeliverButtonObj.SetActive(false);
                m_accOdrOpenQuestButtonObj.SetActive(false);
                m_accOdrViewProgressButtonObj.SetActive(false);

	

                // 限定クエストのとき
                if (m_questElement.isEventColQuest == true)
                {
                    // 受け取りボタンＯＮ
                    if (isNpcOrder == true && isSame == true)
                    {
                        // An event quest shows only the deliver button, and only for an NPC order
                        // at the same shop. In every other case it shows no action button.
                        m_accDeliverButtonObj.SetActive(true);
                    }
                }
                // NPCでの受注・報告のとき
                else if (isNpcOrder == true)
                {
                    // 移動ボタンＯＮ
                    if (m_questElement.HasTransferMap == true && CheckUnlockQuestClear(m_questElement.transferMap) == true)
                    {
                        // The NPC branch skips the journal-transfer flag and the used flag. It
                        // checks only that a transfer map exists and that the map is unlocked.
                        m_accOdrQuestTransferButtonObj.SetActive(true);
                    }
                }
                // 進捗率が１００％のとき
                else if (progressComplete == true)
                {
                    // 帰還ボタンＯＮ
                    if (LoadReturnUsedFlag() == false &&
                        m_questElement.HasReturnMap == true &&
                        NetManager.inst.channelFieldNo == m_questElement.transferMap)
                    {
                        // The return button appears only when the return has not been used, a
                        // return map exists, and the current channel field equals the quest's
                        // transferMap.
                        m_accOdrQuestReturnButtonObj.SetActive(true);
                    }
                }
                else
                {
                    // 移動ボタンＯＮ
                    if (AllowsJournalTransferSystem() == true &&
                        LoadTransferUsedFlag() == false &&
                        m_questElement.HasTransferMap == true &&
                        CheckUnlockQuestClear(m_questElement.transferMap) == true)
                    {
                        // Example: a PC order at 60% progress shows the transfer button when the
                        // constData flag is 1, the transfer is unused, and CheckUnlockQuestClear
                        // passes for the map.
                        m_accOdrQuestTransferButtonObj.SetActive(true);
                    }
                }
                break;
            }

            // 依頼完了のとき
            case QuestUtilInfo.OrderCategory.CLEAR_ORDER:
                // 画面解放
                ChangeActiveParent(clearOrder:true);

                // 通常詳細部分の表示
                ChangeNormalDetailView();
                break;

            // 限定クエスト参加のとき
            case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN:
                // 画面解放
                ChangeActiveParent(mapQuest:true);

                // 通常詳細部分の表示
                ChangeNormalDetailView();
                break;
        }
    }

    /// <summary>
    /// 進捗ボタンの表示状態を変更
    /// </summary>
    /// <param name="isSelected">アクティブだったらtrue</param>
    private void ChangeViewProgressButtonState( bool isSelected )
    {
        // The label shows one string-table text in green while selected and another in white
        // otherwise.
        if (isSelected == true)
        {
            m_accOdrViewProgressLabel.text = StringTable.GetStringTable((StringTable.TableData)2891/*処理中*/);    // ボタンテキスト：処理中
            m_accOdrViewProgressLabel.color = Color.green;
        }
        else
        {
            m_accOdrViewProgressLabel.text = StringTable.GetStringTable((StringTable.TableData)2890/*進捗*/);     // ボタンテキスト：進捗
            m_accOdrViewProgressLabel.color = Color.white;
        }
    }

    /// <summary>ページ部分の有効・無効化</summary>
    /// <param name="noOrder">クエスト見出し部分</param>
    /// <param name="acceptOrder">依頼受注部分</param>
    /// <param name="clearOrder">依頼上級部分</param>
    /// <param name="mapQuest">限定クエスト部分</param>
    /// <param name="worldQuest">ワールドクエスト部分</param>
    /// <param name="guerrillaQuest">ゲリラクエスト部分</param>
    private void ChangeActiveParent(bool noOrder = false, bool acceptOrder = false, bool clearOrder = false, bool mapQuest = false, bool worldQuest = false, bool guerrillaQuest = false)
    {
	

        // クエスト見出し部分の有効・無効化
        m_noOrderObjectParent.SetActive(noOrder);

	

        // 依頼受注部分の有効・無効化
        m_acceptOrderObjectParent.SetActive(acceptOrder);

	

        // 依頼上級部分の有効・無効化
        m_clearOrderObjectParent.SetActive(clearOrder);

	

        // 限定クエスト部分の有効・無効化
        m_MapQuestObjectParent.SetActive(mapQuest);

	

        // ワールドクエスト部分の有効・無効化
        m_WorldQuestObjectParent.SetActive(worldQuest);

	

        // ゲリラクエスト部分の有効・無効化
        m_guerrillaQuestObjectParent.SetActive(guerrillaQuest);
    }

    // 定数データで移動システムが有効か
    private static bool AllowsJournalTransferSystem()
    {
	    // Only the constData entry keyed "newJournalTransferSystemEnable" counts. If it is
	    // missing, Find gives null and the system is off. If it is present, value[0]
	    // must parse as an int or int.Parse throws, and only 1 turns it on.
	    var data = GlobalResources.GLOBAL_RESOURCES.constData.Find("newJournalTransferSystemEnable");
        return data != null && int.Parse(data.value[0]) == 1;
    }

    /// <summary>
    /// 指定の遷移マップへの移動が解放されているか
    /// </summary>
    /// <returns></returns>
    private bool CheckUnlockQuestClear(int transferMap)
    {
        // If no transport element matches the map, the loop never runs and this initial false is
        // returned.
        bool isFinished = false;	// 解放出来る
        
        // 遷移マップが変更可能なゲートウェイのとき
        var unlockQuest = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements.Where(it => it.mapId == transferMap);
        if (unlockQuest == null) return false;
        
        // クエストクリア情報がないとき
        if (m_questClearInfo == null) return false;
        
        // An element that has no unlock quest ids returns true at once. Otherwise each later
        // element overwrites isFinished. Example: element A needs cleared quest 10, so isFinished
        // becomes true. Element B then needs uncleared quest 20, so isFinished becomes false and
        // the result is false.
        foreach (var targetField in unlockQuest)
        {
            // 解放条件のクエストがないとき
            if (targetField.unlock_quest_id1 <= 0 && targetField.unlock_quest_id2 <= 0)
            {
                return true;
            }

            // 指定のクエストをクリアしているか
            if (targetField.unlock_quest_id1 > 0)
            {
                // Result for quest 1: true only if some entry in m_questClearInfo has that
                // quest_id.
                isFinished = m_questClearInfo.Any(info => info.quest_id == targetField.unlock_quest_id1);
            }

            // 指定のクエストをクリアしているか
            if (targetField.unlock_quest_id2 > 0 && (targetField.unlock_quest_id1 <= 0 || isFinished == true))
            {
                // Quest 2 is checked only when quest 1 passed or has no id. If quest 1 has no id,
                // quest 2 alone decides the result for this element.
                isFinished = m_questClearInfo.Any(info => info.quest_id == targetField.unlock_quest_id2);
            }
        }

        // Example with one element where id1 = 5 is cleared and id2 = 7 is not: isFinished becomes
        // true, then false, so both unlock quests must be cleared.
        return isFinished;
    }
}
