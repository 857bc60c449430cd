/*
 * Auto-guide action node that taps the NPC given through SendParameter and then marks itself
 * finished. It finds the NPC controller whose NpcElement.npcNo matches the target. If that
 * controller is not rendering, it looks for another controller that is rendering at the same
 * position. OnStart clears IsFinish and makes a first attempt, and OnUpdate repeats the attempt
 * every frame. An attempt exits without finishing when the guide status, its owner or the NPC
 * manager is missing, when the main UI is hidden, or when the owner is attacking. When no
 * controller matches at all, the node stops the guide's current node and finishes.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// NPCをクリックする
    /// </summary>
    public class ClickNPCActionNode : IDeliverablesAction<NPCElement>
    {
        /// <summary>
        /// 目的NPC
        /// </summary>
        private NPCElement TargetNpc;

        public ClickNPCActionNode() { }

        /// <summary>
        /// 実行終了判定
        /// </summary>
        public bool IsFinish { get; private set; } = false;

        /// <summary>
        /// 遷移先のアクションノード
        /// </summary>
        [SerializeField]
        public IActionNode NextNode { get; set; } = null;

        /// <summary>
        /// SendParameter must be called before OnStart. With a null TargetNpc the search skips
        /// every controller, so nothing matches and the guide node is stopped.
        /// </summary>
        public void SendParameter(NPCElement parameter)
        {
            this.TargetNpc = parameter;
        }
        public NPCElement GetParameter()
        {
            return this.TargetNpc;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart()
        {
            this.IsFinish = false;
            // 初回実行
            this.ExecTap();
        }

        /// <summary>
        /// クリックイベントを実行
        /// </summary>
        private void ExecTap()
        {
            // Exiting here leaves IsFinish false, so OnUpdate tries again on the next frame.
            if (AutoGuideStatus.Current == null || AutoGuideStatus.Current.Owner == null || SceneManager.npcManager == null || !UIManager.MainUIVisible || AutoGuideStatus.Current.Owner.IsAttacking())
            {
                return;
            }

            NPCController targetNpcController = null;
            foreach (NPCController current in SceneManager.npcManager)
            {
                if (current.NpcElement == null)
                {
                    continue;
                }
                if (this.TargetNpc == null)
                {
                    continue;
                }
                if (current.NpcElement.npcNo != this.TargetNpc.npcNo)
                {
                    continue;
                }
                targetNpcController = current;
                break;
            }
            // A match that is not rendering is swapped for the first other rendering controller
            // whose NpcElement.position equals the target's. If there is none, the unrendered
            // match is kept.
            if (targetNpcController != null && !targetNpcController.isRendering)
            {
                foreach (NPCController current in SceneManager.npcManager)
                {
                    if (current == targetNpcController)
                    {
                        continue;
                    }
                    if (current.NpcElement == null || this.TargetNpc == null)
                    {
                        continue;
                    }
                    if (!current.isRendering)
                    {
                        continue;
                    }
                    if (current.NpcElement.position != this.TargetNpc.position)
                    {
                        continue;
                    }
                    targetNpcController = current;
                    break;
                }
            }
            if (targetNpcController != null)
            {
                // The node does not finish here, so the tap waits until a later update sees
                // IsForceDisp set.
                if (!targetNpcController.IsForceDisp)
                {
                    return;
                }
                // The owner is set idle before the NPC's tap is run.
                AutoGuideStatus.Current.Owner.DoIdling();
                targetNpcController.ExecNPCTap();
                this.IsFinish = true;
                return;
            }

            // No controller matched, so the guide node is stopped. A forced stop is used when the
            // controller is an AutoGuidePlayerController, and Current.StopNode otherwise.
            AutoGuidePlayerController autoGuidePlayerController = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
            if (autoGuidePlayerController != null)
            {
                autoGuidePlayerController.StopNodeForced();
            }
            else
            {
                AutoGuideStatus.Current.StopNode();
            }
            this.IsFinish = true;
        }

        /// <summary>
        /// Each frame retries the whole search until IsFinish becomes true.
        /// </summary>
        public void OnUpdate()
        {
            this.ExecTap();
        }

        public void OnFinish()
        {
        }

        public void OnFinally()
        {
        }
    }
}
