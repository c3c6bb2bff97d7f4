// Stand-in for the Unity engine: Light. Nothing is lit; it keeps its settings.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public int cullingMask = -1;
	}
}
