/*
 * The condition reads the monster numbers listed for targetFieldNo, stores them as a set on the
 * node, and passes when the set is non-empty. OnFinish then gives that set to each delivery
 * target.
 */
using System.Collections.Generic;

namespace Torrelix.AutoGuide.ActionNode
{
    // 指定マップに出現するモンスターを列挙する
    // 列挙結果は指定されたノードに引き渡す
    public class FindAllMonsterInFieldActionNode : ConditionBaseActionNode
    {
        // 検索対象フィールド
        public int targetFieldNo;
        private HashSet<int> savedMonsterList;

        public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;
        
        public FindAllMonsterInFieldActionNode() : base(findEnemyFieldCondition)
        {
            
        }

        private static bool findEnemyFieldCondition(IActionNode sender)
        {
            FindAllMonsterInFieldActionNode node = (FindAllMonsterInFieldActionNode) sender;

            var mobList = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.GetMobNoListInField(node.targetFieldNo);
            // Repeated monster numbers collapse into one entry in the set.
            node.savedMonsterList = new HashSet<int>(mobList);

            // A field with no listed monsters makes the condition fail.
            if (node.savedMonsterList == null || node.savedMonsterList.Count == 0)
            {
                return false;
            }

            return true;
        }

        public override void OnFinish()
        {
            // A non-null empty set is still delivered if OnFinish runs.
            if (DeliverTargetNodes != null && savedMonsterList != null)
            {
                for (int i = 0; i < DeliverTargetNodes.Length; i++)
                {
                    var node = DeliverTargetNodes[i];
                    // Every target receives the same HashSet instance, so a change made by one
                    // target is seen by the others.
                    node.SendParameter(savedMonsterList);
                }
            }
        }
    }
}
