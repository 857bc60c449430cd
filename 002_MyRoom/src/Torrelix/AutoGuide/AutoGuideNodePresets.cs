/*
 * Builds linked chains of auto-guide action nodes from stored presets, guideline entries and quest
 * ids. The first preset request decrypts one text resource per PresetType and caches the resulting
 * JSON, and every later request parses that JSON into a new node chain. Each builder sets
 * GlobalParameter values such as destination field, NPC, portal use or quest id, then fetches a
 * preset. Chains are joined through a shared ref tail node: each call links its first node after
 * the tail and hands back its own finish node as the new tail. Guideline and quest entry points
 * pick presets by target type, condition type, or quest category and kind, and put
 * quest-acceptance checks behind the movement nodes.
 */
using System;
using System.Collections.Generic;
using Torrelix.AutoGuide.ActionNode;
using JetBrains.Annotations;
using UnityEngine;

namespace Torrelix.AutoGuide {
    [UsedImplicitly]
    public static class AutoGuideNodePresets {
        /// <summary>
        /// Each member's name is put into PresetPathFormat to find its resource, and LoadPresets
        /// loads every member, so each member needs a matching TextAsset.
        /// </summary>
        public enum PresetType {
            CheckQuestAccept,
            CheckQuestNotAccept,
            AutoGuideAndQuest,
            AutoHunt,
            AutoPotion,
            ReturnAndPortal,
            MoveToField,
            MoveAndTapToNPC,
            MoveToPortal,
            DefeatAndCollectQuest,
            SpecialDefeat,
            SelfTargetSkill,
            PlayerTargetSkill
        }

        /// <summary>Resource path of a preset's encrypted node set; {0} is the PresetType name.</summary>
        private const string PresetPathFormat = "AutoGuide/Preset/{0}";

        /// <summary>
        /// Stays false until LoadConsts runs, so the constant table is read at most once.
        /// </summary>
        private static bool IsLoadedConst = false;

        /// <summary>
        /// Keeps its default of true when the constant table has no
        /// CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT entry.
        /// </summary>
        private static bool SavedDefaultViaTransport = true;

        /// <summary>
        /// Whether guides built without an explicit choice go via transport; the first read loads
        /// it from the global constant table.
        /// </summary>
        public static bool CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT {
            get {
                if (!IsLoadedConst) {
                    LoadConsts();
                }

                return SavedDefaultViaTransport;
            }
        }

        private static void LoadConsts() {
            var element = GlobalResources.GLOBAL_RESOURCES.constData.Find("CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT");
            if (element != null) {
                // Only the exact string "false" turns this off; "true", "0" or any other first
                // value gives true.
                SavedDefaultViaTransport = element.value[0] != "false";
            }

            // Set even when the element is missing, so a missing constant is not looked up again
            // and the default stays.
            IsLoadedConst = true;
        }

        /// <summary>
        /// Set only after every preset has loaded, so an exception mid-load leaves it false and the
        /// next GetPreset reloads from scratch.
        /// </summary>
        private static bool isLoadedPreset = false;
        /// <summary>
        /// Holds decrypted JSON text, not nodes, so every GetPreset call builds new node objects
        /// that callers can link and change freely.
        /// </summary>
        private static Dictionary<PresetType, string> presetJsonList;

        private static void LoadPresets() {
            // A new dictionary is made each time, so a reload after a failed attempt does not keep
            // stale entries.
            presetJsonList = new Dictionary<PresetType, string>();
            var presetList = (PresetType[]) Enum.GetValues(typeof(PresetType));
            for (var i = 0; i < presetList.Length; i++) {
                var presetType = presetList[i];
                LoadPreset(presetType);
            }

            isLoadedPreset = true;
        }

        private static void LoadPreset(PresetType preset) {
            // Resources.Load returns null when no asset exists at the path, so reading .text then
            // throws and the whole load stops. Example: PresetType.AutoHunt loads
            // "AutoGuide/Preset/AutoHunt".
            presetJsonList[preset] = ActionNodeConverter.Decrypt(
                Resources.Load<TextAsset>(string.Format(PresetPathFormat, preset)).text);
        }

        /// <summary>
        /// Builds a chain that is not linked to anything; the finish node is thrown away.
        /// </summary>
        public static IActionNode GetPreset(PresetType preset) {
            IActionNode lastNode = null;
            return GetPreset(preset, ref lastNode);
        }

