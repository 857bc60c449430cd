// Stands in for the Unity engine: UnityEngine.AI (NavMesh queries, agents, obstacles and links).
// There is no baked navigation mesh: the walkable surface is taken as the whole plane, so a
// sampled point is the point itself and a path is the straight line.
using System;

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = Array.Empty<Vector3>();
		public Vector3[] corners => (Vector3[])m_Corners.Clone();
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, m_Corners.Length); Array.Copy(m_Corners, results, n); return n; }
		public void ClearCorners() { m_Corners = Array.Empty<Vector3>(); status = NavMeshPathStatus.PathInvalid; }
	}

	public struct NavMeshQueryFilter { public int areaMask { get; set; } public int agentTypeID { get; set; } }

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static float avoidancePredictionTime { get; set; } = 2;
		public static int pathfindingIterationsPerFrame { get; set; } = 100;
		/// <summary>
		/// Always true with the point itself at distance 0, whatever maxDistance, in this stub;
		/// Unity returns false when no navigation mesh lies within maxDistance.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0, mask = areaMask, hit = true };
			return true;
		}
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter) => SamplePosition(sourcePosition, out hit, maxDistance, filter.areaMask);
		/// <summary>
		/// Always gives the two-corner straight line as complete in this stub; Unity routes over
		/// the mesh and can report a partial or invalid path.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.m_Corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path) => CalculatePath(sourcePosition, targetPosition, filter.areaMask, path);
		/// <summary>
		/// Always false, as if nothing blocks the line, in this stub; Unity returns true when the
		/// ray meets a mesh edge.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), normal = Vector3.up, mask = areaMask };
			return false;
		}
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask) { hit = new NavMeshHit { position = sourcePosition, hit = true, mask = areaMask }; return true; }
		public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
		/// <summary>
		/// Area costs are not kept in this stub: the setter does nothing and the getter always
		/// gives 1, unlike Unity, which stores a cost per area.
		/// </summary>
		public static void SetAreaCost(int areaIndex, float cost) { }
		public static float GetAreaCost(int areaIndex) => 1;
	}

	// Moves toward its destination at its speed each frame, along the straight path.
	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		NavMeshPath m_Path = new NavMeshPath();
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120;
		public float acceleration { get; set; } = 8;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public float baseOffset { get; set; }
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }
		public int areaMask { get; set; } = NavMesh.AllAreas;
		public int avoidancePriority { get; set; } = 50;
		public int agentTypeID { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 desiredVelocity => hasPath && !isStopped ? (m_Destination - transform.position).normalized * speed : Vector3.zero;
		public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
		public Vector3 steeringTarget => m_Destination;
		public bool isOnNavMesh => isActiveAndEnabled;
		public bool isOnOffMeshLink => false;
		/// <summary>
		/// Never pending in this stub, since a path is set at once; in Unity it stays true while
		/// the path is still being worked out.
		/// </summary>
		public bool pathPending => false;
		public bool hasPath { get; private set; }
		public NavMeshPathStatus pathStatus => m_Path.status;
		public NavMeshPath path { get => m_Path; set { m_Path = value; hasPath = value.m_Corners.Length > 0; if (hasPath) m_Destination = value.m_Corners[value.m_Corners.Length - 1]; } }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, m_Destination) : 0;
		public Vector3 destination { get => m_Destination; set => SetDestination(value); }
		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			NavMesh.CalculatePath(transform.position, target, areaMask, m_Path);
			hasPath = true;
			return true;
		}
		public bool SetPath(NavMeshPath p) { path = p; return true; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, p);
		public void ResetPath() { hasPath = false; m_Path.ClearCorners(); velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
		public void Move(Vector3 offset) => transform.position += offset;
		public void Stop() => isStopped = true;
		public void Resume() => isStopped = false;
		public void CompleteOffMeshLink() { }
		public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit) { hit = new NavMeshHit { position = transform.position, hit = false }; return false; }
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(transform.position, targetPosition, out hit, areaMask);
		/// <summary>
		/// Steps straight toward the destination at full speed each frame, with none of Unity's
		/// acceleration, braking or avoidance, and halts stoppingDistance short of it.
		/// </summary>
		void Update()
		{
			if (!hasPath || isStopped) { velocity = Vector3.zero; return; }
			var to = m_Destination - transform.position;
			float d = to.magnitude, step = speed * Time.deltaTime;
			if (d <= Math.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; return; }
			var move = to / d * Math.Min(step, d - stoppingDistance);
			velocity = Time.deltaTime > 0 ? move / Time.deltaTime : Vector3.zero;
			if (updatePosition) transform.position += move;
			if (updateRotation && move.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(new Vector3(move.x, 0, move.z).sqrMagnitude > 1e-8f ? new Vector3(move.x, 0, move.z) : move);
		}
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 1;
		public bool carving { get; set; }
		public bool carveOnlyStationary { get; set; } = true;
		public float carvingMoveThreshold { get; set; } = 0.1f;
		public float carvingTimeToStationary { get; set; } = 0.5f;
		public Vector3 velocity { get; set; }
	}

	public sealed class OffMeshLink : Behaviour
	{
		public Transform startTransform { get; set; }
		public Transform endTransform { get; set; }
		public bool biDirectional { get; set; } = true;
		public bool activated { get; set; } = true;
		public bool occupied => false;
		public float costOverride { get; set; } = -1;
		public int area { get; set; }
		public bool autoUpdatePositions { get; set; }
		public void UpdatePositions() { }
	}

	public class NavMeshLink : Behaviour
	{
		public int agentTypeID { get; set; }
		public Vector3 startPoint { get; set; } = new Vector3(0, 0, -2.5f);
		public Vector3 endPoint { get; set; } = new Vector3(0, 0, 2.5f);
		public float width { get; set; }
		public int costModifier { get; set; } = -1;
		public bool bidirectional { get; set; } = true;
		public bool autoUpdate { get; set; }
		public int area { get; set; }
		public void UpdateLink() { }
	}
}
