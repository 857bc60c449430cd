/*
 * Condition node whose static check is handed to the base constructor; it passes only when the
 * UsePortal parameter is nonzero, a HomeReturn menu icon exists, TargetFieldNo is
 * walkable-distance and the current field is not the home field.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    using UnityEngine;

    /// <summary>
    /// <para>ポータル使用可能条件ノード</para>
    /// </summary>
    public class CanUsePortalConditionActionNode : ConditionBaseActionNode
    {
        /// <summary>対象.フィールドNo</summary>
        public int TargetFieldNo;

        public CanUsePortalConditionActionNode() : base(checkCondition)
        {
        
        }

        static bool checkCondition(IActionNode sender)
        {
            // The cast requires the sender to be this node type, as any other sender throws
            // InvalidCastException.
            var self = (CanUsePortalConditionActionNode)sender;

            if ((int)GlobalParameter.Get(ParameterType.UsePortal) == 0) return false;
            if (!MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.HomeReturn)) return false;
            if (!GuidelineUtils.isWalkableDistance(self.TargetFieldNo)) return false;

            if (SceneManager.currentField.field_no == NetManager.inst.homeFieldNo) return false;

            return true;
        }
    }
}
