// Stand-in for the Unity engine: the legacy Animation component and its states and clips. Nothing moves: a
// state started with Play/CrossFade is recorded as playing until Stop, and the values set on states hold.
// Models are placeholders without their clips, so on a placeholder object a clip asked for by name is added blank; so
// too on an animation given a clip that did not load (the game's clips are not shipped).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		// stand-in only: the model's clips are not shipped (or the clip given did not load), so a clip asked for by name is
		// added blank (as on a placeholder)
		public bool clipsNotShipped;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		private AnimationClip m_Clip;
		private List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip
		{
			get { if (m_Clip == null && gameObject.isPlaceholder) m_Clip = new AnimationClip { name = gameObject.name }; return m_Clip; }
			// a clip that did not load is a blank one (as on a placeholder)
			set { m_Clip = value ?? new AnimationClip { name = gameObject.name }; clipsNotShipped |= value == null; }
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = m_States.Find(s => s.name == name);
				if (state == null && (gameObject.isPlaceholder || clipsNotShipped)) state = AddState(new AnimationClip { name = name }, name);
				return state;
			}
		}

		private AnimationState AddState(AnimationClip clip, string name)
		{
			AnimationState state = new AnimationState { name = name, clip = clip, wrapMode = clip.wrapMode };
			m_States.Add(state);
			return state;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = m_States.Find(s => s.name == newName);
			if (state != null) state.clip = clip;
			else AddState(clip, newName);
		}

		public AnimationClip GetClip(string name) { AnimationState state = this[name]; return state != null ? state.clip : null; }

		public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState state = m_States.Find(s => s.name == name); return state != null && state.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, AnimationPlayMode mode) { return Play(animation); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_States)
				if (mode == PlayMode.StopAll || s.layer == state.layer) s.enabled = false;
			state.enabled = true;
			state.normalizedTime = 0f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// queued clips would start once the others end; nothing runs on in time here, so they start now. What is given back is
		// a copy of the clip's state that plays once through (a looping one until stopped) and is then gone: it compares
		// equal to null.
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			if (!Play(animation)) return null;
			AnimationState state = this[animation];
			AnimationState copy = new AnimationState { name = state.name, clip = state.clip, layer = state.layer, wrapMode = state.wrapMode, speed = state.speed, enabled = true, m_Queued = true, m_Start = Time.time };
			m_States.Add(copy);
			return copy;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return CrossFadeQueued(animation, 0f, queue); }

		public void Stop() { foreach (AnimationState s in m_States) s.enabled = false; }
		public void Stop(string name) { AnimationState state = m_States.Find(s => s.name == name); if (state != null) state.enabled = false; }

		// a placeholder's animation lists its default clip among its states, as its prefab's would
		public IEnumerator GetEnumerator() { if (gameObject.isPlaceholder) _ = this[clip.name]; return m_States.ToArray().GetEnumerator(); }
	}

	public class AnimationState
	{
		internal bool m_Queued;
		internal float m_Start;
		// a queued copy is gone once stopped, or once its clip has played through
		bool Gone => m_Queued && (!enabled || wrapMode != WrapMode.Loop && (Time.time - m_Start) * speed >= length);
		public static bool operator ==(AnimationState a, AnimationState b)
		{
			bool aNull = a is null || a.Gone, bNull = b is null || b.Gone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(AnimationState a, AnimationState b) => !(a == b);
		public override bool Equals(object o) => o is AnimationState other ? this == other : o == null && Gone;
		public override int GetHashCode() => base.GetHashCode();
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public int layer;
		public float speed = 1f;
		public float normalizedTime;
		public float weight = 1f;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationPlayMode { Stop = 0, Mix = 2 }
}
