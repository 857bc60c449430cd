/*
 * A move node whose target position is delivered by another node through SendParameter.
 * GetParameter returns that target, or Vector3.zero when none is set.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class DeliverableMoveActionNode : MoveBaseActionNode, IDeliverablesAction<Vector3>
    {
        public void SendParameter(Vector3 parameter)
        {
            SetTargetPosition(parameter);
        }
        
        public Vector3 GetParameter()
        {
            if(currentTargetPosition.HasValue) return currentTargetPosition.Value;
            return Vector3.zero;
        }
    }
}