        /// <summary>
        /// 指定したプリセットのノード列を取得する
        /// </summary>
        /// <param name="preset">指定するプリセットのタイプ</param>
        /// <param name="lastNode">繋げたいノードがあれば、指定しておくと、指定したノードの後ろに連結できます.</param>
        /// <returns>取得したノードの先頭ノード</returns>
        public static IActionNode GetPreset(PresetType preset, ref IActionNode lastNode) {
            // Loads lazily on first use; after that every enum value has an entry, so the lookup
            // below finds it.
            if (!isLoadedPreset) LoadPresets();

            string jsonStr = presetJsonList[preset];

            // The JSON is parsed on every call, so two calls for the same preset give two separate
            // chains.
            ActionNodeConverter.ImportFromJson(jsonStr, out ActionNodeConverter.ActionNodeSet root);
            ActionNodeConverter.GenerateNode(root, out IActionNode firstNode, out IActionNode finishNode);

            // Appends the new chain after the caller's current tail when there is one.
            if (lastNode != null) {
                lastNode.NextNode = firstNode;
            }

            // Moves the caller's tail to this chain's finish node. Example: with tail null,
            // GetPreset(A) sets tail to finishA; then GetPreset(B) sets finishA.NextNode to firstB
            // and tail to finishB.
            lastNode = finishNode;

            return firstNode;
        }

        /// <summary>
        /// ガイドラインからオートガイドアクションノードを生成する
        /// </summary>
        public static IActionNode CreateFromGuideline(GuideLineElement guidelineElement) {
            // Tail shared by the movement preset and any quest chain built after it, so the quest
            // nodes are linked behind the movement.
            IActionNode lastNode = null;
            IActionNode firstNode = null;

            GuideLineElement.TargetType firstTargetType = guidelineElement.targetInfo.type;
            switch (firstTargetType) {
                case GuideLineElement.TargetType.Quest: {
                    // Quest targets build only the quest chain and return its head; no movement
                    // preset comes before it.
                    return CreateQuestByTargetType(guidelineElement, ref lastNode);
                }
                case GuideLineElement.TargetType.NPC: {
                    var npc = GlobalResources.GLOBAL_RESOURCES.npcData.find(guidelineElement.targetInfo.id);
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, npc.fieldNo);
                    GlobalParameter.Set(ParameterType.DestinationNPCNo, npc.npcNo);
                    // The element's own via_transport flag decides portal use for NPC targets.
                    GlobalParameter.Set(ParameterType.UsePortal, guidelineElement.via_transport ? 1 : 0);
                    firstNode = GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
                    break;
                }
                case GuideLineElement.TargetType.FieldNo: {
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, guidelineElement.targetInfo.id);
                    GlobalParameter.Set(ParameterType.UsePortal, guidelineElement.via_transport ? 1 : 0);
                    firstNode = GetPreset(PresetType.MoveToField, ref lastNode);
                    break;
                }
                case GuideLineElement.TargetType.PortalId: {
                    var element = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.FindFromPortalId(guidelineElement.targetInfo.id);
                    // An unknown portal id leaves firstNode null, so the method returns null and
                    // builds no quest chain.
                    if (element != null) {
                        GlobalParameter.Set(ParameterType.DestinationFieldNo, element.to_field_no);
                        GlobalParameter.Set(ParameterType.DestinationorlaVikId, guidelineElement.targetInfo.id);
                        firstNode = GetPreset(PresetType.MoveToPortal, ref lastNode);
                    }

                    break;
                }
                case GuideLineElement.TargetType.NPCType: {
                    // Picks the nearest NPC for the shop number and type; unlike the NPC case,
                    // portal use comes from the global constant, not the element.
                    var npcs = GuidelineUtils.GetNearestNPCByShopNo(guidelineElement.targetInfo.id,
                        (NPCType) guidelineElement.targetInfo.npcType, false);
                    if (npcs != null) {
                        GlobalParameter.Set(ParameterType.DestinationFieldNo, npcs.fieldNo);
                        GlobalParameter.Set(ParameterType.DestinationNPCNo, npcs.npcNo);
                        GlobalParameter.Set(ParameterType.UsePortal, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT ? 1 : 0);
                        firstNode = GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
                    }

                    break;
                }
                case GuideLineElement.TargetType.Pos: {
                    int fieldNo = guidelineElement.targetInfo.id;
                    // A position target with id 0 takes its field from the first entry of
                    // showFieldsNo.
                    if (fieldNo == 0) {
                        fieldNo = guidelineElement.showFieldsNo[0];
                    }

                    firstNode = CreatePositionActionPreset(fieldNo, guidelineElement.targetInfo.pos, ref lastNode);
                    break;
                }
            }

            // The quest chain is appended behind the movement nodes through lastNode; its returned
            // head is ignored because the chain already starts at firstNode.
            if (firstNode != null) {
                CreateQuestByTargetType(guidelineElement, ref lastNode);
            }

