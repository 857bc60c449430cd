/*
 * Runs CustomFunction on each update until it returns a node, which becomes NextNode and finishes
 * this node. Through the ref argument the delegate may report the last node of a chain it built,
 * and that node is then linked to ReservedNextNode. With ReuseNode true, a result from an earlier
 * run is kept, so a restarted node finishes without calling the delegate again.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class CustomFunctionActionNode : IActionNode
    {

        // 独自での拡張用
        // 第１引数に直前に実行したノード（ない場合null）
        // 戻り値に次に実行するノード設定（ない場合null）
        public delegate IActionNode CustonFunctionDelegate(ref IActionNode lastNode);

        public CustonFunctionDelegate CustomFunction;
        private IActionNode savedNextNode;

        public bool ReuseNode = true;

        public bool IsFinish { get { return NextNode != null; }}
        public IActionNode ReservedNextNode { get; set; }

        public IActionNode NextNode
        {
            get { return savedNextNode; }
            // Assignments are ignored; NextNode comes only from the delegate's return value.
            set
            {
            }
        }

        public virtual void OnStart()
        {
            if (ReuseNode == false)
            {
                savedNextNode = null;
            }
        }

        public virtual void OnUpdate()
        {
            if (savedNextNode == null)
            {
                IActionNode lastNode = null;
                savedNextNode = CustomFunction(ref lastNode);

                // When the delegate leaves lastNode null, nothing is linked to ReservedNextNode.
                if (lastNode != null)
                {
                    lastNode.NextNode = ReservedNextNode;
                }
            }
        }

        public virtual void OnFinish()
        {
        }
        
        public virtual void OnFinally()
        {
            
        }
    }
}
