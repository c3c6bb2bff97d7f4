// Stand-in for the Unity engine: Transform (parent/children tree, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.SetTRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent is null ? m : m_Parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t is not null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent is not null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return Div(p, m_LocalScale);
		}
		static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void Rotate(Vector3 eulerAngles) { localRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d);
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public int childCount => m_Children.Count;
		public int GetChildCount() => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			// a transform under itself would close a circle in the tree: the engine keeps its parent then
			for (Transform t = p; !(t is null); t = t.m_Parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot set the parent of " + m_GameObject.name + " to itself or its child"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				m_LocalScale = p is null ? scale : Div(scale, p.lossyScale);
			}
			m_GameObject.RefreshTree();
		}

		public Transform Find(string name)
		{
			// as the engine looks: the path under any child of each part's name (a new "GroundPoints" beside one still to be
			// destroyed); else a part of the path not there yet is made blank on a placeholder, or under one the path goes
			// through (the part of a prefab not shipped)
			Transform t = FindNoCreate(name);
			if (t is not null) return t;
			t = this;
			bool blank = m_GameObject.isPlaceholder;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = t.Child(part);
				blank |= next is not null && next.m_GameObject.isPlaceholder;
				if (next is null && !blank) return null;
				if (next is null)
				{
					GameObject go = new GameObject(part, m_GameObject.m_IsAsset) { isPlaceholder = true, layer = m_GameObject.layer };
					go.transform.SetParent(t, false);
					next = go.transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		internal Transform FindNoCreate(string name) => FindNoCreate(name.Split('/'), 0);
		Transform FindNoCreate(string[] parts, int i)
		{
			if (i == parts.Length) return this;
			if (parts[i].Length == 0) return FindNoCreate(parts, i + 1);
			foreach (Transform c in m_Children)
				if (!c.m_Destroyed && c.m_GameObject.m_Name == parts[i] && c.FindNoCreate(parts, i + 1) is Transform t) return t;
			return null;
		}
		Transform Child(string n)
		{
			foreach (Transform c in m_Children) if (!c.m_Destroyed && c.m_GameObject.m_Name == n) return c;
			return null;
		}
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}
}
