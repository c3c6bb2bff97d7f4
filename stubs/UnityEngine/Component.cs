// Stand-in for the Unity engine: Component (a part attached to a GameObject; forwards to its GameObject).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		internal override string GetName() => m_GameObject is not null ? m_GameObject.name : m_Name;
		internal override void SetName(string v) { if (m_GameObject is not null) m_GameObject.name = v; else m_Name = v; }
		public string tag => m_GameObject.tag;
		public bool CompareTag(string t) => m_GameObject.tag == t;
		public Animation animation => m_GameObject.animation;
		public AudioSource audio => m_GameObject.audio;
		public Camera camera => m_GameObject.camera;
		public Collider collider => m_GameObject.collider;
		public Light light => m_GameObject.light;
		public Renderer renderer => m_GameObject.renderer;

		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}
}
