/*
 * Runs one main chain of action nodes plus any number of sub chains, each wrapped in an
 * AutoGuideStatus that tracks the chain's current node as start and update calls replace it by
 * ref. Around every call into a node, the static AutoGuideStatus.Current is pointed at the status
 * being worked on and then restored, so nested calls return to the outer status. Each frame Update
 * refreshes the global HP, MP and field values, updates every status in list order, then drops
 * finished sub statuses, and stops everything once the main status finishes. The controller's
 * simulated-input getters choose among the statuses: the first one with a skill wins, otherwise
 * the last non-zero move direction.
 */
using System.Collections.Generic;
using UGUI;

namespace Torrelix.AutoGuide
{
	/// <summary>
	/// FirstActionNode keeps the node the chain began with, while CurrentActionNode moves along as
	/// nodes finish.
	/// </summary>
	public class AutoGuideStatus
	{
		/// <summary>
		/// Outside the save-and-restore blocks below this holds whatever an enclosing call set,
		/// which is null when no call is in progress.
		/// </summary>
		public static AutoGuideStatus Current { get; private set; }

		public AutoGuideController Controller { get; private set; }
		public PlayerController Owner => Controller.Owner;

		public ActionNode.IActionNode FirstActionNode { get; private set; }
		public ActionNode.IActionNode CurrentActionNode { get; private set; }

		/// <summary>
		/// A chain counts as finished once StartNode or UpdateNode hands back null, or StopNode
		/// clears it.
		/// </summary>
		public bool IsRunning => CurrentActionNode != null;

		/// <summary>
		/// Checks only the node's interfaces, not whether it is currently producing a direction or
		/// skill.
		/// </summary>
		public bool HasSimulateInput => CurrentActionNode is ActionNode.IMoveableAction || CurrentActionNode is ActionNode.ISkillUsableAction;

		public UnityEngine.Vector3 SimulateInputDirection
		{
			get
			{
				if (CurrentActionNode is ActionNode.IMoveableAction)
				{
					// Node code that reads AutoGuideStatus.Current during this getter sees this
					// status.
					AutoGuideStatus prev = Current;
					Current = this;
					var ret = (CurrentActionNode as ActionNode.IMoveableAction).SimulateInputDirection;
					Current = prev;
					return ret;
				}

				return UnityEngine.Vector3.zero;
			}
		}

		public SkillInstance SimulateInputSkill
		{
			get
			{
				if (CurrentActionNode is ActionNode.ISkillUsableAction)
				{
					AutoGuideStatus prev = Current;
					Current = this;
					SkillInstance inputSkill = (CurrentActionNode as ActionNode.ISkillUsableAction).SimulateInputSkill;
					Current = prev;
					return inputSkill;
				}

				return null;
			}
		}

		public FieldPlayerController SimulateInputSkillTarget
		{
			get
			{
				if (CurrentActionNode is ActionNode.ISkillUsableAction)
				{
					AutoGuideStatus prev = Current;
					Current = this;
					FieldPlayerController inputTarget = (CurrentActionNode as ActionNode.ISkillUsableAction).SimulateInputSkillTarget;
					Current = prev;
					return inputTarget;
				}

				return null;
			}
		}

		public AutoGuideStatus(AutoGuideController controller, ActionNode.IActionNode actionNode)
		{
			this.Controller		= controller;
			this.FirstActionNode= actionNode;
			this.CurrentActionNode = actionNode;
		}

		public void CallOnStart()
		{
			AutoGuideStatus prev = Current;

			Current = this;
			ActionNode.IActionNode actionNode = this.CurrentActionNode;
			// The node is passed by ref because StartNode may replace it, for example with a
			// following node or null; writing it back is what updates IsRunning.
			AutoGuideUtils.StartNode(ref actionNode);
			this.CurrentActionNode = actionNode;

			Current = prev;
		}

		public void CallOnUpdate()
		{
			AutoGuideStatus prev = Current;

			Current = this;
			ActionNode.IActionNode actionNode = this.CurrentActionNode;
			AutoGuideUtils.UpdateNode(ref actionNode);
			this.CurrentActionNode = actionNode;

			Current = prev;
		}

		public void StopNode()
		{
			if (CurrentActionNode != null)
			{
				AutoGuideUtils.DestroyNode(CurrentActionNode, true);
				CurrentActionNode = null;
			}
		}
	}

	public class AutoGuideController : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// After StartNode the main status sits at index 0 and sub statuses follow in start order;
		/// the simulated-input getters rely on this order for priority.
		/// </summary>
		private List<AutoGuideStatus> actionNodeList = new List<AutoGuideStatus>();

		public PlayerController Owner { get; private set; }
		public AutoGuideStatus MainNode { get; private set; }
		public bool IsRunning => MainNode != null && MainNode.IsRunning;

		public bool HasSimulateInput
        {
			get
            {
				foreach (AutoGuideStatus actionNode in actionNodeList)
                {
					if (actionNode.HasSimulateInput)
                    {
						return true;
                    }
                }

				return false;
			}
		}

