// Stand-in for the Unity engine: UnityEngine.Object (base of every engine object; a destroyed object compares equal to null).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Ids count down from -1. A destroyed object equals null through ==, the bool conversion and
	/// Equals. Destroy hands the object to the frame loop, which removes it.
	/// </summary>
	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		internal string m_Name = "";
		readonly int m_Id = --s_NextId;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string v) { m_Name = v; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => o is null || o.m_Destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && m_Destroyed);
		public override int GetHashCode() => m_Id;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);

		// the components of that type on the active objects
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
			// array here, unlike Unity, which returns the active game objects.
			List<T> list = new List<T>();
			foreach (GameObject go in FrameLoop.s_Objects.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_Components) if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) FrameLoop.MarkDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) FrameLoop.DestroyNow(obj); }
	}
}
