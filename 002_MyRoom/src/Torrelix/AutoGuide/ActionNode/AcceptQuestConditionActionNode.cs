/*
 * Condition node that is true once the quest numbered TargetQuestId has accept info in the quest
 * progress manager; its static check is passed to the base constructor.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// 퀘스트를 수락했는가?
    /// </summary>
    public class AcceptQuestConditionActionNode : ConditionBaseActionNode
    {
        /// <summary>
        /// 타겟 퀘스트 아이디
        /// </summary>
        public int TargetQuestId;

        public AcceptQuestConditionActionNode() : base(checkCondition)
        {
        }

        private static bool checkCondition(IActionNode sender)
        {
            AcceptQuestConditionActionNode node = (AcceptQuestConditionActionNode)sender;
            // A null result from FindQuestAcceptInfo, meaning no accept record, makes the
            // condition false.
            return SceneManager.questProgressManager.FindQuestAcceptInfo(node.TargetQuestId).HasValue;
        }
    }
}
