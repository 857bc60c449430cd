/*
 * Picks a random point on the NavMesh in a ring around the current AutoGuide owner and pushes it
 * to every node in DeliverTargetNodes. IsFinish is always true and OnStart and OnUpdate do
 * nothing, so all the work happens in OnFinish. Up to 100 candidates are tried; if none lands near
 * the NavMesh, no target receives a position.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// IDeliverablesAction&lt;Vector3&gt; 입력 노드들에게 무작위 위치를 보내주는 ActionNode
    /// </summary>
	public class RandomPositionActionNode : IActionNode
	{
        public float minRange = 10.0f;
        public float maxRange = 20.0f;
		public IDeliverablesAction<Vector3>[] DeliverTargetNodes;
        public bool IsFinish
        {
            get { return true; }
        }
        [SerializeField]
        public IActionNode NextNode { get; set; }

        public RandomPositionActionNode() : base()
        {

        }

        public RandomPositionActionNode(float min, float max) : this()
        {
            SetRange(min, max);
        }

        public void SetRange(float min, float max)
        {
            minRange = min;
            maxRange = max;
        }

        public void OnStart()
        {
        }

        public void OnUpdate()
        {
        }

        public void OnFinish()
        {
            if (DeliverTargetNodes != null)
            {
                Vector3? position = null;
                // Direction components lie in [-0.5, 0.5) on X and Z only. The distance runs from
                // minRange toward maxRange, e.g. 10 + (20 - 10) * 0.25 = 12.5 units from the
                // owner.
                for(int i=0; i<100; i++)
                {
                    Vector3 forward = new Vector3(Random.value - 0.5f, 0f, Random.value - 0.5f);
                    Vector3 offset = forward.normalized * (minRange + (maxRange - minRange) * Random.value);
                    Vector3 randomFieldPos = AutoGuideStatus.Current.Owner.transform.position + offset;
                    NavMeshHit hit;
                    // A candidate is accepted when NavMesh.SamplePosition finds a point in any
                    // area within 3 units; the snapped hit point, not the raw candidate, is what
                    // gets delivered.
                    if (NavMesh.SamplePosition(randomFieldPos, out hit, 3f, NavMesh.AllAreas))
                    {
                        position = hit.position;
                        break;
                    }
                }
                if (DeliverTargetNodes.Length > 0)
                {
                    if (position.HasValue)
                    {
                        IDeliverablesAction<Vector3> targetDeliverableAction;
                        for(int i=0; i<DeliverTargetNodes.Length; i++)
                        {
                            targetDeliverableAction = DeliverTargetNodes[i];
                            targetDeliverableAction.SendParameter(position.Value);
                        }
                    }
                }
            }
        }

        public void OnFinally()
        {
        }
    }
}
