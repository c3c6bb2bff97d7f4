// Stand-in for the Unity engine: colliders and Rigidbody. There is no physics scene: they keep their settings.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
	}
}
