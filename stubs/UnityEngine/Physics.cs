// Stand-in for the Unity engine: Physics. There is no physics scene here: a ray hits the box and capsule colliders of the
// active objects on the layers asked for (by default all but "Ignore Raycast"; the nearest one), nothing else; a body moved
// by its agent gets the trigger contacts of its colliders.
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
			foreach (CapsuleCollider capsule in Object.FindObjectsOfType<CapsuleCollider>())
			{
				if (!capsule.enabled || (layerMask & (1 << capsule.gameObject.layer)) == 0) continue;
				float distance = Capsule(ray, capsule);
				if (!(distance <= best)) continue;
				best = distance;
				hitInfo = new RaycastHit { collider = capsule, point = ray.GetPoint(distance), distance = distance };
			}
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
		// the distance along the ray to where it enters the capsule (NaN where it misses, or starts inside: the engine's ray does
		// not see a collider it starts in): in world space, its axis along the object's up through its centre, its radius scaled
		// by the larger of the other two scales, its height by up's; the side of the cylinder between the two ends' centres, and
		// the two half spheres there
		static float Capsule(Ray ray, CapsuleCollider capsule)
		{
			Transform t = capsule.transform;
			Vector3 scale = t.lossyScale, up = t.TransformDirection(Vector3.up), c = t.TransformPoint(capsule.center);
			float r = capsule.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
			Vector3 a = c - up * Mathf.Max(capsule.height * Mathf.Abs(scale.y) / 2f - r, 0f), ab = (c - a) * 2f, ao = ray.origin - a;
			float abab = Vector3.Dot(ab, ab), abd = Vector3.Dot(ab, ray.direction), abao = Vector3.Dot(ab, ao);
			if ((ao - ab * (abab > 0f ? Mathf.Clamp01(abao / abab) : 0f)).sqrMagnitude < r * r) return float.NaN;
			// the side: the point of the ray at distance s lies r from the axis where (ab x (ao + d s))^2 = r^2 ab^2
			float qa = abab - abd * abd, qb = abab * Vector3.Dot(ao, ray.direction) - abao * abd, qc = abab * Vector3.Dot(ao, ao) - abao * abao - r * r * abab;
			float s = qa > 1e-6f ? (-qb - Mathf.Sqrt(qb * qb - qa * qc)) / qa : float.NaN, along = abao + s * abd;
			if (s >= 0f && along >= 0f && along <= abab) return s;
			// the ends
			float best = float.NaN;
			foreach (Vector3 end in new[] { a, a + ab })
			{
				Vector3 eo = ray.origin - end;
				float b = Vector3.Dot(eo, ray.direction), e = -b - Mathf.Sqrt(b * b - Vector3.Dot(eo, eo) + r * r);
				if (e >= 0f && !(e >= best)) best = e;
			}
			return best;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
	}
}
