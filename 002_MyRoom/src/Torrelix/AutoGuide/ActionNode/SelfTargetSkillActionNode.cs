/*
 * Picks a ready self-target skill from the owner's shortcut buttons and exposes it through
 * SimulateInputSkill for one update, then finishes. OnStart clears the pick. Each OnUpdate without
 * a pick scans the buttons in shuffled order, at most once per configured interval. The scan
 * either picks a ready skill, keeps waiting while matching skills exist but none is ready, or
 * finishes when none match. The update after a pick clears it and finishes.
 */
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class SelfTargetSkillActionNode : IActionNode, ISkillUsableAction
    {
        //액션 노드에 의해서 스킬이 사용됨.
        public bool IsFinish { get; protected set; }

        [SerializeField]
        public IActionNode NextNode { get; set; }

        public SkillInstance SimulateInputSkill { get; private set; }
        /// <summary>
        /// Always null: this node names no target controller.
        /// </summary>
        public FieldPlayerController SimulateInputSkillTarget
        {
            get
            {
                return null;
            }
        }

        public virtual void OnStart()
        {
            SimulateInputSkill = null;            
            IsFinish = false;
        }

        /// <summary>
        /// Fills the array with 0..count-1, then swaps each position with a random one in the full
        /// range (the int Range upper bound is exclusive), so each index appears once; count 0
        /// gives an empty array.
        /// </summary>
        private void createShuffleIndex(int count, out int[] indexList)
        {
            indexList = new int[count];
            for (int i = 0; i < count; i++)
                indexList[i] = i;

            for (int i = 0; i < count; i++)
            {
                int swap = UnityEngine.Random.Range(0, count);

                int temp = indexList[i];
                indexList[i] = indexList[swap];
                indexList[swap] = temp;
            }
        }

        /// <summary>
        /// The 5-second default stays when the table has no AG_CONSUME_SKILL_TIME_INTERVAL entry.
        /// </summary>
        private static float CONST_CONSUME_SKILL_INTERVAL = 5.0f;
        private static bool IsLoadedConst = false;
        private float lastConsumeSkillTime = 0f;

        public SelfTargetSkillActionNode()
        {
            // The flag is set only once the table's elements exist, so later constructors retry
            // the load until then.
            if (IsLoadedConst == false)
            {
                LoadConsts();
            }
        }

        static void LoadConsts()
        {
            if (GlobalResources.GLOBAL_RESOURCES.constData.elements != null)
            {
                ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("AG_CONSUME_SKILL_TIME_INTERVAL");

                if (constElement != null)
                {
                    // float.Parse throws if the first value is not a number.
                    CONST_CONSUME_SKILL_INTERVAL = float.Parse(constElement.value[0]);
                }

                IsLoadedConst = true;
            }
        }

        public virtual void OnUpdate()
        {
            if (SimulateInputSkill == null)
            {

                var controller = AutoGuideStatus.Current.Owner;

                if (controller == null)
                    return;

                if (controller.isAnyAction() == true)
                    return;

                // lastConsumeSkillTime is per instance, starts at 0 and survives OnStart, so with
                // the default the first scan waits until Time.time passes 5 and later scans wait 5
                // seconds after the previous one.
                if (Time.time - lastConsumeSkillTime <= CONST_CONSUME_SKILL_INTERVAL)
                    return;

                var IsUse = false;

                int[] indexList;

                createShuffleIndex(controller.ShortcutButtonCount, out indexList);

                for (int i = 0, max = indexList.Length; i < max; ++i)
                {
                    SkillTouchButtonController shortcut = controller.GetShortcutButton(indexList[i]);

                    if (shortcut == null)
                        continue;

                    if (shortcut.skillInstance == null)
                        continue;

                    if (shortcut.IsUnavailable == true)
                        continue;

                    if (shortcut.notUseButton == true)
                        continue;

                    if (shortcut.kind != ShortcutKind.Skill)
                    {
                        if (shortcut.kind != ShortcutKind.SkillBoost)
                            continue;
                    }

                    if (shortcut.skillInstance.normalSkill.auto_skill_target != 3)
                    {
                        if (shortcut.skillInstance.normalSkill.auto_skill_target == 4) // self target
                        {
                        }
                        else
                            continue;
                    }

                    // This is set before the ready check, so a matching skill that is not ready
                    // keeps the node running instead of finishing it.
                    IsUse = true;

                    if (shortcut.skillInstance.IsReadyInput == true)
                    {
                        SimulateInputSkill = shortcut.skillInstance;
                        break;
                    }
                }

                lastConsumeSkillTime = Time.time;

                if (IsUse == true)
                    return;

                IsFinish = true;
                return;
            }

            // Reached on the update after a pick: the skill has been exposed for one cycle, so it
            // is cleared and the node finishes.
            SimulateInputSkill = null;
            IsFinish = true;
        }

        public virtual void OnFinish()
        {
            
        }

        public virtual void OnFinally()
        {
        }
    }
}
