// Stand-in for the Unity engine: NavMeshAgent. There is no navigation mesh: the agent keeps its settings and the
// destination or path given to it, does not move, and reports the straight distance left to its destination.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public int avoidancePriority = 50;
		public bool autoBraking = true;
		public bool autoRepath = true;
		public bool autoTraverseOffMeshLink = true;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		private bool m_HasDestination;
		private Vector3 m_Destination;
		private NavMeshPath m_Path = new NavMeshPath();

		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
		public NavMeshPath path { get { return m_Path; } set { SetPath(value); } }
		public float remainingDistance { get { return m_HasDestination ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			m_HasDestination = true;
			m_Destination = target;
			m_Path = new NavMeshPath { m_Corners = new[] { transform.position, target } };
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path.m_Corners.Length == 0) return false;
			m_Path = path;
			m_HasDestination = true;
			m_Destination = path.m_Corners[path.m_Corners.Length - 1];
			return true;
		}
	}

	public class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
	}

	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4 }
}
