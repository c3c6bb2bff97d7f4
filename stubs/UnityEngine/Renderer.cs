// Stand-in for the Unity engine: Renderer and its mesh kinds. Nothing is drawn; they keep their materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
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
