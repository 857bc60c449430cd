using UnityEngine;

namespace Torrelix.AutoGuide
{
    public class AutoGuidePlayerController : AutoGuideController
    {
        public enum AutoType
        {
            GuideAndQuest,
            Hunt,
        }

#if UNITY_EDITOR
[System.Obsolete]
    public Torrelix.AutoGuide.ActionNode.IActionNode TEST;
#endif

        public AutoType CurrentAutoType { get; private set; }

        private Torrelix.AutoGuide.ActionNode.IActionNode savedFirstNode = null;

        public static AutoGuideNodePresets.PresetType GetPresetFromAutoType(AutoType autoType)
        {
            if (autoType == AutoType.GuideAndQuest)
            {
                return AutoGuideNodePresets.PresetType.AutoGuideAndQuest;
            }
            else if (autoType == AutoType.Hunt)
            {
                return AutoGuideNodePresets.PresetType.AutoHunt;
            }

            return AutoGuideNodePresets.PresetType.AutoHunt;
        }

        public bool CheckIsRunning(AutoType type)
        {
            return this.IsRunning && (this.CurrentAutoType == type);
        }

        private void setPortalObstacleEnable(bool enable)
        {
            foreach(var portalController in SceneManager.portalManager.Portal)
            {
                if(portalController)
                {
                    var obstacle = portalController.navMeshObstacle;
                    if (obstacle)
                    {
                        obstacle.enabled = enable;
                    }
                }

            }
        }

        public override void StartNode(Torrelix.AutoGuide.ActionNode.IActionNode actionNode)
        {
            setPortalObstacleEnable(true);
            base.StartNode(actionNode);
        }
        public override void StopNode()
        {
            this.savedFirstNode = null;

            setPortalObstacleEnable(false);
            base.StopNode();

            this.Owner.ShowAutoIcon(false);

            NetManager.inst.SendAutoState(NetManager.E_AUTO_STATE.END);
        }

        public void StopNodeForced(AutoType autoType)
        {
            if(autoType == AutoType.GuideAndQuest)
            {
                this.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.auto_hunt_error_msg_live));
            }
            else if(autoType == AutoType.Hunt)
            {
                this.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.auto_hunt_error_msg_dead));
            }
            else
            {
                this.StopNode();
            }
        }

        public void StopNodeForced()
        {
            this.StopNodeForced(this.CurrentAutoType);
        }

        protected override void CallOnUpdate()
        {
            base.CallOnUpdate();

            if(this.MainNode != null)
            {
                if ( this.MainNode.IsRunning == false
                    && this.savedFirstNode != null)
                {
                    this.Begin(this.CurrentAutoType);
                }
            }
        }

        public void PauseAndRestart(float duration = -1.0f)
        {
            if (this.savedFirstNode != null)
            {
                if (this.MainNode != null
                    && this.MainNode.CurrentActionNode != null
                    && this.MainNode.CurrentActionNode is Torrelix.AutoGuide.ActionNode.PauseActionNode)
                {
                    var currentPauseNode = this.MainNode.CurrentActionNode as Torrelix.AutoGuide.ActionNode.PauseActionNode;
                    currentPauseNode.Duration = duration;
                    currentPauseNode.Rewind();
                }
                else
                {
                    this.ResetActionNode();

                    var pauseActionNode = new Torrelix.AutoGuide.ActionNode.PauseActionNode(duration);
                    pauseActionNode.NextNode = new Torrelix.AutoGuide.ActionNode.CustomFunctionActionNode()
                    {
                        ReuseNode = false,
                        CustomFunction = this.CF_CallAutoPlay
                    };

                    this.StartNode(pauseActionNode);
                }
            }
        }

        public void Begin(AutoType autoType)
        {
            if (UnityEngine.AI.NavMesh.SamplePosition(Owner.transform.position, out UnityEngine.AI.NavMeshHit hit, 10.0f, -1) == false)
            {
                StopNodeForced(autoType);
                return;
            }

            if (autoType == AutoType.GuideAndQuest)
            {
                if (this.savedFirstNode == null || this.CurrentAutoType != AutoType.GuideAndQuest)
                    this.savedFirstNode = AutoGuideNodePresets.GetPreset(AutoGuidePlayerController.GetPresetFromAutoType(AutoType.GuideAndQuest));

                this.StartNode(this.savedFirstNode);

                this.Owner.ShowAutoIcon(true);

                NetManager.inst.SendAutoState(NetManager.E_AUTO_STATE.GOTO_NEXT_MAP);
            }
            else if (autoType == AutoType.Hunt)
            {
                if (SceneManager.currentField == null || !SceneManager.currentField.auto_hunt_available)
                {
                    StopNodeForced(autoType);
                    return;
                }

                if (this.savedFirstNode == null || this.CurrentAutoType != AutoType.Hunt)
                    this.savedFirstNode = AutoGuideNodePresets.GetPreset(AutoGuidePlayerController.GetPresetFromAutoType(AutoType.Hunt));

                this.StartNode(this.savedFirstNode);

                this.Owner.ShowAutoIcon(true);

                NetManager.inst.SendAutoState(NetManager.E_AUTO_STATE.START);
            }

            this.CurrentAutoType = autoType;
        }

        protected void Update()
        {
            base.Update();

#if UNITY_EDITOR
            if (MainNode != null && TEST != null)
            {
                if (Input.GetKeyUp(KeyCode.NumLock))
                {
                    MainNode.CurrentActionNode = new Torrelix.AutoGuide.ActionNode.CustomFunctionActionNode()
                    {
                        CustomFunction = (ref ActionNode.IActionNode lastNode2) =>
                        {
                            return this.TEST;
                        }
                    };
                }
            }
#endif
        }

        private ActionNode.IActionNode CF_CallAutoPlay(ref ActionNode.IActionNode lastNode2)
        {
            savedFirstNode = null;

            this.Begin(this.CurrentAutoType);
            return null;
        }
    }
}
