// Stand-in for the Unity engine: LayerMask. Unity's built-in layer names, and the project's own from 8 on as the game
// numbers them (UICommon.UILayerName; its settings, which hold them, are not part of this repository): other names give
// -1 as in Unity.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"GUI", "Cutscenes", "Curtain", "Reflection", "GroundType", "CamTexture", "NPC", "UnityGUI" };

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(s_BuiltIn, layerName); }
	}
}
