// Stand-in for the Unity engine: LayerMask. Only Unity's built-in layer names are known here (the project's
// own layer names live in its settings, which are not part of this repository): other names give -1 as in Unity.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(s_BuiltIn, layerName); }
	}
}
