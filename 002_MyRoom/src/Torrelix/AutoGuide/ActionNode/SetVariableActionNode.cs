/*
 * Does nothing: every lifecycle method is empty and IsFinish is always true, so the node reports
 * finished from the start.
 */
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class SetVariableActionNode : IActionNode
    {
        public SetVariableActionNode()
        {
        }

        public bool IsFinish { get{ return true; } }

        [SerializeField]
        public IActionNode NextNode { get; set; }

        public void OnStart()
        {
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
