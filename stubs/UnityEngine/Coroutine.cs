// Stand-in for the Unity engine: Coroutine and the yield instructions (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal bool m_Done;
		// ended by an exception: as in Unity, a coroutine that waits on it (yield return StartCoroutine(...)) is never resumed
		bool m_Failed;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		// what the routine waits for: the frame after m_Frame, a time, the end of the frame, an operation or another coroutine
		int m_Frame;
		float m_Until = float.NegativeInfinity;
		internal bool m_EndOfFrame;
		Func<bool> m_Until2;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (m_Done || m_EndOfFrame != endOfFrame) return false;
			if (endOfFrame) return true;
			return Time.frameCount > m_Frame && Time.time >= m_Until && (m_Until2 == null || m_Until2());
		}

		// runs the routine up to its next yield
		internal void Step()
		{
			m_EndOfFrame = false;
			m_Until = float.NegativeInfinity;
			m_Until2 = null;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); m_Done = m_Failed = true; break; }
				if (m_Owner.m_Destroyed || m_Done) { m_Done = true; break; }
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) m_Done = true;
					continue;
				}
				object y = top.Current;
				m_Frame = Time.frameCount;
				switch (y)
				{
					case IEnumerator inner: m_Stack.Push(inner); continue;
					case Coroutine other: if (other.m_Done && !other.m_Failed) continue; m_Frame = int.MinValue; m_Until2 = () => other.m_Done && !other.m_Failed; break;
					case WaitForSeconds w: m_Until = Time.time + w.m_Seconds; break;
					case WaitForEndOfFrame _: m_EndOfFrame = true; break;
					case WWW www: if (www.isDone) continue; m_Frame = int.MinValue; m_Until2 = () => www.isDone; break;
					case AsyncOperation op: if (op.isDone) continue; m_Frame = int.MinValue; m_Until2 = () => op.isDone; break;
				}
				break;
			}
		}
	}
}
