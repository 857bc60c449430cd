/*
 * Condition node whose result depends only on the int set a caller supplies through SendParameter.
 * GetParameter returns that same set, so the check sees whatever was sent last.
 */
using System.Collections.Generic;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// 퀘스트 타겟 중 하나 이상 만족할 때 참을 반환하는 조건 노드
    /// </summary>
    public class AnyTargetConditionActionNode : ConditionBaseActionNode, IDeliverablesAction<HashSet<int>>
    {
        public HashSet<int> TargetList { get; private set; }

        public AnyTargetConditionActionNode() : base(checkCondition)
        {
        }

        static bool checkCondition(IActionNode sender)
        {
            AnyTargetConditionActionNode node = (AnyTargetConditionActionNode)sender;
            // Null (nothing sent yet) and an empty set both give false; a set such as {3} gives
            // true.
            if (node.TargetList != null && node.TargetList.Count != 0)
                return true;
            return false;
        }

        public void SendParameter(HashSet<int> list)
        {
            TargetList = list;
        }

        public HashSet<int> GetParameter()
        {
            return TargetList;
        }
    }
}
