/*
 * Move node that turns an optional target field and an optional position into a move target, then
 * hands each update on to the base movement logic.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class MoveActionNode : MoveBaseActionNode
    {
        public int? TargetFieldNo;
        public Vector3? TargetPosition;

        public MoveActionNode()
        {

        }

        public override void OnUpdate()
        {
            int targetFieldNo = 0;
            bool hasTargetField = true;

            // With no explicit field, the node falls back to the current field. If there is no
            // current field, it sets no target.
            if (TargetFieldNo == null)
            {
                if (SceneManager.currentField != null)
                {
                    targetFieldNo = SceneManager.currentField.field_no;
                }
                else
                {
                    hasTargetField = false;
                }
            }
            else
            {
                targetFieldNo = TargetFieldNo.Value;
            }

            // SetTargetPosition is called only when the field or the position differs from the
            // current target, not on every update.
            if (hasTargetField &&
                (this.currentTargetFieldNo != targetFieldNo ||
                this.currentTargetPosition != TargetPosition))
            {
                this.SetTargetPosition(targetFieldNo, TargetPosition);
            }

            // Runs even when no target field could be resolved.
            base.OnUpdate();
        }
    }
}