            return firstNode;
        }

        /// <summary>
        /// Moves to and taps the NPC that accepts the given quest, found through the quest's
        /// accept_npc.
        /// </summary>
        private static IActionNode MoveToQuestAcceptNPC(int questId, bool viaTransport, ref IActionNode lastNode) {
            var quest = GlobalResources.GLOBAL_RESOURCES.questData.find(questId);
            var npcId = GlobalResources.GLOBAL_RESOURCES.npcData.find(quest.accept_npc);
            GlobalParameter.Set(ParameterType.DestinationFieldNo, npcId.fieldNo);
            GlobalParameter.Set(ParameterType.DestinationNPCNo, npcId.npcNo);
            GlobalParameter.Set(ParameterType.UsePortal, viaTransport ? 1 : 0);
            return GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
        }

        /// <summary>
        /// Returns the head of the chain built for the element's condition, or null when none
        /// applies; lastNode is moved only when nodes are added.
        /// </summary>
        private static IActionNode CreateQuestByTargetType(GuideLineElement guidelineElement, ref IActionNode lastNode) {
            GuideLineElement.ConditionType conditionType = guidelineElement.conditionType;
            GuideLineElement.TargetType targetType = guidelineElement.targetInfo.type;

            switch (conditionType) {
                case GuideLineElement.ConditionType.None:
                    break;
                case GuideLineElement.ConditionType.QUEST_ACCEPT: {
                    //引き受けてもクリアしてもいないクエストを探す.
                    int acceptQuestId = -1;
                    // Only the first id array of conditionIdList is searched. Example: ids {101,
                    // 102, 103} with 101 cleared and 102 accepted selects 103.
                    var ids = guidelineElement.conditionIdList[0];
                    for (int i = 0; i < ids.Length; i++) {
                        int questId = ids[i];
                        if (!GameSystem.inst.questManager.ContainsAcceptedQuest(questId) &&
                            !GameSystem.inst.questManager.ContainsClearedQuest(questId)) {
                            acceptQuestId = questId;
                            break;
                        }
                    }

                    // The -1 sentinel means every listed quest is already accepted or cleared, so
                    // nothing is built.
                    if (acceptQuestId <= 0) {
                        break;
                    }

                    IActionNode acceptPreset = null;
                    // For NPC and NPCType targets no move to the accept NPC is added here; the
                    // chain goes straight to the acceptance check.
                    if (targetType != GuideLineElement.TargetType.NPC && targetType != GuideLineElement.TargetType.NPCType) {
                        acceptPreset = MoveToQuestAcceptNPC(acceptQuestId, guidelineElement.via_transport, ref lastNode);
                    }

                    // QuestId is set after the move preset is generated and before the check
                    // preset is fetched.
                    GlobalParameter.Set(ParameterType.QuestId, acceptQuestId);
                    var preset = GetPreset(PresetType.CheckQuestAccept, ref lastNode);
                    // Returns the first node of the chain: the move preset when one was built,
                    // otherwise the check preset.
                    if (acceptPreset != null) {
                        return acceptPreset;
                    }

                    return preset;
                }
                case GuideLineElement.ConditionType.QUEST_CLEAR: {
                    //クリアしていないクエストを探す.
                    int clearQuestId = -1;
                    var ids = guidelineElement.conditionIdList[0];
                    for (int i = 0; i < ids.Length; i++) {
                        int questId = ids[i];
                        // Accepted but not yet cleared quests still count here, unlike the
                        // QUEST_ACCEPT case.
                        if (!GameSystem.inst.questManager.ContainsClearedQuest(questId)) {
                            clearQuestId = questId;
                            break;
                        }
                    }

                    if (clearQuestId > 0) {
                        // Quest building may still return null, for example when the quest is not
                        // the one in progress; lastNode is then left unchanged.
                        return CreateQuestActionPreset(clearQuestId, ref lastNode);
                    }

                    break;
                }
                case GuideLineElement.ConditionType.FirstAccept: {
                    var idList = guidelineElement.conditionIdList[0];

                    int questId_to_accept = -1;
                    for (int i = 0; i < idList.Length; i++) {
                        int questId = idList[i];

                        // The first quest that is not cleared is chosen, whether or not it is
                        // already accepted.
                        if (!GameSystem.inst.questManager.ContainsClearedQuest(questId)) {
                            questId_to_accept = questId;
                            break;
                        }
                    }

                    if (questId_to_accept > 0) {
                        IActionNode acceptPreset = null;
                        if (targetType != GuideLineElement.TargetType.NPC && targetType != GuideLineElement.TargetType.NPCType) {
                            //指定されたクエストの引受を開始する
                            acceptPreset = MoveToQuestAcceptNPC(questId_to_accept, guidelineElement.via_transport, ref lastNode);
                        }

                        GlobalParameter.Set(ParameterType.QuestId, questId_to_accept);

                        // Same shape as QUEST_ACCEPT, but it ends with the CheckQuestNotAccept
                        // preset.
                        var preset = GetPreset(PresetType.CheckQuestNotAccept, ref lastNode);
                        if (acceptPreset != null) {
                            return acceptPreset;
                        }

                        return preset;
                    }

                    break;
                }
            }

            // Reached for None, for an empty or fully handled id list, and for QUEST_CLEAR with no
            // quest left.
            return null;
        }

        /// <summary>
        /// 基本的には使わない FieldNoを指定してMoveToFieldのプリセットを生成する
        /// </summary>
        [PublicAPI]
        public static IActionNode CreateMoveFieldActionPreset(int fieldNo, bool usePortal, ref IActionNode lastNode) {
            // Sets the destination and portal flag before fetching the move preset.
            GlobalParameter.Set(ParameterType.DestinationFieldNo, fieldNo);
            GlobalParameter.Set(ParameterType.UsePortal, usePortal ? 1 : 0);
            return GetPreset(PresetType.MoveToField, ref lastNode);
        }

        /// <summary>
        /// NPCNoを指定してMoveAndTapToNPCのプリセットを生成する
        /// </summary>
        public static IActionNode CreateNPCActionPreset(int npcNo, bool usePortal, ref IActionNode lastNode) {
            var npcElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
            // An unknown NPC number builds nothing and leaves lastNode as it was.
            if (npcElement == null) return null;

            return CreateNPCActionPreset(npcElement, usePortal, ref lastNode);
        }

        /// <summary>
        /// NPCElementを指定してMoveAndTapToNPCのプリセットを生成する
        /// </summary>
        public static IActionNode CreateNPCActionPreset(NPCElement npcElement, bool usePortal, ref IActionNode lastNode) {
            GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
            GlobalParameter.Set(ParameterType.DestinationNPCNo, npcElement.npcNo);
            GlobalParameter.Set(ParameterType.UsePortal, usePortal ? 1 : 0);
            return GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
        }

        /// <summary>
        /// 複数ある中から、現在地から一番近いショップのNPCを対象にMoveAndTapToNPCのプリセットを作る.
        /// </summary>
        [PublicAPI]
        public static IActionNode CreateNPCShopActionPreset(int shopNo, NPCType npcType, ref IActionNode lastNode) {
            // Returns null without touching lastNode when no matching NPC is found.
            var npcElement = GuidelineUtils.GetNearestNPCByShopNo(shopNo, npcType, false);
            if (npcElement != null) {
                return CreateNPCActionPreset(npcElement, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref lastNode);
            }

            return null;
        }

        [PublicAPI]
        private static IActionNode CreatePositionActionPreset(int fieldNo, Vector3 targetPosition, ref IActionNode lastNode) {
            // A single node built directly, not from a preset, but linked onto the tail the same
            // way GetPreset does.
            var moveNode = new MoveActionNode();
            moveNode.TargetFieldNo = fieldNo;
            moveNode.TargetPosition = targetPosition;

            if (lastNode != null) {
                lastNode.NextNode = moveNode;
            }

            lastNode = moveNode;

            return moveNode;
        }

        /// <summary>
        /// QuestIdでQuestが受注できて、終わらせられるように自動ガイドする.
        /// </summary>
        /// <param name="questId">questのID</param>
        /// <returns>AutoGuideActionNode</returns>
        [PublicAPI]
        public static IActionNode CreateFromQuest(int questId) {
            // Starts a new chain with no earlier tail.
            IActionNode lastNode = null;
            return CreateQuestActionPreset(questId, ref lastNode);
        }

        private static IActionNode CreateQuestActionPreset(int questId, ref IActionNode lastNode) {
            var questElement = GlobalResources.GLOBAL_RESOURCES.questData.find(questId);
            if (questElement == null) return null;
            // The category and kind from the quest data are cast to enums to choose a builder.
            var questCategory = (QuestElement.QUEST_CATEGORY_TYPE) questElement.category;
            var questKind = (QuestElement.QUEST_KIND) questElement.quest_kind;

            switch (questCategory) {
                case QuestElement.QUEST_CATEGORY_TYPE.THEME: {
                    switch (questKind) {
                        case QuestElement.QUEST_KIND.BOSS: {
                            //ボス討伐までの通常クエスト
                            return CreateDefeatAndCollectQuest(questElement, ref lastNode);
                        }
                        case QuestElement.QUEST_KIND.ASSAULT:
                        case QuestElement.QUEST_KIND.ASSAULT_BOSS:
                        case QuestElement.QUEST_KIND.SPECIAL_ASSAULT: {
                            return CreateDefeatAndCollectQuest(questElement, ref lastNode);
                        }
                        case QuestElement.QUEST_KIND.SPECIAL_DEFEAT: {
                            //SPECIAL DEFEAT
                            return CreateSpecialDefeatQuest(questElement, ref lastNode);
                        }
                    }

                    // THEME quests of any other kind fall through to a null result.
                    break;
                }
                case QuestElement.QUEST_CATEGORY_TYPE.EVENT:
                case QuestElement.QUEST_CATEGORY_TYPE.MAIN:
                case QuestElement.QUEST_CATEGORY_TYPE.SIDE:
                    return CreateDefeatAndCollectQuest(questElement, ref lastNode);
            }

            return null;
        }

        private static IActionNode CreateDefeatAndCollectQuest(QuestElement questElement, ref IActionNode lastNode) {
            // Only the quest that the progress manager reports as in progress gets a guide; any
            // other id gives null.
            if (questElement.quest_id != SceneManager.questProgressManager.progressQuestId) {
                return null;
            }

            var takeQuestNPC = GlobalResources.GLOBAL_RESOURCES.npcData.find(questElement.accept_npc);
            if (takeQuestNPC == null) {
                return null;
            }

            // The destination is picked in order: defeat_field_no when set, else the accept NPC's
            // field unless it is the home field, else the current field. Example: defeat_field_no
            // 0 and the NPC on the home field sends the guide to the current field.
            if (questElement.defeat_field_no != 0) {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, questElement.defeat_field_no);
            }
            else if (takeQuestNPC.fieldNo != NetManager.inst.homeFieldNo) {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, takeQuestNPC.fieldNo);
            }
            else {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, SceneManager.currentField.field_no);
            }

            // Portal use always comes from the global constant here.
            GlobalParameter.Set(ParameterType.UsePortal, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT ? 1 : 0);
            return GetPreset(PresetType.DefeatAndCollectQuest, ref lastNode);
        }

        private static IActionNode CreateSpecialDefeatQuest(QuestElement questElement, ref IActionNode lastNode) {
            // When the player is already on the special-defeat field, the preset runs only once
            // the quest map state reaches Opened_. Before that, null is returned so no guide is
            // built.
            if (questElement.special_defeat_field_no != 0 &&
                SceneManager.currentField.field_no == questElement.special_defeat_field_no) {
                // Opened_ and any later state in the enum order count as open.
                if (global::QuestMapController.instance != null && global::QuestMapController.instance.GetState() >= PvController.PvState.Opened_) {
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, SceneManager.currentField.field_no);
                    return GetPreset(PresetType.SpecialDefeat, ref lastNode);
                }

                return null;
            }

            IActionNode quest_accept_node = null;
            // The NPC chain is built with its own empty tail, so it is not linked to the caller's
            // chain until the end of this method.
            IActionNode firstNode = CreateNPCActionPreset(questElement.accept_npc, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref quest_accept_node);
            if (firstNode == null) {
                return null;
            }

            // After the NPC tap, the chain waits for a valid state, pauses one second, then waits
            // again before the state check.
            WaitUntilValidStateActionNode waitNode_1 = new WaitUntilValidStateActionNode();
            quest_accept_node.NextNode = waitNode_1;
            WaitForSecondsActionNode waitForSecondsNode_1 = new WaitForSecondsActionNode();
            waitForSecondsNode_1.Duration = 1f;
            waitNode_1.NextNode = waitForSecondsNode_1;
            WaitUntilValidStateActionNode waitNode_2 = new WaitUntilValidStateActionNode();
            waitForSecondsNode_1.NextNode = waitNode_2;

            // Continues only when the quest map state is above Non; otherwise its false branch
            // creates a new auto guide. No true branch is set here.
            var conditionNode_1 = new QuestMapStateConditionActionNode {
                comparisonType = QuestMapStateConditionActionNode.ComparisonType.GreaterThan,
                comparisonValue = PvController.PvState.Non,
                FalseNode = new CreateAutoGuideActionNode()
            };

            waitNode_2.NextNode = conditionNode_1;

            // The whole chain is linked after the caller's tail only once it is complete, and the
            // condition node becomes the new tail.
            if (lastNode != null) {
                lastNode.NextNode = firstNode;
            }

            lastNode = conditionNode_1;
            return firstNode;
        }
    }
}
