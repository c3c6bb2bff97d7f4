// Stand-in for the Unity engine: audio. Nothing is heard; a source records what it plays and keeps its settings.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioClip : Object { }

	public class AudioListener : Behaviour { }
}
