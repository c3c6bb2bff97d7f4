// Stand-in for the Unity engine: AsyncOperation (a load that a coroutine can wait for; done when its work is done).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public bool isDone => m_IsDone;
	}
}
