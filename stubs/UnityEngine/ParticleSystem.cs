// Stand-in for the Unity engine: ParticleSystem. No particles are made; it keeps its settings.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public void Play(bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
