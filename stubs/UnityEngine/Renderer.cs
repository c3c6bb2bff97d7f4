// Stand-in for the Unity engine: Renderer and its mesh kinds. Nothing is drawn; they keep their materials (a placeholder's
// renderer has one, as its prefab's would).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material m_SharedMaterial;
		public Material sharedMaterial
		{
			get { if (m_SharedMaterial == null && gameObject.isPlaceholder) m_SharedMaterial = new Material((Shader)null); return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}
		public Material material
		{
			get { return sharedMaterial ?? (sharedMaterial = new Material((Shader)null)); }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { return new[] { material }; }
			set { sharedMaterial = value.Length > 0 ? value[0] : null; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }
}
