/*
 * Searches the mob manager for the closest living, non-summoned mob to the auto guide owner,
 * optionally limited to a set of monster numbers, and forwards it to downstream nodes. The
 * condition callback runs the search and stores the result in targetEnemyController. OnFinish then
 * sends that stored controller to every node in DeliverTargetNodes, so the delivered target is
 * whatever the last condition check found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class FindNearestMonsterActionNode : ConditionBaseActionNode
        , IDeliverablesAction<HashSet<int>>
    {
        private HashSet<int> registeredMonsterNoList;
        private FieldPlayerController targetEnemyController;
        public IDeliverablesAction<FieldPlayerController>[] DeliverTargetNodes;

        public FindNearestMonsterActionNode()
            : base(findEnemyCondition)
        {
        }

        /// <summary>
        /// Scans each mob once. A null list lets any monster number qualify, and the method returns
        /// null when no mob passes the filters.
        /// </summary>
        public static FieldPlayerController Get( HashSet<int> monsterNoList = null )
        {
            FieldPlayerController target = null;

            // Starting at the largest float means the first qualifying mob is always taken.
            float distMin = float.MaxValue;

            FieldPlayerController targetCtrl = null;
            Vector3 distVec;
            for (int i = 0; i < SceneManager.mobManager.GetMobCount(); i++)
            {
                targetCtrl = SceneManager.mobManager.GetMobCtrl(i);

                if (targetCtrl.IsPlayerSummon || targetCtrl.IsDead)
                {
                    continue;
                }

                if (monsterNoList != null && monsterNoList.Contains(targetCtrl.monster.monster_no) == false)
                {
                    continue;
                }

                distVec = targetCtrl.transform.position - AutoGuideStatus.Current.Owner.transform.position;

                // The strict comparison keeps the earlier mob on a tie, e.g. distances 5, 3, 3
                // select the second mob.
                if (distMin > distVec.magnitude)
                {
                    target = targetCtrl;
                    distMin = distVec.magnitude;
                }
            }

            return target;
        }

        static bool findEnemyCondition(IActionNode sender)
        {
            FindNearestMonsterActionNode node = sender as FindNearestMonsterActionNode;
            // Overwritten on every check, including with null when nothing is found.
            node.targetEnemyController = Get(node.registeredMonsterNoList);
            return node.targetEnemyController != null;
        }

        public void SetMonsterList(HashSet<int> list)
        {
            // Nothing is cached from the set, so a new set takes effect on the next condition
            // check.
            this.registeredMonsterNoList = list;
        }

        public HashSet<int> GetMonsterList()
        {
            return this.registeredMonsterNoList;
        }

        public void SendParameter(HashSet<int> list)
        {
            this.SetMonsterList(list);
        }

        public HashSet<int> GetParameter()
        {
            return this.GetMonsterList();
        }

        public override void OnFinish()
        {
            // Nothing is delivered when the last search found no mob.
            if (targetEnemyController != null)
            {
                if (DeliverTargetNodes != null)
                {
                    if (DeliverTargetNodes.Length > 0)
                    {
                        for (int i = 0; i < DeliverTargetNodes.Length; i++)
                        {
                            IDeliverablesAction<FieldPlayerController> dest = DeliverTargetNodes[i];
                            dest.SendParameter(targetEnemyController);
                        }
                    }
                }
            }
        }
    }
}
