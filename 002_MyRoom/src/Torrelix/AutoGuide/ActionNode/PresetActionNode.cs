/*
 * Builds an action chain from AutoGuideNodePresets for the chosen Preset and hands it to the
 * current controller, either as the main node through StartNode or as a sub node through
 * StartSubNode. The main path finishes at once. The sub path also finishes at once unless
 * WaitUntilFinish is set; in that case OnUpdate polls the status that StartSubNode returned. With
 * ReuseNode set, the built chain is kept in TargetActionNode and handed over again on later
 * starts.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// 지정된 프리셋 시퀀스를 실행하는 ActionNode. StartAsMain 시에 StartSubNode가 아닌 StartNode로 실행함.
    /// </summary>
    public class PresetActionNode : IActionNode
    {
        public bool ReuseNode = false;
        public bool StartAsMain = false;
        public bool WaitUntilFinish = false;
        public AutoGuideNodePresets.PresetType Preset;
        public bool IsFinish { get; private set; }
        [SerializeField]
        public IActionNode NextNode { get; set; }

        private AutoGuideStatus targetNodeStatus;
        private IActionNode TargetActionNode;

        public PresetActionNode()
        {
        }

        public virtual void OnStart()
        {
            IsFinish = false;
            IActionNode mainNode = null;
            IActionNode subNode = null;
            if(StartAsMain)
            {
                // A new chain is built on every start unless ReuseNode is set and a chain is
                // already cached.
                if (!ReuseNode || TargetActionNode == null)
                {
                    TargetActionNode = AutoGuideNodePresets.GetPreset(Preset, ref mainNode);
                    // GetPreset fills mainNode through ref; linking this node's NextNode onto it
                    // lets the preset chain continue with whatever follows this node.
                    if (NextNode != null)
                        mainNode.NextNode = NextNode;
                }
                AutoGuideStatus.Current.Controller.StartNode(TargetActionNode);
                IsFinish = true;
            }
            else
            {
                if (!ReuseNode || TargetActionNode == null)
                    TargetActionNode = AutoGuideNodePresets.GetPreset(Preset, ref subNode);
                targetNodeStatus = AutoGuideStatus.Current.Controller.StartSubNode(TargetActionNode);
                if (!WaitUntilFinish)
                    IsFinish = true;
            }
        }

        public virtual void OnUpdate()
        {
            // The node ends once the sub chain's status reports that it is no longer running.
            if (!targetNodeStatus.IsRunning)
                IsFinish = true;
        }

        public virtual void OnFinish()
        {

        }

        public virtual void OnFinally()
        {
            targetNodeStatus = null;
        }
    }
}
