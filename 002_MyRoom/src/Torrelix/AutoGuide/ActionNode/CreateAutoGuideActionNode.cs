/*
 * Decides which auto-guide action node runs next by watching quest progress and the guide line
 * manager on each update. OnStart resets the timers and flags. OnUpdate first stops the current
 * auto guide when the progressing quest id and clear state match those recorded on an earlier
 * update. Otherwise, for up to three passes, it lets CheckSpecialDefeatQuest and CheckCurrentQuest
 * swap the progressing quest and toggle guide-line visibility. Once the manager is not updating,
 * the processing guide line element becomes the next node through AutoGuideNodePresets, with
 * GlobalParameter carrying the destination field to the presets. OnFinish only shows a switch
 * message when a next node was chosen.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class CreateAutoGuideActionNode : IActionNode
    {
        /// <summary>
        /// ガイドラインの再生成ディレイ
        /// </summary>
        private float refreshDelay;
        /// <summary>
        /// クエストキャンセルしたのにガイドラインが切り替わらない時の対策用カウント
        /// </summary>
        private float refreshTimeouCount;
        /// <summary>
        /// The checks below treat a progressQuestId of -1 as no quest, and -1 here means no quest
        /// has been recorded yet.
        /// </summary>
        private int lastQuestId = -1;
        private int lastGuidelineId = -1;
        private bool lastQuestClear;
        private int ignoreQuestId;
        private bool isSwitchQuest;

        /// <summary>
        /// IsFinish and NextNode are how this node reports back. OnUpdate sets IsFinish either with
        /// NextNode left null, when the guide is stopped, or with a node it has built.
        /// </summary>
        public bool IsFinish { get; private set; }
        public IActionNode NextNode { get; set; }

        /// <summary>
        /// Resolved through GameSystem.inst on every access. It is the same manager that OnUpdate
        /// and CheckCurrentQuest also reach directly as GameSystem.inst.guideLineManager.
        /// </summary>
        GuidelineManager targetGuideLineManager => GameSystem.inst.guideLineManager;


        public void OnStart()
        {
            // Only per-run state is reset here. lastQuestId, lastQuestClear and lastGuidelineId
            // keep their values from earlier runs of this instance.
            this.refreshDelay = 0.0f;
            this.refreshTimeouCount = 3.0f;
            this.NextNode = null;
            this.IsFinish = false;
            this.ignoreQuestId = -1;
            this.isSwitchQuest = false;
        }

        public void OnUpdate()
        {
            if(SceneManager.currentField == null)
                return;
            int num = SceneManager.questProgressManager.progressQuestId;
            QuestProgressManager.ProgressInfo currentQuestProgressInfo = SceneManager.questProgressManager.currentQuestProgressInfo;
            IActionNode node = null;
            bool flag = currentQuestProgressInfo.isCleared;
            // Example: an update that records quest 10 as uncleared and then does not finish
            // leaves the next update to stop the guide, unless the quest id or clear state has
            // changed by then. If only the clear state differs, neither stored value is updated
            // and the update carries on.
            if(lastQuestId == num)
            {
                if(lastQuestClear == flag)
                {
                    // The controller is stopped forcibly only when it is an
                    // AutoGuidePlayerController. The status node is stopped in every case before
                    // finishing with NextNode null.
                    AutoGuidePlayerController guidePlayerController = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
                    if(guidePlayerController != null)
                        guidePlayerController.StopNodeForced();
                    AutoGuideStatus.Current.StopNode();
                    this.IsFinish = true;
                    return;
                }
            }
            else
            {
                lastQuestId = num;
                lastQuestClear = flag;
            }
            // ガイドライン再生成ディレイ
            this.refreshDelay -= Time.deltaTime;
            if(this.refreshDelay > 0.0f)
                return;
            // refreshTimeouCount starts at 3 in OnStart and decreases here, so the
            // checks below depend on that starting value.
            this.refreshTimeouCount--;
            if(this.refreshTimeouCount >= 0.0f)
            {
                this.CheckSpecialDefeatQuest();
                this.CheckCurrentQuest();
                // Counting from 3, the passes after the subtraction see 2, 1 and 0. On the 0 pass,
                // if a quest was progressing when this update began, the quest data is cleared
                // without finishing the node. num is read before the checks ran, so it can differ
                // from the quest they set. Later passes reach -1 and skip the checks.
                if(this.refreshTimeouCount == 0.0f && num != -1)
                {
                    UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_QUEST_CANCEL), false);

                    SceneManager.questProgressManager.SetQuestData(null, new QuestAcceptInfo?(), null,null, null);
                    // Resetting lastQuestId makes the next update record the quest state afresh
                    // instead of matching it and stopping the guide.
                    this.lastQuestId = -1;
                    return;
                }
            }
            // Reads the guide line only when it is not being remade (a run that starts during a
            // remake ends on its next update, its quest unchanged).
            if(this.targetGuideLineManager.IsUpdating)
                return;
            // ガイドライン生成
            GuideLineElement guideLineElement = this.targetGuideLineManager.ProcessingGuideLine;
            if(guideLineElement != null)
            {

                // Recorded before any node is built, so the comparison after this block sees the
                // id read on this update.
                lastGuidelineId = guideLineElement.guideID;

                // A DFMORE element with exactly one id in its first condition list becomes a
                // MoveToField preset to that field. Otherwise the builder works from the whole
                // element. Either way the node finishes, even if the built node is null.
                if(guideLineElement.conditionType == GuideLineElement.ConditionType.DFMORE)
                {
                    if(guideLineElement.conditionIdList[0].Length == 1)
                    {
                        IActionNode lastNode = null;
                        // The destination must be stored before GetPreset runs, because the preset
                        // reads it from GlobalParameter.
                        GlobalParameter.Set(ParameterType.DestinationFieldNo, (object) guideLineElement.conditionIdList[0][0]);
                        node = AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.MoveToField, ref lastNode);
                    }
                    else
                        node = AutoGuideNodePresets.CreateFromGuideline(guideLineElement);
                    this.NextNode = node;
                    this.IsFinish = true;
                    return;
                }
                // DG elements skip the builder and fall through. For other types, a null result
                // from the builder also falls through to the check below.
                if(guideLineElement.conditionType != GuideLineElement.ConditionType.DG)
                {
                    IActionNode actionNode = this.CreateNodeByGuideLine();
                    if(actionNode != null)
                    {
                        this.NextNode = actionNode;
                        this.IsFinish = true;
                        return;
                    }
                }
            }
            // クエスト受注したので次に移る
            if(this.targetGuideLineManager.ProcessingGuideLine != null && this.lastGuidelineId != this.targetGuideLineManager.ProcessingGuideLine.guideID)
            {
                // Reached when the guide line read now has a different id from lastGuidelineId,
                // which was set from the earlier read only if that read was non-null. The current
                // field becomes the destination for the SpecialDefeat preset.
                GlobalParameter.Set(ParameterType.DestinationFieldNo, (object) SceneManager.currentField.field_no);
                IActionNode afterNode = null;
                node = AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.SpecialDefeat, ref afterNode);
                this.NextNode = node;
                this.IsFinish = true;
            }
            // Runs on every path that reaches the end, including after choosing the SpecialDefeat
            // node, so hiding done by CheckCurrentQuest is undone on updates that get this far.
            GameSystem.inst.guideLineManager.Visible = true;
        }

        public void OnFinish()
        {
            if(this.NextNode!=null)
            {
                // The switch message appears only when a next node exists. isSwitchQuest is
                // cleared in OnStart and set when CheckSpecialDefeatQuest switches the quest.
                if(this.isSwitchQuest)
                {
                    UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_QUEST_SWITCH), false);
                }
            }
        }

        public void OnFinally()
        {

        }

        /// <summary>
        /// 特定のフィールドに行ったときに進行クエストを切り替える処理
        /// </summary>
        private void CheckSpecialDefeatQuest()
        {
            // A GUIDELINE-kind progressing quest whose special defeat field is the current field
            // is kept, and the accepted list is not scanned.
            int currentQuestId = SceneManager.questProgressManager.progressQuestId;
            if(currentQuestId != -1)
            {
                QuestElement questElement = GlobalResources.GLOBAL_RESOURCES.questData.find(currentQuestId);
                if(questElement != null && 
                    questElement.quest_kind == (int) QuestElement.QUEST_KIND.GUIDELINE &&
                    questElement.special_defeat_field_no == SceneManager.currentField.field_no)
                    return;
            }
            foreach(QuestAcceptInfo questAcceptInfo in SceneManager.questProgressManager.QuestAcceptList)
            {
                QuestElement questElement = GlobalResources.GLOBAL_RESOURCES.questData.find(questAcceptInfo.quest_id);
                // The number 4 is compared directly against quest_kind to pick which accepted
                // quests count here. questData.find is not null-checked at this point.
                if(questElement.quest_kind != 4)
                    continue;
                // For the progressing quest itself: outside its special defeat field it is
                // suspended and set again with its own accept info, ending the scan without
                // marking a switch. Inside its field the scan moves on.
                if(SceneManager.questProgressManager.progressQuestId == questAcceptInfo.quest_id)
                {
                    if(questElement.special_defeat_field_no!=SceneManager.currentField.field_no)
                    {
                        SceneManager.questProgressManager.SuspendQuest(-1);
                        SceneManager.questProgressManager.SetQuestData(questElement, questAcceptInfo, null,null, null);
                        break;

                    }
                    continue;
                }
                // Any other kind-4 accepted quest whose special defeat field is the current field
                // replaces the progressing one and sets isSwitchQuest for OnFinish. Because of the
                // break, at most one quest changes per call, the first in list order.
                if(questElement.special_defeat_field_no == SceneManager.currentField.field_no)
                {
                    SceneManager.questProgressManager.SuspendQuest(-1);
                    SceneManager.questProgressManager.SetQuestData(questElement, questAcceptInfo, null, null, null);
                    this.isSwitchQuest = true;
                    break;
                }
            }
        }

        /// <summary>
        /// クエストを取り直した時などガイドラインキャンセルされた時の処理 
        /// </summary>
        private void CheckCurrentQuest()
        {
            // The progressing quest is skipped, and every branch below breaks, so the first
            // accepted quest that meets a branch decides the outcome.
            foreach(QuestAcceptInfo questAcceptInfo in SceneManager.questProgressManager.QuestAcceptList)
            {
                QuestElement questElement = GlobalResources.GLOBAL_RESOURCES.questData.find(questAcceptInfo.quest_id);
                if(global::SceneManager.questProgressManager.progressQuestId == questAcceptInfo.quest_id)
                    continue;
                QuestElement.QUEST_CATEGORY_TYPE categoryType =(global::QuestElement.QUEST_CATEGORY_TYPE) questElement.category;
                QuestElement.QUEST_KIND questKind = (QuestElement.QUEST_KIND)questElement.quest_kind;
                // An accepted BANNER quest that GuideLineData targets becomes the progressing
                // quest, and the guide line is hidden until something sets Visible again.
                if(GuideLineData.Instance().ContainsTargetQuest(questAcceptInfo.quest_id) && questKind == QuestElement.QUEST_KIND.BANNER)
                {
                    // キャンセルして受けなおしたのでこっちを適用
                    SceneManager.questProgressManager.SuspendQuest(-1);
                    SceneManager.questProgressManager.SetQuestData(questElement, questAcceptInfo, null, null, null);
                    GameSystem.inst.guideLineManager.Visible = false;
                    break;
                }
                if(categoryType == QuestElement.QUEST_CATEGORY_TYPE.FREE &&
                    global::SceneManager.questProgressManager.progressQuestId == questAcceptInfo.quest_id)
                {
                    GameSystem.inst.guideLineManager.Visible = true;
                    break;
                }
                if(categoryType == QuestElement.QUEST_CATEGORY_TYPE.DAILY &&
                    global::SceneManager.questProgressManager.progressQuestId == questAcceptInfo.quest_id)
                {
                    GameSystem.inst.guideLineManager.Visible = true;
                    break;
                }
                // A non-progressing accepted WEEKLY quest reaches the else branch, which has no
                // further condition, so it makes the guide line visible and stops the scan.
                if(categoryType != QuestElement.QUEST_CATEGORY_TYPE.WEEKLY)
                {
                    if(questKind == QuestElement.QUEST_KIND.EVENT && categoryType != QuestElement.QUEST_CATEGORY_TYPE.STORY &&
                    categoryType != QuestElement.QUEST_CATEGORY_TYPE.SUB_STORY &&
                            (global::SceneManager.questProgressManager.progressQuestId == questAcceptInfo.quest_id &&
                            GuideLineData.Instance().ContainsTargetQuest(questAcceptInfo.quest_id)))
                    {
                        GameSystem.inst.guideLineManager.Visible = true;
                        break;
                    }
                }
                else
                {
                    GameSystem.inst.guideLineManager.Visible = true;
                    break;
                }
            }
        }

        /// <summary>
        /// 特定のクエストガイドラインを作る際に前提で必要なクエストがあれば作る
        /// </summary>
        private IActionNode CreateMoveToNPCAndCheckCleared(int questId)
        {
            var questData = GlobalResources.GLOBAL_RESOURCES.questData.find(questId);

            IActionNode result = null;
            IActionNode afterNode = null;

            // accept_npc takes priority over shop_no. When neither is positive, result stays null,
            // and the caller gets null even though the CheckQuestNotAccept preset below is still
            // requested.
            if (questData.accept_npc>0)
            {
                result = AutoGuideNodePresets.CreateNPCActionPreset(questData.accept_npc,AutoGuideNodePresets.CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref afterNode);
            }
            else if (questData.shop_no > 0)
            {
                result = AutoGuideNodePresets.CreateNPCShopActionPreset(questData.shop_no, NPCType.AUTO_GUIDE, ref afterNode);
            }

            // QuestId is stored before GetPreset, in the same order used for DestinationFieldNo
            // elsewhere. afterNode is passed by ref to both preset calls, so the second receives
            // whatever the first left in it. The value GetPreset returns is not kept.
            GlobalParameter.Set(ParameterType.QuestId, questId);
            AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.CheckQuestNotAccept, ref afterNode);

            return result;
        }

        /// <summary>
        /// 進行中のクエスト情報からガイドラインの作成を試みる
        /// </summary>
        private IActionNode CreateNodeByQuest()
        {
            // Returns null when no quest is progressing (-1) or the chosen builder returns null. A
            // cleared quest is routed to its accepting NPC or shop, and an uncleared one to
            // CreateFromQuest.
            int currentQuestId = SceneManager.questProgressManager.progressQuestId;
            if(currentQuestId != -1)
            {
                bool isCleared = SceneManager.questProgressManager.currentQuestProgressInfo.isCleared;
                if(isCleared)
                {
                    IActionNode actionNode1 = this.CreateMoveToNPCAndCheckCleared(currentQuestId);
                    if(actionNode1 != null)
                    {
                        return actionNode1;
                    }
                }
                else
                {
                    IActionNode actionNode2 = AutoGuideNodePresets.CreateFromQuest(currentQuestId);
                    if(actionNode2 != null)
                    {
                        return actionNode2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ガイドライン情報からガイドラインの作成を試みる
        /// </summary>
        private IActionNode CreateNodeByGuideLine()
        {
            // Reads ProcessingGuideLine again rather than taking the element that OnUpdate already
            // checked. Returns null when there is no element or the builder gives nothing.
            GuideLineElement processingGuideLine = this.targetGuideLineManager.ProcessingGuideLine;

            if(processingGuideLine != null)
            {
                IActionNode actionNode= AutoGuideNodePresets.CreateFromGuideline(processingGuideLine);

                if(actionNode != null)
                {
                    return actionNode;
                }
            }


            return null;
        }
    }
}
