/*
 * Receives a FieldMonster through SendParameter, picks a random grounded point inside its respawn
 * box in OnUpdate, and sends that point to every node in DeliverTargetNodes during OnFinish.
 * OnUpdate finishes the node after one pass of up to 100 tries, whether or not a point was found.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// IDeliverablesAction&lt;Vector3&gt; 입력 노드에게 FieldMonster 출현 범위 안의 무작위 위치를 보내주는 ActionNode
    /// </summary>
	public class RandomPositionInFieldMonsterActionNode : IDeliverablesAction<FieldMonster>, IActionNode
	{
		public IDeliverablesAction<Vector3>[] DeliverTargetNodes;
		public bool IsFinish { get; private set; }
		[SerializeField]
		public IActionNode NextNode { get; set; }
		public FieldMonster TargetFieldMonster { get; private set; }
	
		private Vector3? targetRandomPosition;

		public RandomPositionInFieldMonsterActionNode()
		{

		}

		public void SendParameter(FieldMonster parameter)
		{
			// A null parameter is ignored, so any previously set monster is kept.
			if(parameter == null)
				return;
			
			TargetFieldMonster = parameter;
		}
		
		public FieldMonster GetParameter()
		{
			return TargetFieldMonster;
		}
		
		public void OnStart ()
		{
			// targetRandomPosition is reset, so a failed search delivers nothing.
			targetRandomPosition = null;
			IsFinish = false;
		}

		public void OnUpdate()
		{
			Vector3 position = default(Vector3);
			for(int i=0; i<100; i++)
			{
				Vector3 boundaryBegin = (TargetFieldMonster.respawn_end - TargetFieldMonster.respawn_begin);
				// X and Z are spread randomly across the box, but Y always adds the full height.
				// For example, begin (0,0,0) and end (10,4,6) with randoms 0.5 and 0.2 give
				// (5,4,1.2) before grounding.
				position = TargetFieldMonster.respawn_begin + new Vector3(Random.value * boundaryBegin.x, boundaryBegin.y, Random.value * boundaryBegin.z);
				if(CommonUtilBase.GetNearGroundPosition(ref position))
				{
					targetRandomPosition = position;
					break;
				}
			}
			IsFinish = true;
		}

		public void OnFinish ()
		{
			if(targetRandomPosition!=null)
			{
				if(DeliverTargetNodes!=null)
				{
					if(DeliverTargetNodes.Length>0)
					{
						IDeliverablesAction<Vector3> targetDeliverableAction;
						for(int i=0; i<DeliverTargetNodes.Length; i++)
						{
							targetDeliverableAction = DeliverTargetNodes[i];
							targetDeliverableAction.SendParameter(targetRandomPosition.Value);
						}
					}
				}
			}
		}
		
		public void OnFinally ()
		{
		}
	}
}
