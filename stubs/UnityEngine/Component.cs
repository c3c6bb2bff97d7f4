// Stand-in for the Unity engine: Component (a part attached to a GameObject; forwards to its GameObject).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		internal override string GetName() => m_GameObject is not null ? m_GameObject.name : m_Name;
		internal override void SetName(string v) { if (m_GameObject is not null) m_GameObject.name = v; else m_Name = v; }
		/// <summary>
		/// Read-only here; Unity's Component.tag can also be set, which sets the GameObject's tag.
		/// </summary>
		public string tag => m_GameObject.tag;
		public bool CompareTag(string t) => m_GameObject.tag == t;
		public Animation animation => m_GameObject.animation;
		public Camera camera => m_GameObject.camera;
		public Collider collider => m_GameObject.collider;
		public Light light => m_GameObject.light;
		public Renderer renderer => m_GameObject.renderer;

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}
}
