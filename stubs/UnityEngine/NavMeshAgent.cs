// Stand-in for the Unity engine: NavMeshAgent. There is no navigation mesh: the ground is taken as open, so the agent
// keeps its settings and the destination or path given to it, walks straight to its destination at its speed each
// frame, and reports the straight distance left to it.
using System.Collections.Generic;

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
		// a path is had at once (open ground)
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return m_HasDestination ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

		static readonly List<NavMeshAgent> s_Walking = new List<NavMeshAgent>();

		public bool SetDestination(Vector3 target)
		{
			if (!s_Walking.Contains(this)) s_Walking.Add(this);
			m_HasDestination = true;
			m_Destination = target;
			m_Path = new NavMeshPath { m_Corners = new[] { transform.position, target } };
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path.m_Corners.Length == 0) return false;
			m_Path = path;
			if (!s_Walking.Contains(this)) s_Walking.Add(this);
			m_HasDestination = true;
			m_Destination = path.m_Corners[path.m_Corners.Length - 1];
			return true;
		}

		// stand-in only (the frame loop's): a frame of walking for the agents on their way, each a step of its speed toward
		// its destination; its object's trigger contacts on the way
		internal static void Walk(float deltaTime)
		{
			s_Walking.RemoveAll(a => a.m_Destroyed || a.transform.position == a.m_Destination);
			foreach (NavMeshAgent a in s_Walking.ToArray())
			{
				if (!a.enabled || !a.updatePosition || !a.gameObject.activeInHierarchy) continue;
				Vector3 left = a.m_Destination - a.transform.position;
				a.transform.position = left.magnitude <= a.speed * deltaTime ? a.m_Destination : a.transform.position + left / left.magnitude * a.speed * deltaTime;
				Physics.Contacts(a.gameObject);
			}
		}
	}

	public class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
	}

	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4 }
}
