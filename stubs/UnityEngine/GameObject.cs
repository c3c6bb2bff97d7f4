// Stand-in for the Unity engine: GameObject (a node of the object tree holding components; active state, messages, placeholders:
// on one, GetComponent adds a missing engine or kit component, never a script of the game).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		Transform m_Transform;
		// stand-in only: a blank object given for a prefab or child that is not shipped
		public bool isPlaceholder;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			m_Name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) FrameLoop.s_Objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public Light light => GetComponent<Light>();
		public Renderer renderer => GetComponent<Renderer>();
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => !m_IsAsset && m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			RefreshTree();
		}

		// runs Awake/OnEnable/OnDisable as the active state of this object and its children now asks
		internal void RefreshTree()
		{
			foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour mb) mb.Refresh();
			foreach (Transform child in m_Transform.m_Children.ToArray()) child.m_GameObject.RefreshTree();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		internal Component AddComponent(Type type)
		{
			Component c = AddComponentNoAwake(type);
			if (c is MonoBehaviour mb) mb.Refresh();
			return c;
		}
		internal Component AddComponentNoAwake(Type type)
		{
			if (type == typeof(Transform)) return m_Transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponentNoAdd(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) FrameLoop.s_Behaviours.Add(mb);
			return c;
		}
		internal Component GetComponentNoAdd(Type type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(Type type)
		{
			Component c = GetComponentNoAdd(type);
			if (c == null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !IsGameScript(type)) c = AddComponent(type);
			return c;
		}
		// a script of the game (its own assembly) is never made up on a placeholder: the game asks for one to learn what an
		// object is (none there: null, as in the engine); the host adds those that a prefab holds
		static bool IsGameScript(Type type) => type.Assembly.GetName().Name == "Game";
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => Collect<T>(typeof(T), false, false).ToArray();
		public Component GetComponentInChildren(Type type)
		{
			List<Component> l = Collect<Component>(type, true, false);
			return l.Count > 0 ? l[0] : isPlaceholder ? GetComponent(type) : null;
		}
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public T[] GetComponentsInChildren<T>() => Collect<T>(typeof(T), true, false).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, includeInactive).ToArray();
		List<T> Collect<T>(Type type, bool children, bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInto(list, type, children, includeInactive);
			return list;
		}
		void CollectInto<T>(List<T> list, Type type, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy && !(m_IsAsset && m_ActiveSelf)) return;
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			if (children) foreach (Transform child in m_Transform.m_Children) child.m_GameObject.CollectInto(list, type, true, includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// calls the method on every MonoBehaviour of this object that has it; true if one had it
		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour mb)) continue;
				MethodInfo m = MonoBehaviour.FindMethod(mb.GetType(), methodName);
				if (m == null) continue;
				any = true;
				mb.CallMethod(m, value, true);
			}
			return any;
		}

		// the first active object of that name, or with "a/b", the active child b of the first object a that has one
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in FrameLoop.s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.m_Name != first || !go.activeInHierarchy) continue;
				if (slash < 0) return go;
				Transform t = go.m_Transform.FindNoCreate(name.Substring(slash + 1));
				if (t is not null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
	}
}
