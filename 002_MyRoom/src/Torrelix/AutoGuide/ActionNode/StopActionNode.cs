/*
 * Stops the auto guide when started, choosing the stop call by errorStringIndex. It is always
 * finished and has no next node, since NextNode reads null and ignores assignments.
 */
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class StopActionNode : IActionNode
    {
        public StopActionNode()
        {
        }

        public int errorStringIndex;

        public bool IsFinish { get{ return true; } }
        public IActionNode NextNode { get{return null;} set{} }

        public void OnStart()
        {
            // `as` gives null when the current controller is not an AutoGuidePlayerController;
            // only case 2 uses the result.
            AutoGuidePlayerController controller = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;

            switch(errorStringIndex)
            {
                // Value 1 stops with the no-valid-target message. Value 2 forces a stop through
                // AutoGuidePlayerController, or falls back to StopNode. Any other value, including
                // the default 0, calls StopNode.
                case 1:
                    AutoGuideStatus.Current.Controller.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.NO_VALID_TARGET));
                    return;
                case 2:
                    break;
                default:
                    AutoGuideStatus.Current.Controller.StopNode();
                    return;
            }

            if (controller != null)
            {
                controller.StopNodeForced();
            }
            else
            {
                AutoGuideStatus.Current.Controller.StopNode();
            }
        }

        public void OnUpdate()
        {
        }

        public void OnFinish()
        {
        }

        public void OnFinally()
        {
        }
    }
}
