// Stand-in for the Unity engine: Behaviour (a component that can be enabled or disabled).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb && m_GameObject is not null) mb.Refresh(); }
		}
	}
}
