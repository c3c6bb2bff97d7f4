// Stand-in for the Unity engine: MonoBehaviour (script life cycle and messages by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Messages are found by reflection, and the lookup is cached per type and name, misses
	/// included. Refresh calls Awake once, the first time the object is active, then OnEnable or
	/// OnDisable whenever active-and-enabled changes. Deactivation stops the coroutines. A
	/// coroutine runs its first step at once, inside StartCoroutine.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_Live;

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		// the method of that name, public or not, declared on the class or a base class (0 or 1 parameter), as the engine finds it
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			s_Methods[(type, name)] = found;
			return found;
		}
		internal object CallMethod(MethodInfo m, object arg, bool passArg)
		{
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { passArg ? arg : null };
				return m.Invoke(this, args);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		internal object CallMessage(string name)
		{
			MethodInfo m = FindMethod(GetType(), name);
			return m == null ? null : CallMethod(m, null, false);
		}

		// brings Awake/OnEnable/OnDisable in line with the active state of the object and the enabled flag
		internal void Refresh()
		{
			if (m_Destroyed) return;
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken) { m_Awoken = true; CallMessage("Awake"); if (m_Destroyed) return; }
			bool live = active && m_Enabled;
			if (live == m_Live) return;
			m_Live = live;
			if (!active) FrameLoop.StopCoroutines(this, null);
			CallMessage(live ? "OnEnable" : "OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine(CallMethod(m, null, false) as IEnumerator, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			FrameLoop.s_Coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { FrameLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { FrameLoop.StopCoroutines(this, null); }
	}
}