		/// <summary>
		/// A skill-using status ends the search at once with its own direction, which is zero
		/// unless its node also moves. Otherwise later statuses override earlier ones: with main
		/// moving (1,0,0) and a sub moving (0,0,1), the result is (0,0,1).
		/// </summary>
		public UnityEngine.Vector3 SimulateInputDirection
		{
			get
			{
				UnityEngine.Vector3 outDir = UnityEngine.Vector3.zero;

				foreach(AutoGuideStatus actionNode in actionNodeList)
                {
					if (actionNode.CurrentActionNode is ActionNode.ISkillUsableAction
						&& actionNode.SimulateInputSkill != null)
                    {
						return actionNode.SimulateInputDirection;
					}

					if (actionNode.CurrentActionNode is ActionNode.IMoveableAction
						&& actionNode.SimulateInputDirection != UnityEngine.Vector3.zero)
                    {
						outDir = actionNode.SimulateInputDirection;
                    }
				}

				return outDir;
			}
		}

		public SkillInstance SimulateInputSkill
		{
			get
			{
				foreach(AutoGuideStatus actionNode in actionNodeList)
                {
					if(actionNode.CurrentActionNode is ActionNode.ISkillUsableAction && actionNode.SimulateInputSkill != null)
                    {
						return actionNode.SimulateInputSkill;
                    }
                }

				return null;
			}
		}

		/// <summary>
		/// The status is chosen by having a non-null skill, not a target, so the target comes from
		/// the same status as SimulateInputSkill and may still be null.
		/// </summary>
		public FieldPlayerController SimulateInputSkillTarget
		{
			get
			{
				foreach (AutoGuideStatus actionNode in actionNodeList)
				{
					if (actionNode.CurrentActionNode is ActionNode.ISkillUsableAction && actionNode.SimulateInputSkill != null)
					{
						return actionNode.SimulateInputSkillTarget;
					}
				}

				return null;
			}
		}

		public virtual void StopNode()
		{
			ResetActionNode();
		}

		public virtual void StopNodeOnError(string errorMessage)
		{
			InformTextWindow.ShowText(errorMessage, false);
			StopNode();
		}

		/// <summary>
		/// Ratios are truncated integer percentages: hp 37 of maxHp 120 gives 30.83, stored as 30.
		/// A zero maximum gives 0 to avoid dividing by zero, and no current field gives -1. Owner
		/// must already be set by Start.
		/// </summary>
		private void RefreshGlobalParameters()
		{
			PlayerStatus	myState		= Owner.playerStatus;

			GlobalParameter.Set(ParameterType.HpRatio, myState.maxHp == 0 ? 0 : (int)((float)myState.hp / (float)myState.maxHp * 100.0f));
			GlobalParameter.Set(ParameterType.MpRatio, myState.maxSp == 0 ? 0 : (int)((float)myState.sp / (float)myState.maxSp * 100.0f));
			GlobalParameter.Set(ParameterType.FieldId, SceneManager.currentField == null ? -1 : SceneManager.currentField.field_no);
		}

		/// <summary>
		/// Stops any running statuses first, and refreshes the globals before the first node starts
		/// so it sees current values.
		/// </summary>
		public virtual void StartNode(ActionNode.IActionNode actionNode)
		{
			if (actionNodeList.Count > 0)
            {
				ResetActionNode();
            }

			RefreshGlobalParameters();
			MainNode = new AutoGuideStatus(this, actionNode);
			actionNodeList.Clear();
			actionNodeList.Add(MainNode);
			MainNode.CallOnStart();
		}

		/// <summary>
		/// Adds to the running set without stopping others and starts the chain at once. Update
		/// does nothing while the main status is not running, so a sub chain only advances
		/// alongside a running main chain.
		/// </summary>
		public AutoGuideStatus StartSubNode(ActionNode.IActionNode actionNode)
		{
			RefreshGlobalParameters();
			AutoGuideStatus status = new AutoGuideStatus(this, actionNode);
			actionNodeList.Add(status);
			status.CallOnStart();
			return status;
		}

		/// <summary>
		/// Clearing MainNode makes IsRunning false, so Update idles until the next StartNode.
		/// </summary>
		protected void ResetActionNode()
		{
			if (actionNodeList.Count > 0)
            {
				foreach(AutoGuideStatus status in actionNodeList)
                {
					status.StopNode();
                }

				MainNode = null;
				
				while (actionNodeList.Count > 0)
					actionNodeList.Clear();
			}
		}

		/// <summary>
		/// An indexed loop rather than foreach, because a node may call StartSubNode here: the
		/// appended status is updated in the same pass, where foreach would throw. If a node stops
		/// everything, Count drops to 0 and the loop ends.
		/// </summary>
		protected virtual void CallOnUpdate()
		{
			RefreshGlobalParameters();
			for (int i = 0; i < actionNodeList.Count; i++)
			{
				AutoGuideStatus status = actionNodeList[i];
				status.CallOnUpdate();
			}
		}

		/// <summary>
		/// Owner is taken from the same GameObject only if not yet set, and StartNode relies on it
		/// being set.
		/// </summary>
		protected void Start()
		{
			if(Owner == null)
			{
				Owner = GetComponent<PlayerController>();
			}
		}

		/// <summary>
		/// The sweep removes finished sub statuses, and i-- keeps the next one from being skipped:
		/// with [main running, A done, B running], A is removed and B is then checked at index 1. A
		/// finished main stops every status, including running subs, and returns because the list
		/// is now empty.
		/// </summary>
		protected void Update()
		{
			if(!IsRunning)
			{
				return;
			}

			CallOnUpdate();

			for(int i = 0; i < actionNodeList.Count; i++)
			{
				AutoGuideStatus status = actionNodeList[i];
				if(status.IsRunning)
				{
					continue;
				}
				else if(status == MainNode)
				{
					StopNode();
					return;
				}
				else
				{
					actionNodeList.RemoveAt(i);
					i--;
				}
			}
		}
	}
}
