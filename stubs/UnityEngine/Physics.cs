// Stand-in for the Unity engine: Physics. There is no physics scene here: a ray hits the box colliders of the active
// objects on the layers asked for (by default all but "Ignore Raycast"; the nearest one), nothing else; a body moved by
// its agent gets the trigger contacts of its colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, BoxCollider)> s_Touching = new HashSet<(Collider, BoxCollider)>();

		// stand-in only: the colliders of a moved object that has a Rigidbody, against the trigger boxes: one whose centre has
		// come within its reach (a capsule's radius) of a box gives OnTriggerEnter to both objects, once until it leaves
		internal static void Contacts(GameObject moved)
		{
			if (moved.GetComponents<Rigidbody>().Length == 0) return;
			foreach (Collider c in moved.GetComponents<Collider>())
				foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
				{
					if (!box.isTrigger || box.gameObject == moved) continue;
					CapsuleCollider capsule = c as CapsuleCollider;
					float reach = capsule != null ? capsule.radius : 0f;
					Vector3 p = box.transform.InverseTransformPoint(c.transform.TransformPoint(capsule != null ? capsule.center : Vector3.zero)) - box.center;
					bool inside = c.enabled && box.enabled && Mathf.Abs(p.x) <= box.size.x / 2f + reach && Mathf.Abs(p.y) <= box.size.y / 2f + reach && Mathf.Abs(p.z) <= box.size.z / 2f + reach;
					if (!inside) s_Touching.Remove((c, box));
					else if (s_Touching.Add((c, box)))
					{
						box.gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
						moved.SendMessage("OnTriggerEnter", box, SendMessageOptions.DontRequireReceiver);
					}
				}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				// the ray in the box's own space, where the box is center +- size / 2
				Transform t = box.transform;
				Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
				Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
					float mina = a == 0 ? min.x : a == 1 ? min.y : min.z, maxa = a == 0 ? max.x : a == 1 ? max.y : max.z;
					if (Mathf.Abs(da) < 1e-6f) { miss = oa < mina || oa > maxa; continue; }
					float t1 = (mina - oa) / da, t2 = (maxa - oa) / da;
					enter = Mathf.Max(enter, Mathf.Min(t1, t2));
					exit = Mathf.Min(exit, Mathf.Max(t1, t2));
				}
				// (a box at no place, NaN, as a model put where the UI camera projected a UI point, is hit by none)
				if (miss || !(enter <= exit) || exit < 0f) continue;
				Vector3 point = t.TransformPoint(o + d * Mathf.Max(enter, 0f));
				float distance = Vector3.Distance(ray.origin, point);
				if (distance > best) continue;
				best = distance;
				hitInfo = new RaycastHit { collider = box, point = point, distance = distance };
			}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
	}
}
