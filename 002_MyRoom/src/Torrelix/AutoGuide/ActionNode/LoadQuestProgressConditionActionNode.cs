/*
 * Condition node that passes only while the quest progress manager's isCheckNow flag is true.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class LoadQuestProgressConditionActionNode : ConditionBaseActionNode
    {
        public LoadQuestProgressConditionActionNode() :
        base(checkCondition)
        {
        }

        static bool checkCondition(IActionNode sender)
        {
            return SceneManager.questProgressManager.isCheckNow == true;
        }
    }
}
