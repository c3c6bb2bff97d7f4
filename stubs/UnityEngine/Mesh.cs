// Stand-in for the Unity engine: Mesh and MeshFilter. Nothing is drawn; a mesh keeps the arrays set on it.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
